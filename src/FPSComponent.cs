/*
 * Counts drawn frames and shows the count for the last full second near the top left corner. Draw
 * increments the counter. Update moves the count into frameRate once more than a second has built
 * up, so the number shown is always one second old.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace AvatarCashDash
{
    public class FPSComponent : DrawableGameComponent
    {
        private ContentManager content;

        // FPSComponent variables
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;
        private int frameRate = 0;
        private int frameCounter = 0;
        private TimeSpan elapsedTime = TimeSpan.Zero;

        public FPSComponent(Game game)
            : base(game)
        {
            content = game.Content;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            spriteFont = content.Load<SpriteFont>(@"Assets\Fonts\calibri15");
        }

        protected override void UnloadContent()
        {
            // content is the game's shared ContentManager, so this unloads everything loaded
            // through it, not only the font.
            content.Unload();
        }

        /// <summary>
        /// Subtracting one second instead of zeroing keeps the leftover time, so the measuring
        /// window does not drift.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Keep track of how long time passed since last Update
            elapsedTime += gameTime.ElapsedGameTime;

            // If one second or more has passed
            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                // Subtract one second from elapsed time
                elapsedTime -= TimeSpan.FromSeconds(1);
                // Store frame rate
                frameRate = frameCounter;
                // Reset frame counter
                frameCounter = 0;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            frameCounter++;

            // Prepare FPS string for drawing
            string fps = string.Format("fps: {0}", frameRate);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Draw shadow
            spriteBatch.DrawString(spriteFont, fps, new Vector2(33, 33),
                Color.Black);

            // Draw text
            spriteBatch.DrawString(spriteFont, fps, new Vector2(32, 32),
                Color.White);

            spriteBatch.End();
        }
    }
}
