/*
 * Shows a full-screen card of controls, rules and scoring text for one game mode, and closes when
 * A is pressed. The mode passed to the constructor picks which rules block LoadContent appends
 * between the shared controls section and the closing section. Draw then prints the finished text
 * in the title-safe area, with an A prompt near the lower right. Pressing A sets the shared
 * ScreenManager.ScoringExplained flag and then calls ExitScreen.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarCashDash
{
    /// <summary>
    /// This class houses the games scoring explain card, included for sufficient information for peerreview requirement
    /// </summary>
    class ScoringExplainScreen : GameScreen
    {
        private bool AboutActive { get { return base.IsActive; } }

        /// <summary>
        /// Created in LoadContent and owned by this screen, so UnloadContent releases only what
        /// this screen loaded through it.
        /// </summary>
        private ContentManager content;
        private SpriteFont gameFont;

        private Vector2 buttonVector;
        LoginScreen.GameType gameType;
        /// <summary>
        /// Stays empty until LoadContent builds it; Draw prints it as it is.
        /// </summary>
        string scoringText = "";

        public ScoringExplainScreen(LoginScreen.GameType gameType)
        {
            this.gameType = gameType;

            // Fades in over 1.5 seconds and out over 0.5 seconds; Draw reads TransitionPosition
            // and TransitionAlpha, which follow these times.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // Reuses the manager if LoadContent runs again, so a second call does not create
            // another one.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            gameFont = content.Load<SpriteFont>(@"Assets\fonts\calibri22");

            scoringText = "Controls:\n";
            scoringText += "Use LS to move your avatar around the screen.\n";
            scoringText += "Use RT & LT to move the camera position.\n";
            scoringText += "\n";

            // A mode that matches no case leaves only the controls section and the closing
            // section.
            switch (gameType)
            {
                case LoginScreen.GameType.GoldRush:
                    scoringText += "Rules:\n";
                    scoringText += "Collect as many gold coins as you can.\n";
                    scoringText += "\n";
                    scoringText += "Scoring:\n";
                    scoringText += "Each gold coin is worth 100.\n";
                    scoringText += "\n";
                    break;
                case LoginScreen.GameType.UpnDown:
                    scoringText += "Rules:\n";
                    scoringText += "Collect as many gold coins as you can whilst avoiding picking up the red ones.\n";
                    scoringText += "\n";
                    scoringText += "Scoring:\n";
                    scoringText += "Each gold coin is worth 100.\n";
                    scoringText += "Each red coin is worth -100.\n";
                    scoringText += "\n";
                    break;
                case LoginScreen.GameType.RareCoins:
                    scoringText += "Rules:\n";
                    scoringText += "Gold coins will appear randomly in the park.  Collect as many gold coins as you can.\n";
                    scoringText += "Each gold coin is worth 100.\n";
                    scoringText += "\n";
                    scoringText += "Scoring:\n";
                    scoringText += "Each gold coin is worth 100.\n";
                    scoringText += "\n";
                    break;
            }
            
            scoringText += "More info:\n";
            scoringText += "Visit us at www.examplestudio.example for news, game updates \n";
            scoringText += "and competitions and to leave your feedback.\n";

            // Resets the game's elapsed time, so the first Update after this load does not count
            // the loading time as one long frame.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            // Releases every asset loaded through this screen's own ContentManager, which here is
            // the font.
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // When a player owns the screen, only that player's pad can close it. Otherwise all
            // four pads are checked, and any one of them pressing A closes it.
            if (ControllingPlayer.HasValue)
            {
                // Input relative to the screen that made the request, usually single play or host options
                HandlePlayerInput(input, (PlayerIndex)ControllingPlayer);
            }
            else
            {
                // Input from anyone in the session is fine so let's handle all 4 possibilities.
                HandlePlayerInput(input, PlayerIndex.One);
                HandlePlayerInput(input, PlayerIndex.Two);
                HandlePlayerInput(input, PlayerIndex.Three);
                HandlePlayerInput(input, PlayerIndex.Four);
            }
        }

        /// <summary>
        /// Handles the input of a single player; pressing A marks the scoring as explained
        /// and closes the screen
        /// </summary>
        private bool HandlePlayerInput(InputState input, PlayerIndex playerIndex)
        {
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];

            PlayerIndex player;

            // IsNewButtonPress is true only on the frame A goes down, so holding A from an earlier
            // screen does not close this one at once.
            if (input.IsNewButtonPress(Buttons.A, playerIndex, out player))
            {
                // The flag is set before ExitScreen, so it is already true while the screen
                // transitions off.
                ScreenManager.ScoringExplained = true;
                ExitScreen();
            }

            return true;
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            byte fade = TransitionAlpha;

            spriteBatch.Begin(SpriteSortMode.Deferred,
                                                            BlendState.NonPremultiplied);

            // Text starts at the top-left of the title-safe area and is not wrapped, so the line
            // breaks in scoringText alone decide where each line ends.
            spriteBatch.DrawString(gameFont, scoringText, new Vector2(ScreenManager.ViewPort.TitleSafeArea.X, ScreenManager.ViewPort.TitleSafeArea.Y), Color.Yellow);

            // Measures back from the bottom-right of the original title-safe area. Example: a safe
            // area at X 64 and 1152 wide, a 40-pixel icon and a 100-pixel Accept label give X = 64
            // + 1152 - (40 + 100 + 25) = 1051. The Y value is lifted by the heights of both small
            // button icons plus 25.
            buttonVector =
                new Vector2(
                    ScreenManager.OrigTitleSafeArea.X + ScreenManager.OrigTitleSafeArea.Width -
                    (ScreenManager.SmallA.Width + ScreenManager.Font.MeasureString(Resources.Accept).X + 25),
                    ScreenManager.OrigTitleSafeArea.Y + ScreenManager.OrigTitleSafeArea.Height -
                    ScreenManager.SmallA.Height - ScreenManager.SmallB.Height - 25);
            ButtonHelper.Draw(ScreenManager.SmallA, Resources.Continue, spriteBatch,
                ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, buttonVector,
                ScreenManager.Font, Color.White);

            spriteBatch.End();

            // TransitionPosition is above zero while the screen is fading, and the fade strength
            // is the inverse of TransitionAlpha; for example, an alpha of 55 gives a fade of 200.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
}
