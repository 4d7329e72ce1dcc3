#region File Description
//-----------------------------------------------------------------------------
// GoldRush.cs
// Gold Rush gameplay screen for Avatar Cash Dash
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using System.IO;
#endregion

namespace AvatarCashDash
{
    /// <summary>
    /// Gold Rush coin collecting gameplay screen.
    /// </summary>
    class GoldRush : GameScreen
    {
        #region Constants
        /// <summary>
        /// NextCoin draws a value in [0, 1) and compares it with this limit. Above it (about one
        /// time in ten) the AI picks a random coin; otherwise it picks the nearest coin.
        /// </summary>
        private const float CLOSESTCOINPROB = 0.9f;    //AI coin chasing probability 0-1
        /// <summary>
        /// Multiplies the trigger difference, which lies between -1 and 1, to get the camera height
        /// change for one input call. For example, a full left trigger with the right trigger
        /// released raises the camera by 0.5 before clamping.
        /// </summary>
        private const float MOVESPEED = 0.5f;          //Movement consant regardless of machine processor speed (elapsedtime)
        /// <summary>
        /// Used both in the coin world matrix and in the coin collision sphere radius, so the hit
        /// area scales the same way as the drawn coin.
        /// </summary>
        private const float COINSCALE = 0.025f;        //Scale of coin (mesh is too big)
        /// <summary>
        /// Added to the collector's Cash in CheckCollisions, once for each coin touched.
        /// </summary>
        private const int COINVALUE = 100;            //The amount of cash for each coin captured
        private const int BADDEBTVALUE = 100;          //The amount of cash incurred for falling over
        private const int OFFLOADEDDEBTVALUE = 125;    //The amount of cash incurred for being knocked off balance
        /// <summary>
        /// random.Next excludes its upper bound, so AI speeds are 65..79 divided by 1000, giving
        /// 0.065 to 0.079 world units per Update call.
        /// </summary>
        private const int AISPEEDMIN = 65;             //Minimum AI player speed as an int (min 65)
        private const int AISPEEDMAX = 80;             //Maximum AI player speed as an int (max 80)
        /// <summary>
        /// Seeds gameTimeLeft. The clock only runs down after the start countdown ends, and
        /// reaching zero brings up the WinScreen.
        /// </summary>
        private const float GAMETIMER = 60;            //Maximum game length in seconds
        private const float AVATARCLOSEENOUGHDISTANCE = 0.25f;
        private const int NUMPARTICLES = 100;
        private const float MAXAVATARLOADTIME = 10;
        /// <summary>
        /// Countdown length in seconds. Until startOfGamePauseElapsed reaches this, avatars are
        /// held still, coin collisions and stick input are skipped, and the countdown digits are
        /// drawn.
        /// </summary>
        private const float STARTOFGAMEPAUSE = 5;      //Countdown time
        #endregion
        #region Fields
        /// <summary>
        /// Created lazily in LoadContent and unloaded in UnloadContent. Fonts, CPU gamer pictures
        /// and score card content are loaded through it.
        /// </summary>
        ContentManager content;

        /// <summary>
        /// One generator shared by AI name and speed choice, coin placement and NextCoin, so every
        /// random choice in a game comes from the same sequence.
        /// </summary>
        Random random = new Random();

        /// <summary>
        /// View source for static models, players, AI and crowd, and the camera that the triggers
        /// move up and down.
        /// </summary>
        Camera3D currentCamera = new Camera3D();
        Camera3D targetCamera = new Camera3D();
        /// <summary>
        /// Used for the coin view matrix. LoadAssets assigns this same camera to currentCamera and
        /// targetCamera.
        /// </summary>
        Camera3D mainCamera = new Camera3D();
        Vector3 cameraDirection = Vector3.Zero;
        Vector3 cameraRotation = Vector3.Zero;
        /// <summary>
        /// A Y rotation of 3 radians (about 172 degrees) given to every player, AI and crowd
        /// avatar, so all of them start facing the same way.
        /// </summary>
        Vector3 avatarRotation = new Vector3(0, 3f, 0);

        /// <summary>
        /// Score screens Y positions
        /// </summary>
        Vector2[] scorePositions;

        RuleOfThirds thirds;
        /// <summary>
        /// Rebuilt on each active Update: players are added first, then UpdateAI appends the AI,
        /// then the list is sorted. Draw uses entry i to pick row i of scorePositions.
        /// </summary>
        List<PlayerScore> playerScores = new List<PlayerScore>();

        /// <summary>
        /// Each AI takes the next start slot after the human players. Since there are four slots,
        /// four score cards and four score rows, humans plus numAI must stay within four.
        /// </summary>
        int numAI;
        /// <summary>
        /// Gamertags of the people in this game. IsTakingPart checks against it, and it is passed
        /// on to the WinScreen.
        /// </summary>
        List<string> gamerTags = new List<string>();
        List<AvatarDude> aiPlayers = new List<AvatarDude>();
        /// <summary>
        /// Four mirrored corner positions. Humans fill slots in sign-in order and AI fill whatever
        /// slots are left.
        /// </summary>
        Vector3[] playerStartPositions;
        /// <summary>
        /// Played once when prepared during the countdown. It is paused while the screen is
        /// inactive and resumed when the screen is active again.
        /// </summary>
        Cue countDown;
        /// <summary>
        /// An XACT cue can only be played once, so Update fetches a fresh cue from the sound bank
        /// for each swoosh.
        /// </summary>
        Cue shortSwoosh;
        List<ScoreCard> scoreCards = new List<ScoreCard>();
        /// <summary>
        /// Ranking keys built by GetScoreKey. When the new key differs from the previous frame's
        /// key, the leaderboard order has changed and the swoosh plays.
        /// </summary>
        string newScores = "";
        string oldScores = "";
        private SpriteFont calibri70;
        private SpriteFont calibri60;
        private SpriteFont calibri50;
        private SpriteFont calibri28;
        private SpriteFont calibri24;
        private SpriteFont calibri22;
        private SpriteFont calibri10;
        /// <summary>
        /// Seconds remaining in the round. It is truncated to whole seconds for display.
        /// </summary>
        private float gameTimeLeft;
        private SpriteBatch spriteBatch;
        /// <summary>
        /// Set from the viewport in LoadAssets. It feeds every projection matrix and every avatar
        /// update.
        /// </summary>
        float aspectRatio;
        /// <summary>
        /// The play area: radius 14, centred at coin height. When a player's sphere stops
        /// intersecting it, HandlePlayerInput calls UpdateAvatarMovement a second time with a
        /// trailing true argument.
        /// </summary>
        BoundingSphere playAreaSphere = new BoundingSphere(new Vector3(0, 0.480319440f, 0), 14);
        bool gameOver = false;
        /// <summary>
        /// Guards avatar creation so players and AI are only built on the first LoadContent call.
        /// </summary>
        bool avatarsLoaded = false;
        float elapsedAvatarLoadTime = 0; //For overall timeouts
        /// <summary>
        /// Accumulated in Update while it is below STARTOFGAMEPAUSE. It gates movement, collisions,
        /// input and the countdown text.
        /// </summary>
        float startOfGamePauseElapsed = 0;

        #endregion

        #region Initialization


        /// <summary>
		/// Constructor.
		/// </summary>
        public GoldRush(List<string> gamerTags, int numAI)
        {
            // Keeps a reference to the caller's list, so later changes the caller makes to it
            // change who IsTakingPart accepts.
            this.gamerTags = gamerTags;
            this.numAI = numAI;

            #region Avatar starting positions
            // Four start slots, one for each possible entrant, mirrored in X and Z around the
            // origin.
            playerStartPositions = new Vector3[4];
            playerStartPositions[0] = new Vector3(-9.033579f, 0f, -7.27806f);
            playerStartPositions[1] = new Vector3(9.033579f, 0f, -7.27806f);
            playerStartPositions[2] = new Vector3(-9.033579f, 0f, 7.27806f);
            playerStartPositions[3] = new Vector3(9.033579f, 0f, 7.27806f);
            #endregion

            gameTimeLeft = GAMETIMER;

            // Fade-in and fade-out durations. Draw reads TransitionPosition and TransitionAlpha to
            // fade the back buffer during these transitions.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
		/// Load graphics content for the game.
		/// </summary>
        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;
            // Reuses an existing manager if LoadContent runs again, so content is not loaded into
            // a second manager.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            thirds = new RuleOfThirds(ScreenManager.GraphicsDevice);

            // Cues are taken from the shared sound bank. Both are prepared here, before Update can
            // play them.
            countDown = ScreenManager.SoundBank.GetCue("321go");
            shortSwoosh = ScreenManager.SoundBank.GetCue("shortSwoosh");

            calibri70 = content.Load<SpriteFont>(@"Assets\fonts\calibri70");
            calibri60 = content.Load<SpriteFont>(@"Assets\fonts\calibri60");
            calibri50 = content.Load<SpriteFont>(@"Assets\fonts\calibri50");
            calibri28 = content.Load<SpriteFont>(@"Assets\fonts\calibri28");
            calibri24 = content.Load<SpriteFont>(@"Assets\fonts\calibri24");
            calibri22 = content.Load<SpriteFont>(@"Assets\fonts\calibri22");
            calibri10 = content.Load<SpriteFont>(@"Assets\fonts\calibri10");

            // Must run before avatars are built and before any Update, because it creates the 300
            // coins, the score row positions, the aspect ratio and the cameras.
            LoadAssets();

            InitCrowd();

            #region Avatar dudes
            // Avatars persist across repeated LoadContent calls. Without this guard, AI would be
            // added to aiPlayers a second time.
            if (!avatarsLoaded)
            {
                #region Players
                //Player avatars
                int playerNo = 1;
                AvatarDude ad;
                // Only signed-in gamers listed in gamerTags get an avatar. For example, if the
                // second and third of three signed-in gamers take part, they get start slots 0 and
                // 1.
                foreach (SignedInGamer signedInGamer in SignedInGamer.SignedInGamers)
                {
                    if (IsTakingPart(signedInGamer.Gamertag))
                    {
                        // playerNo starts at 1, so playerNo - 1 is the zero-based start slot.
                        ad = new AvatarDude(signedInGamer.Gamertag, playerStartPositions[playerNo - 1], new AvatarDescription(signedInGamer.Avatar.Description));
                        ad.GamerPic = signedInGamer.GetProfile().GamerPicture;

                        // add each character animation for each avatar
                        ad.CustomAnimations[0] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(ScreenManager.WalkAnimation.Name, ScreenManager.WalkAnimation.Length, ScreenManager.WalkAnimation.Keyframes);
                        // Slot 0 holds the walk animation and slot 1 the run animation. Both are
                        // built from the ScreenManager's shared keyframes.
                        ad.CustomAnimations[1] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(ScreenManager.RunAnimation.Name, ScreenManager.RunAnimation.Length, ScreenManager.RunAnimation.Keyframes);

                        // Slot i holds the AvatarAnimationPreset whose enum value is i, so the
                        // idle list covers the first IdleAnimations.Length presets in order.
                        for (int i = 0; i < ad.IdleAnimations.Length; i++)
                        {
                            ad.IdleAnimations[i] = new AvatarAnimation((AvatarAnimationPreset)i);
                        }

                        ad.Rotation = avatarRotation;
                        ad.PlayRandomIdle();
                        // The avatar lives on the gamer's Tag. Update, HandlePlayerInput and Draw
                        // all read it back from there.
                        signedInGamer.Tag = ad;
                        playerNo++;
                    }
                }
                #endregion
                #region AI
                //AI for unfilled spaces
               List<string> maleNames = new List<string>();
               // Copies are taken so that removing names already used does not change the
               // ScreenManager lists. This gives each AI in one game a different name.
               foreach (string s in ScreenManager.MaleNames)
                {
                    maleNames.Add(s);
                }
                List<string> femaleNames = new List<string>();
               foreach (string s in ScreenManager.FemaleNames)
                {
                    femaleNames.Add(s);
                }
                for (int i = 0; i < numAI; i++)
                {
                    AvatarDescription description = AvatarDescription.CreateRandom();
                    
                    //To get through name prohibition in create random
                    string name = "";
                    // A male body draws from the male list and a female body from the female list.
                    // The chosen name is removed so no two AI share it.
                    if (description.BodyType == AvatarBodyType.Male)
                    {
                        int boyIndex = random.Next(maleNames.Count);
                        name = maleNames[boyIndex];
                        maleNames.RemoveAt(boyIndex);
                    }

                    if (description.BodyType == AvatarBodyType.Female)
                    {
                        int girlIndex = random.Next(femaleNames.Count);
                        name = femaleNames[girlIndex];
                        femaleNames.RemoveAt(girlIndex);
                    }

                    // By now playerNo has moved past the humans, so playerNo + i - 1 is the next
                    // free slot. For example, with one human playerNo is 2, so AI 0 gets slot 1
                    // and AI 1 gets slot 2.
                    AvatarDude aiAd = new AvatarDude(name, playerStartPositions[playerNo + i-1], description, true);
                    // CPU pictures are numbered from 1, so AI i loads picture i + 1.
                    aiAd.GamerPic = content.Load<Texture2D>(@"Assets\other\CPU" + (i + 1));
                    aiAd.Speed = random.Next(AISPEEDMIN, AISPEEDMAX) / 1000.0f;
                    // add each character animation for each avatar
                    aiAd.CustomAnimations[0] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(ScreenManager.WalkAnimation.Name, ScreenManager.WalkAnimation.Length, ScreenManager.WalkAnimation.Keyframes);
                    aiAd.CustomAnimations[1] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(ScreenManager.RunAnimation.Name, ScreenManager.RunAnimation.Length, ScreenManager.RunAnimation.Keyframes);

                    for (int b = 0; b < aiAd.IdleAnimations.Length; b++)
                    {
                        aiAd.IdleAnimations[b] = new AvatarAnimation((AvatarAnimationPreset)b);
                    }
                    aiAd.Rotation = avatarRotation;
                    aiAd.PlayRandomIdle();

                    aiPlayers.Add(aiAd);
                }

                avatarsLoaded = true;
                #endregion
            }
            #endregion
            #region Music
            // Starts the in-game track if nothing is playing or the theme is playing. Any other
            // song is left alone.
            if (MediaPlayer.Queue.ActiveSong == null)
            {
                MediaPlayer.Play(ScreenManager.InGameMusic);
            }
            else if (MediaPlayer.Queue.ActiveSong == ScreenManager.ThemeMusic)
            {
                MediaPlayer.Play(ScreenManager.InGameMusic);
            }
            #endregion
            #region AvatarRenderer
            BoundingSphereRenderer.InitializeGraphics(ScreenManager.GraphicsDevice, 10);
            #endregion

            #region ScoreCards

            // Four score cards are made for the four scoreboard rows. Each frame, players use them
            // first, in order, and the AI use the rest.
            for (int i = 0; i < 4; i++)
            {
                ScoreCard sc = new ScoreCard();
                sc.Initialize(ScreenManager.GraphicsDevice, content);
                scoreCards.Add(sc);
            }

            #endregion

            Thread.Sleep(1000);

            // Resets the game clock after the load and the one-second sleep. Without it, that
            // whole delay would show up as the next frame's elapsed time and cut into the
            // countdown and game timer.
            ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
		/// Unload graphics content used by the game.
		/// </summary>
        public override void UnloadContent()
        {

            // Mirrors the LoadContent music choice, switching back to the theme only when nothing
            // is playing or the in-game track is playing.
            if (MediaPlayer.Queue.ActiveSong == null)
            {
                MediaPlayer.Play(ScreenManager.ThemeMusic);
            }
            else if (MediaPlayer.Queue.ActiveSong == ScreenManager.InGameMusic)
            {
                MediaPlayer.Play(ScreenManager.ThemeMusic);
            }
            // Releases everything loaded through this screen's manager, including the fonts and
            // CPU pictures.
            content.Unload();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active, or
        /// if you tab away to a different application.
        /// </summary>
        /// <param name="gameTime">Frame timer</param>
        /// <param name="otherScreenHasFocus">Allows other screens to get focus</param>
        /// <param name="coveredByOtherScreen">Render other screens too if true</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            #region Scoring explain
            // The scoring explanation is pushed once. ScoringActive stops it being pushed again on
            // later frames, and gameplay below waits until ScoringExplained is set.
            if (ScreenManager.ScoringExplained==false && ScreenManager.ScoringActive==false)
            {
                ScreenManager.AddScreen(new ScoringExplainScreen(LoginScreen.GameType.GoldRush), null);

                ScreenManager.ScoringActive = true;
            }
            #endregion
            
            #region Pause countdown
            // Keeps the countdown sound in step with gameplay, which stops while the screen is
            // inactive.
            if (IsActive==false && countDown.IsPlaying)
            {
                countDown.Pause();
            }
            #endregion
            
            // While inactive or before scoring is explained, nothing here runs, so the timers,
            // avatars, coins and ranking all stay frozen.
            if (IsActive == true && ScreenManager.ScoringExplained == true)
            {//Since we want to allow tabbing for another set of players

                if (countDown.IsPaused)
                {
                    countDown.Resume();
                }
                #region Audience
                // Crowd avatars move along their own 2D heading, which InitCrowd set to zero, and
                // update against the current camera.
                foreach (AvatarDude dude in ScreenManager.CrowdDudes)
                {
                    dude.UpdateAvatarMovementFace(gameTime, dude._2DHeading);
                    dude.Update(gameTime, currentCamera, aspectRatio, false);
                }
                #endregion
                #region Players
                // Index of the next score card. Humans take cards from 0 upward, and UpdateAI
                // continues from the value reached here.
                int scoreNo = 0;
                // A fresh list each frame, so scores reflect current Cash with no leftover entries
                // from the previous frame.
                playerScores = new List<PlayerScore>();
                AvatarDude ad;
                foreach (SignedInGamer signedInGamer in SignedInGamer.SignedInGamers)
                {
                    //Check if they are taking part
                    if (IsTakingPart(signedInGamer.Gamertag))
                    {
                        //Grab the tag from each player and update accordingly
                        ad = signedInGamer.Tag as AvatarDude;

                        ad.Update(gameTime, currentCamera, aspectRatio, true);

                        // During the countdown, movement is fed a zero stick. Afterwards, stick
                        // movement comes from HandlePlayerInput and this pass only checks for coin
                        // pickups.
                        if (startOfGamePauseElapsed < STARTOFGAMEPAUSE)
                        {
                            ad.UpdateAvatarMovement(gameTime, Vector2.Zero);
                        }
                        else
                        {
                            CheckCollisions(ref ad);
                        }

                        // Renders this avatar's score card. The resulting frame is stored on the
                        // avatar so Draw can place it on the scoreboard.
                        scoreCards[scoreNo].Update(gameTime, ScreenManager.GraphicsDevice, spriteBatch, ad);
                        ad.ScoreCard = scoreCards[scoreNo].CurrentFrame;
                        playerScores.Add(new PlayerScore(ad.GamerTag, PlayerScore.PlayerTypes.Player, ad.Cash));

                        signedInGamer.Tag = ad;

                        //Iterate to next score card
                        scoreNo++;
                    }
                }
                #endregion
                #region AI
                // Passes scoreNo so the AI score cards follow on after the humans' cards.
                UpdateAI(gameTime, scoreNo);
                #endregion
                #region Game update
                // Countdown phase: the cue plays once it is prepared, and elapsed time
                // accumulates. The return skips the game clock, coin spin and ranking check until
                // the countdown ends.
                if (startOfGamePauseElapsed < STARTOFGAMEPAUSE)
                {
                    if (countDown.IsPrepared)
                    {
                        countDown.Play();
                    }
                    startOfGamePauseElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    return;
                }
                else
                {
                    // For example, at 60 frames per second about 0.0167 seconds are taken off each
                    // frame.
                    gameTimeLeft -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // The round ends when the clock runs out or every coin has been collected,
                    // whichever comes first.
                    if (gameTimeLeft <= 0 || ScreenManager.Coins.Count == 0)
                    {
                        ScreenManager.AddScreen(new WinScreen(aiPlayers, gamerTags), null);
                    }
                    foreach (CoinStats cs in ScreenManager.Coins)
                    {
                        // Each coin spins by 0.1 radians per Update call. DrawCoins uses this
                        // angle.
                        cs.Rotation.Y += 0.1f;
                    }
                }
                // Ordering comes from PlayerScore's own comparison. The sorted order decides which
                // scoreboard row each entrant's card goes in.
                playerScores.Sort();
                newScores = GetScoreKey(playerScores);
                if (oldScores != newScores)
                {
                    // A new swoosh only starts once the previous one has finished, so quick rank
                    // changes do not stack sounds.
                    if (!shortSwoosh.IsPlaying)
                    {
                        shortSwoosh = ScreenManager.SoundBank.GetCue("shortSwoosh");
                        shortSwoosh.Play();
                    }
                }
                oldScores = GetScoreKey(playerScores);
                #endregion
            }
        }

        /// <summary>
        /// Concatenates names in list order. For example, a list ordered Ann then Bob gives
        /// "AnnBob". An empty list gives an empty key. Comparing keys between frames detects any
        /// change in ranking order.
        /// </summary>
        private string GetScoreKey(List<PlayerScore> scores)
        {
            string key = "";
            foreach (PlayerScore ps in scores)
            {
                key += ps.Player;
            }

            return key;
        }

        /// <summary>
        /// For each AI: after the countdown it collects coins, picks a target coin when needed and
        /// steps toward it. It then updates animation, appends the AI's score and renders the AI's
        /// card at index currentPlayer.
        /// </summary>
        private void UpdateAI(GameTime gameTime, int currentPlayer)
        {
            for (int i = 0; i < aiPlayers.Count; i++)
            {
                bool canMove = false;
                AvatarDude ai = aiPlayers[i];
                Vector3 velocity = Vector3.Zero;
                if (startOfGamePauseElapsed > STARTOFGAMEPAUSE)
                {
                    #region Chasing the cash
                    //Retarget
                    CheckCollisions(ref ai);
                    // The AI only moves while its action is Collect and coins remain. That Count
                    // check is also what keeps NextCoin from indexing an empty list.
                    if (aiPlayers[i].CurrentAction == AIActions.Collect && ScreenManager.Coins.Count > 0)
                    {
                        // A new target is chosen when the AI is within 0.05 of its target, or when
                        // the target is still the zero vector it starts with. A target coin taken
                        // by someone else stays as the target point until the AI arrives there.
                        if (Vector3.Distance(aiPlayers[i].Position, aiPlayers[i].Target) < 0.05f || aiPlayers[i].Target == Vector3.Zero)
                        {
                            aiPlayers[i].Target = ScreenManager.Coins[NextCoin(aiPlayers[i].Position)].Position;
                            canMove = true;
                        }
                        else
                        {
                            canMove = true;
                        }
                    }
                    if (canMove)
                    {
                        // The direction is normalized, so each step is exactly Speed long. For
                        // example, Speed 0.07 moves the AI 0.07 units per Update call toward the
                        // target.
                        velocity = Vector3.Normalize(aiPlayers[i].Target - aiPlayers[i].Position);
                        aiPlayers[i].Position += velocity * aiPlayers[i].Speed;
                    }
                    // World X and Z are mapped to a 2D heading with Z negated. Moving toward
                    // negative Z gives a positive Y component, the same sense as a thumbstick
                    // pushed up.
                    aiPlayers[i].UpdateAvatarMovement(gameTime, new Vector2(velocity.X, -velocity.Z));
                    #endregion
                }
                else
                {
                    //Stand and wait
                    aiPlayers[i].UpdateAvatarMovement(gameTime, Vector2.Zero);
                }

                //Update all
                aiPlayers[i].Update(gameTime, currentCamera, aspectRatio, false);
                // The AI score is appended after the humans, so the sort in Update ranks everyone
                // together.
                playerScores.Add(new PlayerScore(aiPlayers[i].GamerTag, PlayerScore.PlayerTypes.AI, aiPlayers[i].Cash));
                scoreCards[currentPlayer].Update(gameTime, ScreenManager.GraphicsDevice, spriteBatch, aiPlayers[i]);
                aiPlayers[i].ScoreCard = scoreCards[currentPlayer].CurrentFrame;

                aiPlayers[i] = ai;
                currentPlayer++;
            }

        }

        /// <summary>
		/// Lets the game respond to player input. Unlike the Update method,
		/// this will only be called when the gameplay screen is active.
		/// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            //Handle each player who is present (AI dones not need input (yet!)
            foreach (SignedInGamer sig in SignedInGamer.SignedInGamers)
            {
                if (IsTakingPart(sig.Gamertag))
                {
                    HandlePlayerInput(input, sig.PlayerIndex, sig, gameTime);
                }
            }
        }

        /// <summary>
        /// Returns false when a pause was requested, during the countdown, or when the gamer has no
        /// avatar. Otherwise it applies stick movement and trigger zoom and returns true.
        /// </summary>
        private bool HandlePlayerInput(InputState input, PlayerIndex playerIndex, SignedInGamer gamer, GameTime gameTime)
        {
            //Garner/player specific code

            // Look up inputs for the active player profile.
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];

            // A pad counts as disconnected only if it was connected on the previous read.
            // Unplugging a pad then opens the pause menu, while a pad that was never connected
            // does not.
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[(int)playerIndex];

            PlayerIndex player;
            // The pause check comes before the countdown check, so players can pause even during
            // the countdown.
            if (input.IsPauseGame(playerIndex) || gamePadDisconnected)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(), playerIndex);
                return false;
            }

            if (startOfGamePauseElapsed < STARTOFGAMEPAUSE)
            {
                return false;
            }

            // The avatar is read from the gamer's Tag, where LoadContent stored it.
            AvatarDude dude = gamer.Tag as AvatarDude;
            if (dude == null)
            {
                return false;
            }

            if (!gameOver)
            {
                //Useful to make reading flawless "pressed(playerindex)" from old or obselete for "pressed"
                dude.UpdateAvatarMovement(gameTime, input.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left);

                // If the avatar's sphere has left the play area, movement is applied again with
                // the extra true flag.
                if (!dude.PlayerSphere.Intersects(playAreaSphere))
                {
                    dude.UpdateAvatarMovement(gameTime, input.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left, true);
                }

                #region Camera tests
                //Camera tests
                if (input.IsNewButtonPress(Buttons.DPadUp, playerIndex, out player))
                {
                }

                if (input.IsNewButtonPress(Buttons.DPadDown, playerIndex, out player))
                {
                }
                if (input.IsNewButtonPress(Buttons.DPadLeft, playerIndex, out player))
                {
                }
                #region Camera change
                if (input.IsNewButtonPress(Buttons.DPadRight, playerIndex, out player))
                {
                }
                #endregion

                #region Y Axis adjust
                float zoomAmount = 0;
                // Left trigger minus right trigger gives a value from -1 to 1. Left raises the
                // camera and right lowers it.
                zoomAmount = input.CurrentGamePadStates[(int)playerIndex].Triggers.Left - input.CurrentGamePadStates[(int)playerIndex].Triggers.Right;

                currentCamera.Position.Y += zoomAmount * MOVESPEED;
                // Clamping keeps the camera height within the ScreenManager zoom limits whatever
                // the triggers do.
                currentCamera.Position.Y = MathHelper.Clamp(currentCamera.Position.Y, ScreenManager.MINZOOM, ScreenManager.MAXZOOM);
                #endregion

                #endregion
            }
            return true;
        }


        private void ReadPlayerInputs(AvatarDude player, PlayerIndex playerIndex)
        {
            GamePad.GetState(playerIndex);
            Keyboard.GetState(playerIndex);
        }


        /// <summary>
		/// Draws the gameplay screen.
		/// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Clears only the colour target to the sky colour.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.CornflowerBlue, 0, 0);
            // SpriteBatch changes the depth and blend states, so they are set back here before any
            // 3D drawing. Without this, models from the second frame on would draw without depth
            // testing.
            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;

            #region Static models
            DrawModel(ScreenManager.Floor);
            DrawModel(ScreenManager.BackGround);
            DrawModel(ScreenManager.Swings);
            DrawModel(ScreenManager.Roundabout);
            DrawModel(ScreenManager.RoundAboutShadow);
            foreach (Vector3 binPosition in ScreenManager.BinPositions)
            {
                DrawModel(ScreenManager.Bin, binPosition);
            }
            foreach (Vector3 lampPosition in ScreenManager.LampPositions)
            {
                DrawModel(ScreenManager.Lamppost, lampPosition);
            }
            #endregion
            #region Benches
            // BenchPositions and BenchYRotations are parallel lists read by the same index. The
            // rotations list needs at least as many entries as the positions list.
            for (int i = 0; i < ScreenManager.BenchPositions.Count; i++)
            {
                DrawModel(ScreenManager.Bench, ScreenManager.BenchPositions[i], ScreenManager.BenchYRotations[i]);
                DrawModel(ScreenManager.BenchShadow, ScreenManager.BenchPositions[i], ScreenManager.BenchYRotations[i]);
            }
            #endregion
            #region Trees
            foreach (Vector3 treePosition in ScreenManager.Tree1Positions)
            {
                DrawModel(ScreenManager.Tree1, treePosition);
            }

            foreach (Vector3 treePosition in ScreenManager.Tree2Positions)
            {
                DrawModel(ScreenManager.Tree2, treePosition);
            }

            foreach (Vector3 treePosition in ScreenManager.Tree3Positions)
            {
                DrawModel(ScreenManager.Tree3, treePosition);
            }
            // Every cluster offset repeats the same TreeCluster1Positions layout. Tree values 0, 1
            // and 2 pick a model, and any other value falls back to Tree1.
            foreach (Vector3 clusterPosition in ScreenManager.TreeClusters)
            {
                foreach (TreeCluster t in ScreenManager.TreeCluster1Positions)
                {
                    switch (t.Tree)
                    {
                        case 0:
                            DrawModel(ScreenManager.Tree1, t.Position + clusterPosition);
                            break;
                        case 1:
                            DrawModel(ScreenManager.Tree2, t.Position + clusterPosition);
                            break;
                        case 2:
                            DrawModel(ScreenManager.Tree3, t.Position + clusterPosition);
                            break;
                        default:
                            DrawModel(ScreenManager.Tree1, t.Position + clusterPosition);
                            break;
                    }
                }

            }
            #endregion

            #region Players
            AvatarDude ad;
            foreach (SignedInGamer signedInGamer in SignedInGamer.SignedInGamers)
            {
                if (IsTakingPart(signedInGamer.Gamertag))
                {
                    ad = signedInGamer.Tag as AvatarDude;
                    // Each taking-part gamer's avatar is read back from its Tag and drawn.
                    ad.Draw(gameTime, true);
                }
            }
            #endregion
            #region AI and audience
            DrawAI(gameTime);
            DrawCrowd(gameTime);
            #endregion
            #region Coins
            DrawCoins();
            #endregion
            #region Fence Barriers
            // Fence panels are drawn after the avatars and coins, which are already in the depth
            // buffer.
            foreach (Object3D object3D in ScreenManager.FencePanels)
            {
                DrawModel(object3D);
            }
            #endregion
            #region UI

            // Non-premultiplied blending is used for the score cards and text.
            spriteBatch.Begin(
        SpriteSortMode.Deferred,
        BlendState.NonPremultiplied);
            #region Score and time

            // Row i shows whoever holds rank i. The owner is found by matching names: gamertags
            // for players and GamerTag for AI. The first match that has a card ends the search.
            for (int i = 0; i < playerScores.Count; i++)
            {
                switch (playerScores[i].PlayerType)
                {
                    case PlayerScore.PlayerTypes.Player:
                        foreach (SignedInGamer signedInGamer in SignedInGamer.SignedInGamers)
                        {
                            //Grab the tag from each player
                            if (IsTakingPart(signedInGamer.Gamertag))
                            {
                                if (signedInGamer.Gamertag == playerScores[i].Player)
                                {
                                    ad = signedInGamer.Tag as AvatarDude;
                                    if (ad.ScoreCard != null)
                                    {
                                        //Draw score    
                                        spriteBatch.Draw(ad.ScoreCard, scorePositions[i], Color.White);
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    case PlayerScore.PlayerTypes.AI:
                        foreach (AvatarDude dude in aiPlayers)
                        {
                            if (dude.GamerTag == playerScores[i].Player)
                            {
                                if (dude.ScoreCard != null)
                                {
                                    //Draw score    
                                    spriteBatch.Draw(dude.ScoreCard, scorePositions[i], Color.White);
                                    break;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            // The value is truncated, so 59.7 seconds shows as 59.
            int gameTimeShow = (int)gameTimeLeft;

            // Centres the text horizontally inside the title safe area, at its top edge.
            Vector2 position = new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X + (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width / 2) - (calibri28.MeasureString(gameTimeShow.ToString()).X / 2), ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y);
            spriteBatch.DrawString(calibri28, gameTimeShow.ToString(), position, Color.YellowGreen);
            
            if (startOfGamePauseElapsed < STARTOFGAMEPAUSE)
            {
                // For example, an elapsed time of 2.3 gives (int)2.7 = 2, and 4.6 gives 0, which
                // is shown as GO!. The sequence shown is 5, 4, 3, 2, 1, GO!.
                int number = (int)(STARTOFGAMEPAUSE - startOfGamePauseElapsed);
                string text = number.ToString();
                if (text == "0")
                {
                    text = "GO!";
                }
                spriteBatch.DrawString(calibri70, text, new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X + (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width / 2) - calibri70.MeasureString(text).X / 2,ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y + (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Height/2) - calibri70.MeasureString(text).Y / 2), Color.YellowGreen);
            }
            #endregion
            spriteBatch.End();
            #region Transitions
            // During a transition, the back buffer is faded toward black by the transition alpha.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            #endregion
            #endregion
        }

        /// <summary>
        /// Draws every remaining coin with the shared coin model. Each coin is scaled, spun about Y
        /// by its own angle and moved to its position, then viewed through mainCamera.
        /// </summary>
        private void DrawCoins()
        {
            Matrix[] transforms;
            foreach (CoinStats c in ScreenManager.Coins)
            {
                transforms = new Matrix[ScreenManager.Coin.Bones.Count];
                ScreenManager.Coin.CopyAbsoluteBoneTransformsTo(transforms);
                foreach (ModelMesh mesh in ScreenManager.Coin.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.EnableDefaultLighting();
                        // Scale first, then rotate, then translate, so each coin spins around its
                        // own centre rather than around the origin.
                        effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(COINSCALE) * Matrix.CreateRotationY(c.Rotation.Y) * Matrix.CreateTranslation(c.Position);
                        effect.View = Matrix.CreateLookAt(mainCamera.Position, mainCamera.Target, Vector3.Up);
                        effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                            aspectRatio, 1.0f, 10000.0f);
                    }
                    mesh.Draw();
                }
            }
        }

        /// <summary>
        /// Translation comes before the final scale, so the position is scaled too. DrawAI
        /// compensates by dividing its position by modelSize first. For example, X = 2 with scale 1
        /// and modelSize 0.1 becomes 20, then 2 after scaling.
        /// </summary>
        private void DrawModel(Matrix[] transforms, Model model, Vector3 rotation, Vector3 position, float scale)
        {
            foreach (ModelMesh pMesh in model.Meshes)
            {
                foreach (BasicEffect effect in pMesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    // Rotations are applied in Y, X, Z order. Scaling last shrinks the offset from
                    // the origin along with the mesh.
                    effect.World = transforms[pMesh.ParentBone.Index] * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position) * Matrix.CreateScale(scale);
                    effect.View = Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target, currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                        aspectRatio, 1.0f, 10000.0f);
                }
                pMesh.Draw();
            }
        }

        /// <summary>
        /// Uses the object's own scale, Y rotation and position.
        /// </summary>
        private void DrawModel(Object3D theObject)
        {
            Matrix[] transforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(theObject.Scale) * Matrix.CreateRotationY(theObject.Rotation) *  Matrix.CreateTranslation(theObject.Position);
                    effect.View = Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target, currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                        aspectRatio, 1.0f, 10000.0f);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// The same as the Object3D overload, except that the given position replaces the object's
        /// own. This lets one model be drawn at many spots.
        /// </summary>
        private void DrawModel(Object3D theObject, Vector3 newPosition)
        {
            Matrix[] transforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(theObject.Scale) * Matrix.CreateRotationY(theObject.Rotation) * Matrix.CreateTranslation(newPosition);
                    effect.View = Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target, currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                        aspectRatio, 1.0f, 10000.0f);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Overrides both position and Y rotation. The benches use it to take their angles from a
        /// parallel list.
        /// </summary>
        private void DrawModel(Object3D theObject, Vector3 newPosition, float yRotation)
        {
            Matrix[] transforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(theObject.Scale) * Matrix.CreateRotationY(yRotation) * Matrix.CreateTranslation(newPosition);
                    effect.View = Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target, currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                        aspectRatio, 1.0f, 10000.0f);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Callers must make sure at least one coin exists. The starting distance of 10000 lets any
        /// coin win the first comparison, and on ties the earlier index is kept.
        /// </summary>
        private int NextCoin(Vector3 position)
        {
            //Work out which is closest
            float distance = 10000;
            int coinToReturn = 0;
            if (random.NextDouble() > CLOSESTCOINPROB)
            {
                coinToReturn = random.Next(ScreenManager.Coins.Count);
            }
            else
            {
                for (int i = 0; i < ScreenManager.Coins.Count; i++)
                {
                    if (Vector3.Distance(position, ScreenManager.Coins[i].Position) < distance)
                    {
                        distance = Vector3.Distance(position, ScreenManager.Coins[i].Position);
                        coinToReturn = i;
                    }
                }
            }
            return coinToReturn;
        }
        #endregion

        #region Call once per game
        public void LoadAssets()
        {
            
            ScreenManager.Coins = new List<CoinStats>();
            // Replaces the shared coin list with 300 coins at random positions and random spin
            // angles.
            for (int i = 0; i < 300; i++)//Create coins
            {
                CoinStats c = new CoinStats();
                c.Position = RandomVector3();
                c.Rotation = RandomRotation();
                ScreenManager.Coins.Add(c);
            }

            #region Score positions
            // Four scoreboard rows, 100 pixels apart, starting at the top-left of the title safe
            // area.
            int left = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X;
            int top = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y;
            scorePositions = new Vector2[4];
            scorePositions[0] = new Vector2(left, top);
            scorePositions[1] = new Vector2(left, top + 100);
            scorePositions[2] = new Vector2(left, top + 200);
            scorePositions[3] = new Vector2(left, top + 300);
            #endregion
            #region Camera
            aspectRatio = ScreenManager.GraphicsDevice.Viewport.AspectRatio;

            mainCamera = new Camera3D();
            mainCamera.Name = "Main Camera";
            mainCamera.Target = new Vector3(0, 0, 4.5f);
            // The camera sits at (0, 15, 25) and looks at (0, 0, 4.5), down over the play area.
            // currentCamera and targetCamera are set to this same camera.
            mainCamera.Position = new Vector3(0, 1.5f * 10, 2.5f * 10);
            currentCamera = mainCamera;
            targetCamera = mainCamera;
            #endregion
        }
        #endregion
        #region only used in draw
        /// <summary>
        /// Draws each AI and places a number model above its head. The first three AI use
        /// Numbers[1], [2] and [3]. Any further AI reuse Numbers[1].
        /// </summary>
        private void DrawAI(GameTime gameTime)
        {
            int numberModel = 0;
            foreach (AvatarDude ai in aiPlayers)
            {
                ai.Draw(gameTime, false);

                #region Numbers above heads
                Model model;
                switch (numberModel)
                {
                    case 0:
                        model = ScreenManager.Numbers[1];
                        break;
                    case 1:
                        model = ScreenManager.Numbers[2];
                        break;
                    case 2:
                        model = ScreenManager.Numbers[3];
                        break;
                    default:
                        model = ScreenManager.Numbers[1];
                        break;
                }
                Matrix[] transforms = new Matrix[model.Bones.Count];
                model.CopyAbsoluteBoneTransformsTo(transforms);
                float modelSize = 0.1f;
                Vector3 modelAbovePosition = new Vector3();
                modelAbovePosition = ai.Position;
                // Raises the marker by the avatar's height times its scale.
                modelAbovePosition.Y += ai.Description.Height * ai.Scale;
                float radius = model.Meshes[0].BoundingSphere.Radius;
                modelAbovePosition.X = modelAbovePosition.X * (ai.Scale / modelSize);
                // The extra radius term lifts the marker slightly more. For example, with scale 1
                // and radius 0.5 the factor is 10.5, and after DrawModel's final 0.1 scale the Y
                // position is 1.05 times the raised height.
                modelAbovePosition.Y = modelAbovePosition.Y * ((ai.Scale / modelSize) + radius);
                modelAbovePosition.Z = modelAbovePosition.Z * (ai.Scale / modelSize);
                DrawModel(transforms, model, Vector3.Zero, modelAbovePosition, modelSize);
                #endregion

                numberModel++;
            }
        }

        /// <summary>
        /// Exact, case-sensitive match against each tag in gamerTags. An empty list accepts nobody.
        /// </summary>
        private bool IsTakingPart(string tag)
        {
            foreach (string part in gamerTags)
            {
                if (tag == part)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws a message box centred on the text, then draws the text one character at a time.
        /// Marker characters become button icons; all other characters are drawn in red.
        /// </summary>
        private void DrawText(string text, Vector2 position, ref SpriteBatch spriteBatch, ref SpriteFont font)
        {
            string[] textParts = new string[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                textParts[i] = text.Substring(i, 1);
            }

            Vector2 boardPosition = position;
            // Centres the box on the text. For example, 200-pixel text on a 300-pixel box gives an
            // offset of -50, so the box overhangs the text by 50 pixels on each side.
            boardPosition.X += (font.MeasureString(text).X - ScreenManager.MessageBox.Width) / 2;

            // The box is drawn 20% of its height above the text line.
            spriteBatch.Draw(ScreenManager.MessageBox, boardPosition - new Vector2(0, ScreenManager.MessageBox.Height * 0.2f), Color.White);

            foreach (string s in textParts)
            {
                switch (s)
                {
                    // Each marker draws its icon and advances by the icon's width. Only the A icon
                    // is shifted down by half its height.
                    case "#":
                        //A
                        spriteBatch.Draw(ScreenManager.SmallA, position + new Vector2(0, ScreenManager.SmallA.Height * 0.5f), Color.White);
                        position.X += ScreenManager.SmallA.Width;
                        break;
                    case "*":
                        spriteBatch.Draw(ScreenManager.SmallB, position, Color.White);
                        position.X += ScreenManager.SmallB.Width;
                        break;
                    case "$":
                        spriteBatch.Draw(ScreenManager.SmallX, position, Color.White);
                        position.X += ScreenManager.SmallX.Width;
                        break;
                    case "~":
                        spriteBatch.Draw(ScreenManager.SmallBack, position, Color.White);
                        position.X += ScreenManager.SmallBack.Width;
                        break;
                    case "£":
                        //Start
                        spriteBatch.Draw(ScreenManager.SmallStart, position, Color.White);
                        position.X += ScreenManager.SmallStart.Width;
                        break;
                    default:
                        // Ordinary characters advance by their measured width, so mixed icons and
                        // text stay in line.
                        spriteBatch.DrawString(font, s, position, Color.Red);
                        position.X += font.MeasureString(s).X;
                        break;
                }
            }
        }
        private Vector3 RandomVector3()
        {
            // Random.Next excludes its upper bound and returns whole numbers, so coins sit on
            // integer X and Z coordinates at the same height as the play area centre.
            return new Vector3(random.Next(ScreenManager.MINX, ScreenManager.MAXX), 0.480319440f, random.Next(ScreenManager.MINZ, ScreenManager.MAXZ));
        }

        private Vector3 RandomRotation()
        {
            // Whole-number Y angles in the range [MINROT, MAXROT).
            return new Vector3(0, random.Next(ScreenManager.MINROT, ScreenManager.MAXROT), 0);
        }

        /// <summary>
        /// Coins within 1 unit get a real sphere test. On a hit, the coin's value is added, a sound
        /// plays and the coin is removed. The index is then stepped back so the coin that moves
        /// into slot i is not skipped.
        /// </summary>
        private void CheckCollisions(ref AvatarDude player)
        {
            for (int i = 0; i < ScreenManager.Coins.Count; i++)
            {
                if (Vector3.Distance(player.Position, ScreenManager.Coins[i].Position) < 1f)
                {
                    // The collision sphere uses the model's first mesh radius scaled by COINSCALE,
                    // matching the drawn coin size.
                    BoundingSphere coin = new BoundingSphere(ScreenManager.Coins[i].Position, ScreenManager.Coin.Meshes[0].BoundingSphere.Radius * COINSCALE);

                    if (player.PlayerSphere.Intersects(coin))
                    {
                        player.Cash += COINVALUE;
                        ScreenManager.SoundBank.PlayCue("coin");
                        ScreenManager.Coins.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Places the first five shared crowd avatars at fixed points near the positive Z edge and
        /// gives each an animation type. Any avatar from index 5 onward goes to the origin and
        /// keeps its current animation type.
        /// </summary>
        private void InitCrowd()
        {
            //Crowd initial positions
            for (int i = 0; i < ScreenManager.CrowdDudes.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(7.5385327f, 0, 13.495394f);
                        break;
                    case 1:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(-7.5299983f, 0, 13.480492f);
                        break;
                    case 2:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(-6.4098516f, 0, 13.895287f);
                        break;
                    case 3:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(5.8013f, 0, 14.1414795f);
                        break;
                    case 4:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(6.856092f, 0, 14.320809f);
                        break;
                    default:
                        ScreenManager.CrowdDudes[i].Position = Vector3.Zero;
                        break;
                }
                // Every crowd avatar faces the same way as the players and stands still, because
                // its heading is zero.
                ScreenManager.CrowdDudes[i].Rotation = avatarRotation;
                ScreenManager.CrowdDudes[i]._2DHeading = Vector2.Zero;
                switch (i)
                {
                    case 0:
                        ScreenManager.CrowdDudes[i].CurrentType = AnimationType.Celebrate1;
                        break;
                    case 1:
                        ScreenManager.CrowdDudes[i].CurrentType = AnimationType.Celebrate2;
                        break;
                    case 2:
                        ScreenManager.CrowdDudes[i].CurrentType = AnimationType.Celebrate3;
                        break;
                    case 3:
                        ScreenManager.CrowdDudes[i].CurrentType = AnimationType.Wave;
                        break;
                    case 4:
                        ScreenManager.CrowdDudes[i].CurrentType = AnimationType.Wave;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The crowd is drawn with the same false flag passed to its updates in Update.
        /// </summary>
        private void DrawCrowd(GameTime gameTime)
        {
            foreach (AvatarDude dude in ScreenManager.CrowdDudes)
            {
                dude.Draw(gameTime, false);
            }
        }
        #endregion

        private enum CameraOn
        {
            Players = 0,
            Audience = 1,
            Advert = 2,
            BetweenQuestions = 3,
            Splash = 4,
        }
    }
}
