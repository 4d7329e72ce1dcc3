/*
 * Scrolls a block of text lines upward at a fixed speed plus an adjustable extra, wraps back to
 * the start position, and draws each line centred on the block's X, either flat in yellow or with
 * a stacked grey layer effect. Lines are added with AddLine; Update moves the shared current
 * position and recomputes every line's Position from it, and Draw uses the positions set by the
 * last Update.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarCashDash
{
    public class CreditBlock
    {

        public const float BASESCROLLSPEED = .5f;
        public float SpeedAdjust = 0f;


        /// <summary>
        /// Returns the index of the first line with the most characters, or 0 when there are no
        /// lines.
        /// </summary>
        public int LongestLineIndex
        {
            get
            {
                int result = 0;
                int longest = 0;
                for (int i=0; i<Lines.Count; i++)
                {
                    if (Lines[i].Text.Length > longest)
                    {
                        longest = Lines[i].Text.Length;
                        result = i;
                    }
                }
                return result;
            }
        }

        public float TotalHeight
        {
            get
            {
                float result = 0f;
                foreach (CreditLine line in Lines)
                {
                    // Each line counts two thirds of its measured height, the same spacing Update
                    // uses; the sum is negated so it can be compared directly with the scrolled Y.
                    result += font.MeasureString(line.Text).Y / 1.5f;
                }
                return result*-1f;
            }
        }

        public List<CreditLine> Lines = new List<CreditLine>();
        SpriteFont font;
        Vector2 startPosition = Vector2.Zero;
        Vector2 currentPosition = Vector2.Zero;
        bool is3D;

        public CreditBlock(SpriteFont font, Vector2 startPosition)
            : this(font, startPosition, false)
        {
        }

        public CreditBlock(SpriteFont font, Vector2 startPosition, bool is3D)
        {
            this.font = font;
            this.startPosition = startPosition;
            currentPosition = startPosition;
            this.is3D = is3D;
        }


        public void Update(GameTime gameTime)
        {
            // Moves up by 0.5 pixels per Update plus SpeedAdjust; once the Y drops below minus the
            // summed line heights it jumps back to the start Y, restarting the scroll.
            currentPosition.Y -= BASESCROLLSPEED + SpeedAdjust;
            if (currentPosition.Y < TotalHeight)
            {
                currentPosition.Y = startPosition.Y;
            }

            for (int i = 0; i < Lines.Count; i++)
            {
                Lines[i].Position.X = currentPosition.X + CenteringOffset(Lines[i]).X;
                // Line i sits i spacings below the current position; e.g. with 30-pixel-tall text
                // the third line (i=2) is 40 pixels down.
                Lines[i].Position.Y = currentPosition.Y + font.MeasureString(Lines[i].Text).Y / 1.5f * i;
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (CreditLine line in Lines)
            {
                if (is3D)
                {
                    Vector2 position = line.Position;
                    spriteBatch.DrawString(font, line.Text, position, Color.Black);
                    // The 3D look is a black copy, then 20 grey copies each shifted 0.1 pixel up
                    // and left, then a yellow copy on top 2.1 pixels from the black one.
                    for (int count = 0; count < 20; count++)
                    {
                        position -= new Vector2(.1f, .1f);
                        spriteBatch.DrawString(font, line.Text, position, Color.Gray);
                    }
                    position -= new Vector2(.1f, .1f);
                    spriteBatch.DrawString(font, line.Text, position, Color.Yellow);
                    
                }
                else
                {
                    spriteBatch.DrawString(font, line.Text, line.Position, Color.Yellow);
                }
            }
        }

        private Vector2 CenteringOffset(CreditLine line)
        {
            float textWidth = font.MeasureString(line.Text).X;
            return new Vector2(-textWidth / 2f, 0f);

        }

        public void AddLine(string text)
        {
            CreditLine newLine =  new CreditLine();
            newLine.Text = text;
            Lines.Add(newLine);
        }

    }
}
