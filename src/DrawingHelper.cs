/*
 * Static text and colour drawing helpers, plus a step function that walks a point around a circle.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarCashDash
{
    public class DrawingHelper
    {
        /// <summary>
        /// Move point in a circle
        /// </summary>
        public void MoveInCircle(ref Vector2 starPos, ref float angle, int radius)
        {
            // Each call moves the point a step of length radius in the direction set by angle,
            // then turns 0.1 radians, so about 63 calls make a lap of a circle about ten radii
            // wide.
            starPos.X -= (float)(radius * System.Math.Cos(angle));
            starPos.Y += ( (float)(radius * System.Math.Sin(angle)));

            angle -= 0.1f;
        }

        /// <summary>
        /// Draw text for xbox editors
        /// </summary>
        public static void Draw3DText(string theText, ref SpriteFont font, ref SpriteBatch spriteBatch, Vector2 position, Color fontColor)
        {
            Color shadowColor = new Color(0, 0, 0, 20);

            // Ten faint black copies and five gray ones, each one pixel further right and down,
            // build a shadow; the final text lands 15 pixels right and down from position.
            for (int i = 0; i < 10; i++)
            {
                spriteBatch.DrawString(font, theText, position, shadowColor);
                position.X += 1;
                position.Y += 1;
            }

            shadowColor = Color.Gray;
            for (int i = 0; i < 5; i++)
            {
                spriteBatch.DrawString(font, theText, position, shadowColor);
                position.X += 1;
                position.Y += 1;
            }

            spriteBatch.DrawString(font, theText, position, fontColor);
        }

        /// <summary>
        /// returns a faded color
        /// </summary>
        public static Color FadeColor(Color baseColor, float FadeValue)
        {
            // The float is truncated to a byte, so callers pass 0 to 255; 127.9 gives alpha 127.
            Color resultColor = new Color(baseColor.R, baseColor.G, baseColor.B, (byte)FadeValue);

            return resultColor;
        }
    }
}
