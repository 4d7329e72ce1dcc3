/*
 * Runs the lobby where up to four signed-in profiles each get an animated avatar card, mark
 * themselves ready, and one ready player starts the chosen game. Sign-in and sign-out events keep
 * two parallel collections in step: the gamertag list of ready players and the avatar cards, which
 * are matched by controller slot. LoadContent creates cards for profiles already signed in, Update
 * picks each card's animation from its ready state, and Draw lays out one screen quadrant per
 * slot. HandleInput polls every controller slot, and StartGame hands the ready gamertags plus an
 * AI count to the selected game through LoadingScreen.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace AvatarCashDash
{
    /// <summary>
    /// The login screen provides a place for the user to sign in before moving
    /// on to the main menu, more or less modelled after the XBLA, though this can be
    /// customized as needed.
    /// </summary>
    class LoginScreen : GameScreen
    {
        #region Fields
        /// <summary>
        /// Horizontal space taken by an avatar frame; Draw moves the player's text this far right
        /// whenever a frame exists.
        /// </summary>
        const int AVATARIMAGEWIDTH = 256;
        const int AVATARIMAGEHEIGHT = 144;
        const float MINAI = 60.0f;

        ContentManager content;
        /// <summary>
        /// Gamertags of players who pressed the select button, in the order they readied; each tag
        /// is removed before it is re-added, so a tag appears at most once.
        /// </summary>
        List<string> gamersReady = new List<string>();

        SpriteFont gameFont;
        SpriteFont font;

        /// <summary>
        /// Indexed by the PlayerIndex value 0 to 3, giving top-left, top-right, bottom-left and
        /// bottom-right origins for each slot's card and text.
        /// </summary>
        List<Vector2> playerPosition = new List<Vector2>();
        Vector2 buttonVector = Vector2.Zero;
        Record currentPlayerStatRecord = new Record();

        /// <summary>
        /// One card per signed-in profile, found by its PlayerIndex field rather than by its
        /// position in the list, since sign-outs shift later entries down.
        /// </summary>
        private List<AvatarCard> AvatarCards = new List<AvatarCard>();

        /// <summary>
        /// StartGame has a branch for only the first three values, so NotUsed starts nothing when
        /// Start is pressed.
        /// </summary>
        public enum GameType
        {
            GoldRush,
            UpnDown,
            RareCoins,
            NotUsed
        }
        GameType selectedGame;

        /// <summary>
        /// Is the active game screen
        /// </summary>
        private bool IsActive { get { return base.IsActive; } }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public LoginScreen(GameType gameType)
        {
            // set the menu type
            selectedGame = gameType;
            // These are static events, so the handlers keep firing for this screen until
            // UnloadContent removes them.
            SignedInGamer.SignedIn += SignedInGamer_SignedIn;
            SignedInGamer.SignedOut += SignedInGamer_SignedOut;

            // Slot order matches the PlayerIndex enum, so slot 2 (Three) lands at (85, 400).
            playerPosition.Add(new Vector2(85, 100));
            playerPosition.Add(new Vector2(559, 100));
            playerPosition.Add(new Vector2(85, 400));
            playerPosition.Add(new Vector2(559, 400));

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Drops the leaving profile's ready entry and its card; each loop stops at the first match
        /// because tags are kept unique and each slot has at most one card.
        /// </summary>
        void SignedInGamer_SignedOut(object sender, Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs e)
        {
            for (int x = 0; x < gamersReady.Count; x++)
            {
                if (e.Gamer.Gamertag == gamersReady[x])
                {
                    gamersReady.RemoveAt(x);
                    break;
                }
            }
            for (int x = 0; x < AvatarCards.Count; x++)
            {
                if (e.Gamer.PlayerIndex == AvatarCards[x].PlayerIndex)
                {
                    AvatarCards.RemoveAt(x);
                    break;
                }
            }
        }

        void SignedInGamer_SignedIn(object sender, Microsoft.Xna.Framework.GamerServices.SignedInEventArgs e)
        {
            // ScreenManager is null until the screen is added to the manager; profiles signed in
            // before that get their cards from LoadContent instead, which also has the graphics
            // device the card needs.
            if (ScreenManager != null)
                AddAvatarCard(e.Gamer);
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            // Created once and kept, so a second load reuses the same manager.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            gameFont = content.Load<SpriteFont>(@"Assets\fonts\calibri32");
            font = content.Load<SpriteFont>(@"Assets\fonts\calibri20");


            // For every profile already signed in, any ready entry for its tag is cleared so
            // everyone starts not ready, then a card is built for it.
            foreach (SignedInGamer g in Gamer.SignedInGamers)
            {
                for (int x = 0; x < gamersReady.Count; x++)
                {
                    if (gamersReady[x] == g.Gamertag)
                    {
                        gamersReady.RemoveAt(x);
                        x--;
                    }
                }
                AddAvatarCard(g);
            }

            // once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            ScreenManager.Game.ResetElapsedTime();
        }


        /// <summary>
        /// Unload graphics content used by the screen.
        /// </summary>
        public override void UnloadContent()
        {
            // Handlers are detached before the content is released, so no later sign-in tries to
            // build a card from unloaded content.
            SignedInGamer.SignedIn -= SignedInGamer_SignedIn;
            SignedInGamer.SignedOut -= SignedInGamer_SignedOut;
            content.Unload();
        }


        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Cards animate only while this screen is active, so they pause while a message box or
            // other screen covers it.
            if (IsActive)
            {
                // Update the player's avatar
                foreach (AvatarCard card in AvatarCards)
                {
                    // The card's slot indexes the signed-in collection; sign-out removes the card,
                    // so the slot should still hold a profile here.
                    bool isReady = IsReady(Gamer.SignedInGamers[card.PlayerIndex].Gamertag);

                    if (isReady)
                    {
                        AvatarAnimationPreset preset = AvatarAnimationPreset.Celebrate;
                        // The animation is started only when the preset changes, so it is not
                        // restarted every frame and can play through.
                        if (card.lastPreset != preset)
                        {
                            card.BlendedAvatarAnimation.Play(new AvatarAnimation(preset));
                            card.lastPreset = preset;
                        }
                    }
                    else
                    {
                        // The male yawn is only a default; the body-type check below always picks
                        // the yawn that matches the avatar.
                        AvatarAnimationPreset preset = AvatarAnimationPreset.MaleYawn;
                        if (card.AvatarDescription.BodyType == AvatarBodyType.Male)
                            preset = AvatarAnimationPreset.MaleYawn;
                        else
                            preset = AvatarAnimationPreset.FemaleYawn;

                        if (card.lastPreset != preset)
                        {
                            card.BlendedAvatarAnimation.Play(new AvatarAnimation(preset));
                            card.lastPreset = preset;
                        }
                    }
                    // The card receives the ready flag together with the device, sprite batch and
                    // font on every active frame.
                    card.Update(gameTime, ScreenManager.GraphicsDevice, isReady,
                                   ScreenManager.SpriteBatch, font);
                }
            }
        }

        /// <summary>
        /// Handles player input
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Every controller slot up to InputState.MaxInputs is checked, so any pad can ready,
            // start or leave.
            for (int x = 0; x < InputState.MaxInputs; x++)
                HandlePlayerInput(input, (PlayerIndex)x);
        }

        /// <summary>
        /// Always returns true; HandleInput does not use the result.
        /// </summary>
        private bool HandlePlayerInput(InputState input,
                                                      PlayerIndex playerIndex)
        {
            // look up inputs for the active player profile
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];

            PlayerIndex pIndex;
            
                // A signed-in player is marked ready by removing any existing copy of the tag and
                // appending it; a slot with no profile opens the sign-in guide for one pane,
                // unless the guide is already showing.
                if (input.IsMenuSelect(playerIndex, out pIndex))
                {
                    if (SignedInGamer.SignedInGamers[playerIndex] != null)
                    {
                        for (int x = 0; x < gamersReady.Count; x++)
                        {
                            if (gamersReady[x] == SignedInGamer.SignedInGamers[playerIndex].Gamertag)
                            {
                                gamersReady.RemoveAt(x);
                                x--;
                            }
                        }
                        gamersReady.Add(SignedInGamer.SignedInGamers[playerIndex].Gamertag);
                    }
                    else
                    {
                        if (!Guide.IsVisible)
                        {
                            Guide.ShowSignIn(1, false);
                        }
                    }
                }
                // X takes the player out of the ready list; an unready or signed-out slot changes
                // nothing.
                if (input.IsNewButtonPress(Buttons.X, playerIndex, out pIndex))
                {
                    if (SignedInGamer.SignedInGamers[playerIndex] != null)
                    {
                        for (int x = 0; x < gamersReady.Count; x++)
                        {
                            if (gamersReady[x] == SignedInGamer.SignedInGamers[playerIndex].Gamertag)
                            {
                                gamersReady.RemoveAt(x);
                                x--;
                            }
                        }
                    }
                }

                // Start only works for a player who is ready. With 3 signed in and 2 ready, a
                // confirmation box appears, and accepting starts with those 2 plus AI; with all 3
                // ready the game starts at once.
                if (input.IsStart(playerIndex, out pIndex))
                {

                    bool match = false;
                    if (SignedInGamer.SignedInGamers[playerIndex] != null)
                    {
                        for (int x = 0; x < gamersReady.Count; x++)
                        {
                            if (gamersReady[x] == SignedInGamer.SignedInGamers[playerIndex].Gamertag)
                            {
                                match = true;
                            }
                        }
                    }

                    if (match)
                    {
                        for (int x = 0; x < gamersReady.Count; x++)
                        {
                            // Empty tags are dropped so that they count neither as ready players
                            // nor against the AI total.
                            if (gamersReady[x].Length == 0)
                            {
                                gamersReady.RemoveAt(x);
                                x--;
                            }
                        }


                        if (gamersReady.Count > 0)
                        {
                            if (gamersReady.Count < SignedInGamer.SignedInGamers.Count)
                            {
                                // If they aren't all ready, make sure they ant to play anyway
                                MessageBoxScreen confirmPlayMessageBox = new MessageBoxScreen(Resources.NotAllPlayersReady,
                                                                                              MessageBoxScreen.MsgBoxButtons.YesNo);
                                // Accepting the box leads to ConfirmPlayMessageBoxAccepted, which
                                // starts the game for the slot that accepted.
                                confirmPlayMessageBox.Accepted += ConfirmPlayMessageBoxAccepted;


                                ScreenManager.AddScreen(confirmPlayMessageBox, playerIndex);
                            }
                            else
                            {
                                StartGame(playerIndex);
                            }
                        }
                    }
                }
            


                
                // Back returns to the main menu with a background screen, without the slow-loading
                // flag.
                if (input.IsMenuCancel(playerIndex, out pIndex))
                {


                    LoadingScreen.Load(ScreenManager, false, null,
                                            new BackgroundScreen(),
                                            new MenuScreen());
                }
            return true;
        }

        /// <summary>
        /// Draws the signed in players, their scores and the button prompts.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Each signed-in profile draws its block of lines in its own quadrant, moving down one
            // line height after each line.
            foreach (SignedInGamer g in Gamer.SignedInGamers)
            {
                bool isReady = IsReady(g.Gamertag);
                string readyText = Resources.NotReady;
                if (isReady)
                    readyText = Resources.Ready;

                Vector2 position = playerPosition[(int)g.PlayerIndex];

                // If no card has this slot, cardIndex stays 0 and the first card's frame is drawn.
                int cardIndex = 0;
                for (int x = 0; x < AvatarCards.Count; x++)
                {
                    if (g.PlayerIndex == AvatarCards[x].PlayerIndex)
                    {
                        cardIndex = x;
                        break;
                    }
                }

                if (AvatarCards[cardIndex].CurrentFrame != null)
                {
                    spriteBatch.Draw(AvatarCards[cardIndex].CurrentFrame, position, Color.White);
                    // The text column starts beside the avatar frame, or at the quadrant origin
                    // when no frame has been rendered yet.
                    position.X += AVATARIMAGEWIDTH;
                }

                spriteBatch.DrawString(font, g.Gamertag + " " + readyText, position, Color.Green);
                // The height of "X" in the font serves as the line spacing for every line in the
                // block.
                position += new Vector2(0, font.MeasureString("X").Y);

                // Session statistics appear only when the score table holds an entry for this
                // gamertag.
                PlayerScore score = ScreenManager.PlayerScores.GetScore(g.Gamertag);
                if (score != null)
                {
                    spriteBatch.DrawString(font, "Session Score : " + score.Score, position, Color.Green);
                    position += new Vector2(0, font.MeasureString("X").Y);
                    spriteBatch.DrawString(font, string.Format("1st : {0}, 2nd : {1}", score.FirstPlaces, score.SecondPlaces),
                                           position, Color.Green);
                    position += new Vector2(0, font.MeasureString("X").Y);
                    spriteBatch.DrawString(font, string.Format("3rd : {0}, 4th : {1}", score.ThirdPlaces, score.FourthPlaces),
                                           position, Color.Green);
                    position += new Vector2(0, font.MeasureString("X").Y);
                }

                // Ready players are shown the X prompt to cancel and the Start prompt to begin;
                // others see the A prompt to ready up.
                if (isReady)
                {
                    ButtonHelper.Draw(ScreenManager.SmallX, Resources.NotReady, spriteBatch, ButtonHelper.TextAlignment.Middle,
                                      ButtonHelper.TextPosition.Right, position, font, Color.Green, 0.5f);
                    position += new Vector2(0, font.MeasureString("X").Y);
                    ButtonHelper.Draw(ScreenManager.SmallStart, Resources.Begin, spriteBatch, ButtonHelper.TextAlignment.Middle,
                                      ButtonHelper.TextPosition.Right, position, font, Color.Green, 0.25f);
                    position += new Vector2(0, font.MeasureString("X").Y);
                }
                else
                {
                    ButtonHelper.Draw(ScreenManager.SmallA, Resources.Ready, spriteBatch, ButtonHelper.TextAlignment.Middle,
                                      ButtonHelper.TextPosition.Right, position, font, Color.Green, 0.5f);
                    position += new Vector2(0, font.MeasureString("X").Y);
                }
            }

            // Empty slots show a join prompt 192 pixels right of their quadrant origin.
            foreach (int index in NotSignedInIndexes())
            {
                Vector2 joinPosition = playerPosition[index];
                joinPosition.X += 192;
                ButtonHelper.Draw(ScreenManager.SmallA, Resources.PressToJoin, spriteBatch, ButtonHelper.TextAlignment.Middle,
                                  ButtonHelper.TextPosition.Right, joinPosition, font, Color.Green, 0.5f);
            }

            // Anchors the Back prompt near the bottom-right of the title-safe area. For example,
            // with X 64, width 1152, an A icon 40 wide and Accept text 80 wide, X = 64 + 1152 -
            // 145 = 1071; Y starts above the A and B icons and 25 pixels of margin.
            buttonVector = new Vector2(ScreenManager.OrigTitleSafeArea.X + ScreenManager.OrigTitleSafeArea.Width -
                                           (ScreenManager.SmallA.Width + ScreenManager.Font.MeasureString(Resources.Accept).X + 25),
                                       ScreenManager.OrigTitleSafeArea.Y + ScreenManager.OrigTitleSafeArea.Height -
                                           ScreenManager.SmallA.Height - ScreenManager.SmallB.Height - 25);
            // Moving down by the B icon height leaves Back where a second prompt row would sit.
            buttonVector.Y += ScreenManager.SmallB.Height;
            ButtonHelper.Draw(ScreenManager.SmallB, Resources.Back, spriteBatch, ButtonHelper.TextAlignment.Middle,
                              ButtonHelper.TextPosition.Right, buttonVector, ScreenManager.Font, Color.White);

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }


        /// <summary>
        /// Starts the game after the player confirms that they want to play
        /// even though not all players are ready.
        /// </summary>
        void ConfirmPlayMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The slot that accepted the box is passed on as the starting player.
            StartGame(e.PlayerIndex);
        }

        private void StartGame(PlayerIndex pIndex)
        {
            // Empty seats are filled by AI: 1 ready player gives 3 AI, 4 give none, and none are
            // added when AI is switched off in settings.
            int numberOfAI = 4 - gamersReady.Count;
            if (!ScreenManager.GameSettings.AIActive)
                numberOfAI = 0;

            // Playback stops only when the active song is that named track; any other song keeps
            // playing.
            if (MediaPlayer.Queue.ActiveSong != null && MediaPlayer.Queue.ActiveSong.Name == "Assets\\Audio\\Wavs\\Malt Shop Bop")
            {
                MediaPlayer.Stop();
            }

            // Both scoring flags are cleared before a new game screen is loaded.
            ScreenManager.ScoringExplained = false;
            ScreenManager.ScoringActive = false;

            // The game receives the ready gamertags in the order players readied, and the loading
            // screen is flagged as slow.
            if (selectedGame == GameType.GoldRush)
            {
                // Start the actual game
                LoadingScreen.Load(ScreenManager, true, null,
                     new GoldRush(gamersReady, numberOfAI));
            }
            if (selectedGame == GameType.UpnDown)
            {
                // Start the actual game
                LoadingScreen.Load(ScreenManager, true, null,
                     new UpnDown(gamersReady, numberOfAI));
            }
            if (selectedGame == GameType.RareCoins)
            {
                // Start the actual game
                LoadingScreen.Load(ScreenManager, true, null,
                     new RareCoins(gamersReady, numberOfAI));
            }
        }
        #endregion


        /// <summary>
        /// Returns the PlayerIndex of every signed-in profile as an int.
        /// </summary>
        public List<int> SignedInIndexes()
        {
            List<int> list = new List<int>();

            foreach (SignedInGamer g in Gamer.SignedInGamers)
            {
                list.Add((int)g.PlayerIndex);
            }
            
            return list;
        }
        /// <summary>
        /// Starts with every slot 0 to 3 and removes the signed-in ones. With slots 0 and 2 signed
        /// in, 0 is removed (x goes to -1 and the inner loop breaks), 1 stays, 2 is removed, 3
        /// stays, giving {1, 3}.
        /// </summary>
        public List<int> NotSignedInIndexes()
        {
            List<int> signedIn = new List<int>();
            signedIn = SignedInIndexes();
            List<int> notSignedIn = new List<int>(4);
            notSignedIn.Add(0);
            notSignedIn.Add(1);
            notSignedIn.Add(2);
            notSignedIn.Add(3);

            for (int x = 0; x < notSignedIn.Count; x++)
            {
                foreach (int index in signedIn)
                {
                    if (index == notSignedIn[x])
                    {
                        notSignedIn.RemoveAt(x);
                        x--;
                        // Leaving the inner loop here keeps notSignedIn[x] from being read at
                        // index -1; the outer x++ then returns to 0.
                        if (x < 0)
                            break;
                    }
                }
            }
            return notSignedIn;
        }

        /// <summary>
        /// A linear, case-sensitive ordinal match of the tag against the ready list.
        /// </summary>
        public bool IsReady(string gamerTag)
        {
            foreach (string g in gamersReady)
            {
                if (gamerTag == g)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a card from the profile's avatar description and a renderer made from that
        /// description; Initialize needs the graphics device and the content manager, so
        /// ScreenManager and content must already be set.
        /// </summary>
        private void AddAvatarCard(SignedInGamer gamer)
        {

            AvatarCard card = new AvatarCard();
            card.AvatarDescription = new AvatarDescription(gamer.Avatar.Description);
            card.AvatarRenderer = new AvatarRenderer(card.AvatarDescription);
            card.Initialize(ScreenManager.GraphicsDevice, content);
            // The slot is stored so sign-out, Update and Draw can find this card again.
            card.PlayerIndex = gamer.PlayerIndex;
            card.GamerTag = gamer.Gamertag;


            AvatarCards.Add(card);
        }
    }
}
