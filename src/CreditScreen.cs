/*
 * Loads a font and fills a credit block with groups of lines anchored at the bottom centre of the
 * back buffer, then advances the block each update only while the screen is active. Input sets the
 * block's speed boost, and a B press returns to the menu. Drawing layers the faded background, the
 * credits and a Back prompt in one sprite batch, then darkens the frame during transitions.
 * LoadContent must run first, because the other methods use the block it creates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AvatarCashDash
{
    class CreditScreen : GameScreen
    {
        #region Fields


            const float BASESPEED = 0.1f;
        ContentManager content;

        SpriteFont gameFont;
        
        CreditBlock creditBlock;
        float currentSpeed=0.0f;
        Vector2 buttonVector;

        bool IsActive 
        { 
            get { return base.IsActive; }
         }

        #endregion


        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public CreditScreen()
        {
          
            TransitionOnTime = TimeSpan.FromSeconds(0.25);
            TransitionOffTime = TimeSpan.FromSeconds(0.25);
            
        }


        public override void LoadContent()
        {
            // Keeps an existing manager if LoadContent runs again; every asset loaded here belongs
            // to it until UnloadContent.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");



            gameFont = content.Load<SpriteFont>("Assets\\fonts\\calibri32");
            // Anchors the block at the horizontal centre and bottom edge of the back buffer, using
            // integer division; 1280x720 gives (640, 720).
            creditBlock = new CreditBlock(gameFont,new Vector2(ScreenManager.GraphicsDevice.PresentationParameters.BackBufferWidth/2,
                ScreenManager.GraphicsDevice.PresentationParameters.BackBufferHeight),true);

            // Lines are added in display order, and each group ends with the same marker line.
            creditBlock.AddLine("Visit our website at:");
            creditBlock.AddLine("www.studio.example");
            creditBlock.AddLine("~o~");
            creditBlock.AddLine("Visit our Facebook page at:");
            creditBlock.AddLine("www.studio.example/facebook/");
            creditBlock.AddLine("~o~");
            creditBlock.AddLine("Art & Graphic Design :");
            creditBlock.AddLine("www.artstudio.example");
            creditBlock.AddLine("~o~");
            creditBlock.AddLine("Game Design :");
            creditBlock.AddLine("Sam Carter");
            creditBlock.AddLine("Alex Morgan");
            creditBlock.AddLine("~o~");
            creditBlock.AddLine("Marketing :");
            creditBlock.AddLine("Alex Morgan");
            creditBlock.AddLine("~o~");
            creditBlock.AddLine("Music :");
            creditBlock.AddLine("Hapy Boy Theme & Corncob by");
            creditBlock.AddLine("Kevin MacLeod @ incompetech.com");
            creditBlock.AddLine("~o~");
            creditBlock.AddLine("Programming :");
            creditBlock.AddLine("Sam Carter");
            creditBlock.AddLine("~o~");
            creditBlock.AddLine("Sounds :");
            creditBlock.AddLine("soundsnap.com");
            creditBlock.AddLine("~o~");
            creditBlock.AddLine("Voice Overs :");
            creditBlock.AddLine("Alex Morgan");
            creditBlock.AddLine("~o~");
            // Keeps the loading pause from being treated as one long frame by the next update.
            ScreenManager.Game.ResetElapsedTime();
        }


        public override void UnloadContent()
        {
            // Releases the font and anything else loaded through this manager.
            content.Unload();
        }


        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the credit screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {

            // The base runs first so that IsActive reflects this frame; while the screen is
            // covered or inactive, the credits stay put.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (IsActive)
            {
                creditBlock.Update(gameTime);
            }
           
        }


        /// <summary>
        /// Handle user input
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            PlayerIndex index;
            // A null player index accepts B from any controller, and the Load call swaps in a
            // fresh background and menu.
            if (input.IsNewButtonPress(Buttons.B, null, out index))
            {
                //get back to menu
                LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(),new MenuScreen());
            }

            // This is set on every call, so the boost lasts only while the input is held and drops
            // to zero on release.
            creditBlock.SpeedAdjust = (input.IsDown(null)?1.0f:0.0f);

        }


        /// <summary>
        /// Draws the credit screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            byte fade = TransitionAlpha;

            spriteBatch.Begin(SpriteSortMode.Deferred,BlendState.NonPremultiplied);


            // Stretches the background over the viewport, with alpha from the transition so it
            // fades with the screen.
            spriteBatch.Draw(ScreenManager.ScrollingBackgroundTex, new Rectangle(0, 0, 
                ScreenManager.ViewPort.Width, ScreenManager.ViewPort.Height), new Color(Color.White.R, Color.White.G, Color.White.B, fade));

            creditBlock.Draw(gameTime,spriteBatch);

            // X leaves room for an A icon, the Accept text and 25 pixels before the safe area's
            // right edge. Y sits above both icons plus 25 pixels: a safe area with Y 36, height
            // 648 and 40-pixel icons gives 36 + 648 - 40 - 40 - 25 = 579.
            buttonVector = new Vector2(ScreenManager.OrigTitleSafeArea.X + ScreenManager.OrigTitleSafeArea.Width 
                - (ScreenManager.SmallA.Width + ScreenManager.Font.MeasureString(Resources.Accept).X + 25), 
                ScreenManager.OrigTitleSafeArea.Y+ScreenManager.OrigTitleSafeArea.Height-ScreenManager.SmallA.Height
            -ScreenManager.SmallB.Height-25);

            // Moves down one B icon, so 579 becomes 619 in that example, an A icon plus 25 pixels
            // above the safe bottom.
            buttonVector.Y += ScreenManager.SmallB.Height;

            ButtonHelper.Draw(ScreenManager.SmallB, Resources.Back, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, buttonVector, ScreenManager.Font, Color.White);

            spriteBatch.End();
            
            
            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);


        }


        #endregion

    }
}
