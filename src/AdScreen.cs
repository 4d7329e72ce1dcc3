/*
 * Shows a full-screen page of three advertisement images over a randomly chosen background,
 * letting the controlling player cycle the images with A and leave with B. HandleInput only
 * advances a counter; Update, while the screen is active, wraps that counter and maps it to one of
 * three arrangements of the images. Draw renders the current arrangement with A and B button
 * prompts in the lower right of the title-safe area. The transition alpha tints the background and
 * fades the whole back buffer while the screen enters and exits.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;


namespace AvatarCashDash
{
    class AdScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Created on the first LoadContent and emptied in UnloadContent, so every texture and font
        /// loaded here lives only as long as this screen.
        /// </summary>
        ContentManager content;
        SpriteFont gameFont;

        Texture2D backgroundTexture;
        Texture2D ad1Tex;
        Texture2D ad2Tex;
        Texture2D ad3Tex;

        Texture2D topTex;
        Texture2D middleTex;
        Texture2D bottomTex;

        /// <summary>
        /// Each A press advances this, and Update folds it back into 0 to 2. It starts at 0, the
        /// same arrangement LoadContent sets up.
        /// </summary>
        int topTexIndex;

        Vector2 buttonVector;

        Rectangle topImageRect;
        Rectangle middleImageRect;
        Rectangle bottomImageRect;

        /// <summary>
        /// Size in pixels of each ad rectangle; both rectangles are laid out from these against the
        /// title-safe area.
        /// </summary>
        const int IMAGEWIDTH = 960;
        const int IMAGEHEIGHT = 540;

        #endregion

        #region Properties

        /// <summary>
        /// Hides the inherited property with a private one that returns the base value unchanged,
        /// so Update reads the same active flag the base screen keeps.
        /// </summary>
        new private bool IsActive
        {
            get { return base.IsActive; }
        }

        #endregion

        #region Constructor

        public AdScreen()
        {
            // A slow 1.5-second fade in against a 0.5-second fade out; Draw turns these into the
            // background tint and the back-buffer fade.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // Reuses the manager if LoadContent runs again, rather than creating a second one.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            gameFont = content.Load<SpriteFont>("Assets\\fonts\\calibri32");

            Random r = new Random();
            // Next(2) returns 0 or 1, so each load picks one of the two menu backgrounds at
            // random.
            int backgroundIndex = r.Next(2);

            switch (backgroundIndex)
            {
                case 0:
                    backgroundTexture = content.Load<Texture2D>("Assets\\backgrounds\\menu_screen_1");
                    break;
                case 1:
                    backgroundTexture = content.Load<Texture2D>("Assets\\backgrounds\\menu_screen_2");
                    break;
                default:
                    backgroundTexture = content.Load<Texture2D>("Assets\\backgrounds\\menu_screen_1");
                    break;
            }

            ad1Tex = content.Load<Texture2D>("Assets\\other\\mixPage");
            ad2Tex = content.Load<Texture2D>("Assets\\other\\XBLIGSearch");
            ad3Tex = content.Load<Texture2D>("Assets\\other\\PelveLin");

            //rotate starts
            topTex = ad3Tex;
            // Together with the line above, matches the arrangement Update chooses for index 0, so
            // Draw has textures even before Update first runs.
            middleTex = ad2Tex;
            bottomTex = ad1Tex;

            // Anchored to the left and bottom edges of the title-safe area. For a safe area of
            // (64, 36, 1152, 648) the rectangle starts at (64, 144), since 36 + 648 - 540 = 144.
            topImageRect = new Rectangle(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X,
                ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y + ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Height - IMAGEHEIGHT, IMAGEWIDTH, IMAGEHEIGHT);

            topImageRect = new Rectangle(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X,
                ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y + 
                ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Height - IMAGEHEIGHT, IMAGEWIDTH, IMAGEHEIGHT);
           
            // Anchored to the right and top edges instead. With the same safe area X is 64 + 1152
            // - 960 = 256 and Y is 36, so the two rectangles overlap in the middle of the screen.
            bottomImageRect = new Rectangle(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X + ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width - IMAGEWIDTH,
               ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y, IMAGEWIDTH, IMAGEHEIGHT);

            // Tells the XNA game loop to ignore the time spent loading, so the first Update does
            // not try to catch up on a long elapsed interval.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        #endregion

        //
        // Update methods.
        //


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,bool coveredByOtherScreen)
        {
            // Runs first so the base transition state, and with it IsActive, is current before the
            // arrangement is picked.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
            {
                if (topTexIndex < 0)
                {
                    topTexIndex = 1;
                }

                // An A press past the third arrangement wraps here: index 2 plus one press gives
                // 3, which becomes 0 and puts ad3 at the top again.
                if (topTexIndex > 2)
                {
                    topTexIndex = 0;
                }
                // Each index rotates the three images one place, so three presses return to the
                // starting layout.
                if (topTexIndex == 0)
                {
                    topTex = ad3Tex;
                    middleTex = ad2Tex;
                    bottomTex = ad1Tex;
                }
                else if (topTexIndex == 1)
                {
                    topTex = ad2Tex;
                    middleTex = ad1Tex;
                    bottomTex = ad3Tex; 
                }
                else
                {
                    topTex = ad1Tex; 
                    middleTex = ad3Tex;
                    bottomTex = ad2Tex;
                }
            }
        }

        public override void HandleInput(InputState input, Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            //// Look up inputs for the active player profile.
            if (ControllingPlayer != null)
            {
                // Only the player who opened the screen is listened to; with no controlling
                // player, input is ignored entirely.
                HandlePlayerInput(input, ControllingPlayer.Value);
            }
        }

        bool HandlePlayerInput(InputState input, PlayerIndex playerIndex)
        {
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];
            PlayerIndex player;

            // IsNewButtonPress reports a press only on the frame it starts, so holding A advances
            // the ads once rather than every frame.
            if (input.IsNewButtonPress(Buttons.A, playerIndex, out player))
            {
                topTexIndex++;
            }
            if (input.IsNewButtonPress(Buttons.B, playerIndex, out player))
            {
                ExitScreen();
            }

            return true;
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // TransitionAlpha runs from 0 to 255 as the screen transitions on; using it for each
            // color channel tints the background from black up to its full colors.
            byte fade = TransitionAlpha;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            spriteBatch.Draw(backgroundTexture, fullscreen,
                             new Color(fade, fade, fade));

            // Drawn before the top image so that, where the rectangles overlap, the top image
            // covers it.
            spriteBatch.Draw(bottomTex, bottomImageRect, Color.White);
            spriteBatch.Draw(topTex, topImageRect, Color.White);

            // Sets the right edge of the prompts 25 pixels inside the title-safe right edge. It
            // reserves room for the A icon plus the measured width of the Accept string, and sets
            // the bottom 25 pixels above the safe bottom with room for both icons stacked.
            buttonVector =
                 new Vector2(ScreenManager.OrigTitleSafeArea.X + ScreenManager.OrigTitleSafeArea.Width -
                (ScreenManager.SmallA.Width + ScreenManager.Font.MeasureString(Resources.Accept).X + 25),
                 ScreenManager.OrigTitleSafeArea.Y + ScreenManager.OrigTitleSafeArea.Height - ScreenManager.SmallA.Height - ScreenManager.SmallB.Height - 25);
              
            ButtonHelper.Draw(ScreenManager.SmallA, Resources.Next, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, buttonVector, ScreenManager.Font, Color.Red);
          
            // Moves down by one icon height so the B prompt sits directly under the A prompt.
            buttonVector.Y += ScreenManager.SmallB.Height;
            ButtonHelper.Draw(ScreenManager.SmallB, Resources.Back, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right,
                buttonVector, ScreenManager.Font, Color.Red);

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
}
