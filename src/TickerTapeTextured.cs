/*
 * Scrolls a texture drawn at half size left by SPEED pixels per Update and wraps it to its start X
 * once it is fully off the left edge.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarCashDash
{
    public class TickerTapeTextured
    {
        private const int SPEED = 1;
        private const float SCALE = 0.5f;

        private Texture2D texture;
        private Vector2 position, startPosition;


        public TickerTapeTextured(Texture2D texture, Vector2 position)
        {
            this.texture = texture;
            // The given position is treated as the bottom edge. Example: a texture 100 pixels tall
            // passed at Y 700 is drawn from Y 650.
            this.position = new Vector2(position.X, position.Y - (texture.Height * SCALE));
            this.startPosition = this.position;
        }

        public void Update(GameTime gameTime)
        {
            position.X -= SPEED;

            // The limit uses the scaled width, so a texture 400 pixels wide wraps at X -200.
            if (position.X <= -texture.Width * SCALE)
                position.X = startPosition.X;
        }

        public void Draw(GameTime gameTime, ref SpriteBatch spritebatch)
        {
            spritebatch.Draw(texture, position, null, Color.White, 0, Vector2.Zero, SCALE, SpriteEffects.None, 0.0f);
        }
    }
}
