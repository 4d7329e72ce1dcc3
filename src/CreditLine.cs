/*
 * Pairs a string with a Vector2 position as two public fields, with no logic and no defaults
 * beyond null and zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace AvatarCashDash
{
    public class CreditLine
    {
        public string Text;
        public Vector2 Position;
    }
}
