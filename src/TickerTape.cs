/*
 * Scrolls a line of black text left by SPEED pixels per Update and returns it to its starting X
 * once the whole string has left past the left edge.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarCashDash
{
	public class TickerTape
	{
        private const int SPEED = 1;

        private string text;
        private Vector2 position, startPosition;

        public TickerTape(string text, Vector2 position)
        {
            this.text = text;
            this.position = position;
            this.startPosition = position;
        }

        public void Update(GameTime gameTime, ref SpriteFont font)
        {
            position.X -= SPEED;

            // Example: text 300 pixels wide that starts at X 800 wraps after reaching -300, which
            // is 1100 updates.
            if (position.X <= -font.MeasureString(text).X)
                position.X = startPosition.X;
        }

        public void Draw(GameTime gameTime, ref SpriteBatch spritebatch, ref SpriteFont font)
        {
            spritebatch.DrawString(font, text, position, Color.Black);
        }
	}
}
