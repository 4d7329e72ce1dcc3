/*
 * Renders a small card for one avatar, its gamer picture with its cash amount beneath, into an
 * off-screen 295 by 166 texture. Initialize must run first to create the render target, matching
 * the back buffer's multisample count, and to load the font; each Update redraws the card and then
 * returns drawing to the back buffer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace AvatarCashDash
{
    class ScoreCard
    {
        private const int SCORECARDIMAGEWIDTH = 295;
        private const int SCORECARDIMAGEHEIGHT = 166;

        public RenderTarget2D RenderTarget;
        public Texture2D CurrentFrame;
        private SpriteFont font;

        public ScoreCard()
        {
        }

        public void Initialize(GraphicsDevice graphics, ContentManager content)
        {
            PresentationParameters pp = graphics.PresentationParameters;

            RenderTarget = new RenderTarget2D(graphics, SCORECARDIMAGEWIDTH, SCORECARDIMAGEHEIGHT, false, SurfaceFormat.Color, DepthFormat.None, pp.MultiSampleCount, RenderTargetUsage.DiscardContents);
            font = content.Load<SpriteFont>(@"Assets\fonts\calibri22");
        }

        public void Update(GameTime gameTime,GraphicsDevice graphics, SpriteBatch spriteBatch, AvatarDude dude)
        {
            graphics.BlendState = BlendState.NonPremultiplied;

            graphics.SetRenderTarget(RenderTarget);
            graphics.Clear(Color.Transparent);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            spriteBatch.Draw(dude.GamerPic, Vector2.Zero, Color.White);
            spriteBatch.DrawString(font, dude.Cash.ToString(), new Vector2(0f, dude.GamerPic.Height), Color.White);

            spriteBatch.End();

            graphics.SetRenderTarget(null);
            // CurrentFrame is the render target object itself, so the next Update overwrites what
            // it shows.
            CurrentFrame = RenderTarget;
        }
    }
}
