using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;

namespace AvatarCashDash
{
    /// <summary>
    /// Event for any listeners of this object
    /// </summary>
    public delegate void HighscoresChanged(HighScoreComponent sender, Highscore highestScore);
}
