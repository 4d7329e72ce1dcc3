/*
 * Runs one timed round of a coin-collecting game in a 3D park, with human avatars steered by
 * gamepad, randomly generated AI rivals, coins that respawn and a ranked on-screen scoreboard.
 * LoadContent has to run first: it creates the content manager, fills the shared
 * ScreenManager.Coins list, sets up the camera, places the crowd and builds an AvatarDude for each
 * participating gamer and each AI. Each human's avatar is stored in gamer.Tag, which Update,
 * HandleInput and Draw read back. Update waits until scoring has been explained, then runs a
 * five-second countdown with movement and pickups frozen, then counts the round timer down to zero
 * and opens the win screen. Each frame it also rebuilds and sorts the score list, and Draw uses
 * that order to stack the score cards.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using System.Threading;
using CustomAvatarAnimation;

namespace AvatarCashDash
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    class RareCoins : GameScreen
    {
        enum CameraOn { Players, Audience, Advert, BetweenQuestions, Splash }
        CameraOn currentCameraOn = CameraOn.Audience;

        /// <summary>
        /// NextCoin compares a uniform random number with this value: above it, the AI picks any
        /// coin at random, otherwise the nearest coin, so each choice is roughly a coin toss.
        /// </summary>
        private const float CLOSESTCOINPROB = .5f;
        /// <summary>
        /// How far the camera height moves per frame for each unit of difference between the left
        /// and right trigger values.
        /// </summary>
        private const float MOVESPEED = .5f;
        /// <summary>
        /// Scale for the coin model when it is drawn, and also for its mesh bounding radius in the
        /// pickup test, so what you see and what you hit stay the same size.
        /// </summary>
        private const float COINSCALE = .025f;
        private const int COINVALUE = 100;
        private const int BADDEBTVALUE = 100;
        private const int OFFLOADEDDEBTVALUE = 125;
        /// <summary>
        /// random.Next excludes its upper bound, so AI speeds are 85 to 99 thousandths of a unit
        /// per Update call.
        /// </summary>
        private const int AISPEEDMIN = 85;
        private const int AISPEEDMAX = 100;
        /// <summary>
        /// Round length in seconds, counted only after the start pause has finished.
        /// </summary>
        private const float GAMETIMER = 60f;
        private const float AVATARCLOSEENOUGHDISTANCE = 0.25f;
        private const int NUMPARTICLES = 100;
        private const float MAXAVATARLOADTIME = 10f;
        /// <summary>
        /// Seconds of countdown during which avatars cannot move or collect coins.
        /// </summary>
        private const float STARTOFGAMEPAUSE = 5f; 
        /// <summary>
        /// Number of coins LoadAssets creates at the start and the count Update keeps topping back
        /// up to, adding at most one coin per frame.
        /// </summary>
        private const int DISPLAYEDCOINS = 5;

        ContentManager content;
        SpriteFont calibri70, calibri60, calibri50, calibri28, calibri24, calibri22, calibri10;
        Random random = new Random();


        Camera3D currentCamera = new Camera3D();
        Camera3D targetCamera = new Camera3D();
        Camera3D mainCamera = new Camera3D();
        Vector3 cameraDirection = Vector3.Zero;
        Vector3 cameraRotation = Vector3.Zero;
        /// <summary>
        /// Yaw in radians given to every player and AI avatar when it is created.
        /// </summary>
        Vector3 avatarRotation = new Vector3(0f, 3f, 0f);

        int currCrowd;

        /// <summary>
        /// Rebuilt from scratch on every active Update, humans first and then AI, and then sorted,
        /// so its order is the current ranking that Draw uses for score card rows.
        /// </summary>
        List<PlayerScore> playerScores = new List<PlayerScore>();
        List<string> gamerTags = new List<string>();
        List<AvatarDude> aiPlayers = new List<AvatarDude>();

        float gameTimeLeft;

        List<ScoreCard> scoreCards = new List<ScoreCard>();
        /// <summary>
        /// Name-order keys for this frame and the last one; when they differ, the ranking has
        /// changed and Update plays the swoosh cue.
        /// </summary>
        string newScores = "", oldScores = "";

        float aspectRatio;
        bool gameOver;

        /// <summary>
        /// Boundary of the playable area, centred at coin height; HandlePlayerInput repeats the
        /// movement call with an extra flag when a player's sphere stops touching it.
        /// </summary>
        BoundingSphere playAreaSphere = new BoundingSphere(new Vector3(0, 0.48031944f, 0), 14f);

        Texture2D gradient, aTex, bTex, xTex, yTex;

        bool avatarsLoaded = false;
        float elapsedAvatarLoadTime = 0f;
        float startOfGamePauseElapsed = 0f;

        /// <summary>
        /// Screen positions for the score cards, one per rank, set in LoadAssets.
        /// </summary>
        Vector2[] scorePositions;

        RuleOfThirds thirds;

        int numAI;

        /// <summary>
        /// Four corner spawn points; human avatars take them first, in sign-in order, and AI
        /// avatars take the ones after.
        /// </summary>
        Vector3[] playerStartPositions;

        Cue countDown, shortSwoosh;

        private bool IsActive
        {
            get { return base.IsActive; }
        }

        SpriteBatch spriteBatch;
        int currentIndex;

        /// <summary>
        /// Constructor.
        /// </summary>
        public RareCoins(List<string> gamerTags, int numAI)
        {
            // Gamertags that take part in the round; IsTakingPart checks signed-in gamers against
            // this list everywhere.
            this.gamerTags = gamerTags;
            this.numAI = numAI;

            playerStartPositions = new Vector3[4];
            playerStartPositions[0] = new Vector3(-9.033579f, 0f, -7.27806f);
            playerStartPositions[1] = new Vector3(9.033579f, 0f, -7.27806f);
            playerStartPositions[2] = new Vector3(-9.033579f, 0f, 7.27806f);
            playerStartPositions[3] = new Vector3(9.033579f, 0f, 7.27806f);

            // The timer starts at full length and only begins to drop once the start pause is
            // over.
            gameTimeLeft = GAMETIMER;

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // Use the shared SpriteBatch, which can be used to draw textures.
            spriteBatch = ScreenManager.SpriteBatch;

            // The content manager is created only once, so calling LoadContent again reuses it;
            // UnloadContent releases everything it loaded.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            thirds = new RuleOfThirds(ScreenManager.GraphicsDevice);

            // The countdown cue is fetched once and played once; the swoosh cue is fetched again
            // in Update because an XACT cue cannot be replayed after it has been played.
            countDown = ScreenManager.SoundBank.GetCue("321go");
            shortSwoosh = ScreenManager.SoundBank.GetCue("shortSwoosh");
            calibri70 = content.Load<SpriteFont>("Assets\\fonts\\calibri70");
            calibri60 = content.Load<SpriteFont>("Assets\\fonts\\calibri60");
            calibri50 = content.Load<SpriteFont>("Assets\\fonts\\calibri50");
            calibri28 = content.Load<SpriteFont>("Assets\\fonts\\calibri28");
            calibri24 = content.Load<SpriteFont>("Assets\\fonts\\calibri24");
            calibri22 = content.Load<SpriteFont>("Assets\\fonts\\calibri22");
            calibri10 = content.Load<SpriteFont>("Assets\\fonts\\calibri10");

            // LoadAssets loads textures through content, so it has to come after the content
            // manager is created.
            LoadAssets();

            InitCrowd();

            #region Load the dude and her/his friends
            if (!avatarsLoaded)
            {
                // Counts from 1 and goes up once for each participating human, so afterwards it is
                // one more than the number of humans; the AI loop uses it to pick the next free
                // spawn point.
                int currentPositionIndex = 1;
                //Load each player
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    if (IsTakingPart(gamer.Gamertag))
                    {
                        // The avatar is built from the gamer's own avatar description and starts
                        // at the spawn point for this human's order among participants.
                        AvatarDude player = new AvatarDude(gamer.Gamertag, playerStartPositions[currentPositionIndex - 1], new AvatarDescription(gamer.Avatar.Description));

                        //Get their gamer pic 
                        player.GamerPic = gamer.GetProfile().GamerPicture;

                        // Animation slot 0 gets the shared walk keyframes and slot 1 the shared
                        // run keyframes; the AI avatars are set up the same way.
                        player.CustomAnimations[0] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(ScreenManager.WalkAnimation.Name, ScreenManager.WalkAnimation.Length, ScreenManager.WalkAnimation.Keyframes);
                        player.CustomAnimations[1] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(ScreenManager.RunAnimation.Name, ScreenManager.RunAnimation.Length, ScreenManager.RunAnimation.Keyframes);
                        // Fills the idle slots by casting each index to an AvatarAnimationPreset,
                        // so slot j plays preset j.
                        for (int j = 0; j < player.IdleAnimations.Length; j++)
                        {
                            player.IdleAnimations[j] = new AvatarAnimation((AvatarAnimationPreset)j);
                        }

                        player.Rotation = avatarRotation;
                        player.PlayRandomIdle();

                        // Stores the avatar on the gamer so that later Update, input and draw
                        // calls can find it again by gamer.
                        gamer.Tag = player;

                        currentPositionIndex++;
                    }
                }

                #region Male Names

                // Working copy, so that removing picked names leaves the shared ScreenManager list
                // unchanged and no two male AIs get the same name.
                List<string> maleNamesCopy = new List<string>();
                foreach (string name in ScreenManager.MaleNames)
                {
                    maleNamesCopy.Add(name);
                }

                #endregion

                #region Female Names

                List<string> femaleNamesCopy = new List<string>();
                foreach (string name in ScreenManager.FemaleNames)
                {
                    femaleNamesCopy.Add(name);
                } 

                #endregion

                #region AI Avatar Dudes

                for (int i = 0; i < numAI; i++)
                {
                    AvatarDescription desc = AvatarDescription.CreateRandom();
                    string name = "";
                    // The name depends on the random body type; a body type that is neither male
                    // nor female keeps the empty name.
                    if (desc.BodyType == AvatarBodyType.Male)
                    {
                        int index = random.Next(maleNamesCopy.Count);
                        name = maleNamesCopy[index];
                        maleNamesCopy.RemoveAt(index);
                    }
                    if (desc.BodyType == AvatarBodyType.Female)
                    {
                        int index = random.Next(femaleNamesCopy.Count);
                        name = femaleNamesCopy[index];
                        femaleNamesCopy.RemoveAt(index);
                    }
                    // Continues after the humans; with 2 humans, currentPositionIndex is 3, so AI
                    // 0 gets spawn point 2 and AI 1 gets spawn point 3.
                    AvatarDude aiPlayer = new AvatarDude(name, playerStartPositions[currentPositionIndex + i - 1], desc, true);
                    // AI portraits are loaded by their 1-based order, as CPU1, CPU2 and so on.
                    aiPlayer.GamerPic = content.Load<Texture2D>("Assets\\other\\CPU" + (i + 1));
                    // Gives each AI its own fixed per-update step between 0.085 and 0.099.
                    aiPlayer.Speed = random.Next(AISPEEDMIN, AISPEEDMAX) / 1000f;

                    aiPlayer.CustomAnimations[0] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(ScreenManager.WalkAnimation.Name, ScreenManager.WalkAnimation.Length, ScreenManager.WalkAnimation.Keyframes);
                    aiPlayer.CustomAnimations[1] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(ScreenManager.RunAnimation.Name, ScreenManager.RunAnimation.Length, ScreenManager.RunAnimation.Keyframes);
                    for (int j = 0; j < aiPlayer.IdleAnimations.Length; j++)
                    {
                        aiPlayer.IdleAnimations[j] = new AvatarAnimation((AvatarAnimationPreset)j);
                    }

                    aiPlayer.Rotation = avatarRotation;
                    aiPlayer.PlayRandomIdle();

                    aiPlayers.Add(aiPlayer);
                }
                #endregion

                // Setting this flag makes LoadContent skip avatar creation if it runs again.
                avatarsLoaded = true;
            }
            #endregion
            #region Music

            // Switches to the in-game track only when nothing is queued or the theme is playing;
            // any other active song is left as it is.
            if (MediaPlayer.Queue.ActiveSong == null)
            {
                MediaPlayer.Play(ScreenManager.InGameMusic);
            }
            else if (MediaPlayer.Queue.ActiveSong == ScreenManager.ThemeMusic)
            {
                MediaPlayer.Play(ScreenManager.InGameMusic);
            }

            #endregion

            BoundingSphereRenderer.InitializeGraphics(ScreenManager.GraphicsDevice, 10);

            // Four score cards are made, one per scoreboard slot; Update gives them out by player
            // order, humans first and AI after.
            for (int i = 0; i < 4; i++)
            {
                ScoreCard card = new ScoreCard();
                card.Initialize(ScreenManager.GraphicsDevice, content);
                scoreCards.Add(card);
            }

            // After the blocking wait, ResetElapsedTime stops the game loop from counting the load
            // time as one huge frame in the next Update.
            Thread.Sleep(1000);

            ScreenManager.Game.ResetElapsedTime();
        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Puts the theme music back under the same rule LoadContent uses for the in-game
            // track, then frees this screen's content.
            if (MediaPlayer.Queue.ActiveSong == null)
            {
                MediaPlayer.Play(ScreenManager.ThemeMusic);
            }
            else if (MediaPlayer.Queue.ActiveSong == ScreenManager.InGameMusic)
            {
                MediaPlayer.Play(ScreenManager.ThemeMusic);
            }
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update runs first so that IsActive and the transition state are current for
            // the checks that follow.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Opens the scoring explanation once; ScoringActive stops it being added again on
            // every frame while it is still on screen, and gameplay waits below until
            // ScoringExplained is set.
            if (!ScreenManager.ScoringExplained && !ScreenManager.ScoringActive)
            {
                ScreenManager.AddScreen(new ScoringExplainScreen(LoginScreen.GameType.RareCoins), null);
                ScreenManager.ScoringActive = true;
            }

            // Holds the countdown cue while another screen, such as the pause menu, has focus, and
            // resumes it when this screen is active again.
            if (!IsActive && countDown.IsPlaying)
            {
                countDown.Pause();
            }

            if (IsActive && ScreenManager.ScoringExplained)
            {
                if (countDown.IsPaused)
                {
                    countDown.Resume();
                }

                // Crowd avatars are animated in place with their own stored heading.
                foreach (AvatarDude ava in ScreenManager.CrowdDudes)
                {
                    ava.UpdateAvatarMovementFace(gameTime, ava._2DHeading);
                    ava.Update(gameTime, currentCamera, aspectRatio, false);
                }

                // Score card index, shared across humans here and then handed to UpdateAI so the
                // AI cards continue the numbering.
                int currentPlayer = 0;
                playerScores = new List<PlayerScore>();

                // Refills at most one coin per frame, so after several pickups it takes a few
                // frames to get back to five.
                if (ScreenManager.Coins.Count < DISPLAYEDCOINS)
                {
                    AddNewCoin();
                }

                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    if (IsTakingPart(gamer.Gamertag))
                    {
                        AvatarDude player = gamer.Tag as AvatarDude;

                        player.Update(gameTime, currentCamera, aspectRatio, true);

                        // During the countdown, humans get a zero movement input and no pickup
                        // test; HandlePlayerInput also ignores their sticks until then.
                        if (startOfGamePauseElapsed < STARTOFGAMEPAUSE)
                        {
                            player.UpdateAvatarMovement(gameTime, Vector2.Zero);
                        }
                        else
                        {
                            CheckCollisions(ref player);
                        }

                        scoreCards[currentPlayer].Update(gameTime, ScreenManager.GraphicsDevice, spriteBatch, player);
                        // The card's rendered frame is kept on the avatar so Draw can blit it in
                        // rank order.
                        player.ScoreCard = scoreCards[currentPlayer].CurrentFrame;
                        playerScores.Add(new PlayerScore(player.GamerTag, PlayerScore.PlayerTypes.Player, player.Cash));

                        // The avatar is written back to the tag because CheckCollisions takes it
                        // by ref.
                        gamer.Tag = player;

                        currentPlayer++;
                    }
                }

                // AI avatars update, score and take score cards after the humans, each frame, even
                // during the countdown.
                UpdateAI(gameTime, currentPlayer);

                // IsPrepared is true only before the cue starts, so the countdown plays once; the
                // early return skips the timer, coin spin, sorting and the rank-change sound until
                // the pause is over.
                if (startOfGamePauseElapsed < STARTOFGAMEPAUSE)
                {
                    if (countDown.IsPrepared)
                    {
                        countDown.Play();
                    }
                    startOfGamePauseElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    return;
                }

                // The timer uses real elapsed seconds; once it reaches zero, the win screen is
                // added with the AI avatars and the participating tags.
                gameTimeLeft -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (gameTimeLeft <= 0f)
                {
                    ScreenManager.AddScreen(new WinScreen(aiPlayers, gamerTags), null);
                }

                foreach (CoinStats coin in ScreenManager.Coins)
                {
                    // Coins turn 0.1 radians per Update call, so their spin speed depends on the
                    // frame rate.
                    coin.Rotation.Y += .1f;
                }

                // Sorting uses PlayerScore's own comparison, and the result is both the rank order
                // for drawing and the input for the change key.
                playerScores.Sort();

                newScores = GetScoreKey(playerScores);

                if (oldScores != newScores)
                {
                    // A new swoosh starts only if the previous one has finished, so quick rank
                    // swaps do not stack sounds.
                    if (!shortSwoosh.IsPlaying)
                    {
                        shortSwoosh = ScreenManager.SoundBank.GetCue("shortSwoosh");
                        shortSwoosh.Play();
                    }
                }

                oldScores = GetScoreKey(playerScores);
            }
        }

        /// <summary>
        /// Joins player names in list order, so a changed order gives a changed key; for example
        /// Ann then Bo gives "AnnBo", while Bo then Ann gives "BoAnn".
        /// </summary>
        string GetScoreKey(List<PlayerScore> scores)
        {
            string key = "";

            foreach (PlayerScore ps in scores)
            {
                key += ps.Player;
            }

            return key;
        }

        /// <summary>
        /// Moves each AI after the countdown, checks its pickups, adds its score and updates its
        /// score card, starting from the card index the humans left off at.
        /// </summary>
        private void UpdateAI(GameTime gameTime, int currentPlayer)
        {
            for (int i = 0; i < aiPlayers.Count; i++)
            {
                bool isMoving = false;
                AvatarDude player = aiPlayers[i];
                Vector3 direction = Vector3.Zero;

                // Uses a strict greater-than, while Update uses less-than for the pause, so AIs
                // begin moving on the frame after the pause ends.
                if (startOfGamePauseElapsed > STARTOFGAMEPAUSE)
                {
                    CheckCollisions(ref player);

                    // Only AIs whose action is Collect choose targets and move; others stand still
                    // but still animate and score.
                    if (aiPlayers[i].CurrentAction == AIActions.Collect)
                    {
                        if (ScreenManager.Coins.Count > 0)
                        {
                            // A new coin is chosen when the AI is within 0.05 of its target or has
                            // no target yet, the zero vector meaning no target; otherwise it keeps
                            // heading for the old spot even if that coin has been taken.
                            if (Vector3.Distance(aiPlayers[i].Position, aiPlayers[i].Target) < 0.05f || aiPlayers[i].Target == Vector3.Zero)
                            {
                                aiPlayers[i].Target = ScreenManager.Coins[NextCoin(aiPlayers[i].Position)].Position;
                                isMoving = true;
                            }
                            else
                            {
                                isMoving = true;
                            }
                        }
                    }

                    if (isMoving)
                    {
                        // A unit direction times the fixed speed gives a constant step per frame,
                        // not per second.
                        direction = Vector3.Normalize(aiPlayers[i].Target - aiPlayers[i].Position);
                        aiPlayers[i].Position += direction * aiPlayers[i].Speed;
                    }

                    // The 3D direction becomes the 2D heading with Z negated, the same form as a
                    // thumbstick gives, where pushing up means moving toward negative Z.
                    aiPlayers[i].UpdateAvatarMovement(gameTime, new Vector2(direction.X, -direction.Z));
                }
                else
                {
                    aiPlayers[i].UpdateAvatarMovement(gameTime, Vector2.Zero);
                }

                aiPlayers[i].Update(gameTime, currentCamera, aspectRatio, false);
                playerScores.Add(new PlayerScore(aiPlayers[i].GamerTag, PlayerScore.PlayerTypes.AI, aiPlayers[i].Cash));
                scoreCards[currentPlayer].Update(gameTime, ScreenManager.GraphicsDevice, spriteBatch, aiPlayers[i]);
                aiPlayers[i].ScoreCard = scoreCards[currentPlayer].CurrentFrame;

                // Writes the local copy back because CheckCollisions took it by ref.
                aiPlayers[i] = player;
                currentPlayer++;
            }
        }

        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // Look up inputs for the active player profile.
            if (input == null)
                throw new ArgumentNullException("input");

            // Each participating signed-in gamer is handled with their own controller index.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (IsTakingPart(gamer.Gamertag))
                {
                    HandlePlayerInput(input, gamer.PlayerIndex, gamer, gameTime);
                }
            }
        }

        /// <summary>
        /// Returns false when a pause screen was opened, during the countdown, or when the gamer
        /// has no avatar; otherwise it applies stick movement and the camera trigger control and
        /// returns true.
        /// </summary>
        private bool HandlePlayerInput(InputState input, PlayerIndex playerIndex, SignedInGamer gamer, GameTime gameTime)
        {
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            PlayerIndex player;
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];

            // The game pauses either if the user presses the pause button, or if
            // they unplug the active gamepad. This requires us to keep track of
            // whether a gamepad was ever plugged in, because we don't want to pause
            // on PC if they are playing with a keyboard and have no gamepad at all!
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                        input.GamePadWasConnected[(int)playerIndex];

            // Pausing adds the pause menu and stops handling this player's input for the frame.
            if (input.IsPauseGame(playerIndex) || gamePadDisconnected)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(), playerIndex);
                return false;
            }

            if (startOfGamePauseElapsed < STARTOFGAMEPAUSE)
            {
                return false;
            }

            // The avatar comes from the gamer's tag, which LoadContent set; a gamer with no avatar
            // is skipped.
            AvatarDude _player = gamer.Tag as AvatarDude;

            if (_player == null)
            {
                return false;
            }

            if (!gameOver)
            {
                // Moves the avatar with the left stick; if that leaves it outside the play-area
                // sphere, the movement is applied again with the extra flag set.
                _player.UpdateAvatarMovement(gameTime, input.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left);

                if (!_player.PlayerSphere.Intersects(playAreaSphere))
                {
                    _player.UpdateAvatarMovement(gameTime, input.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left, true);
                }

                if (input.IsNewButtonPress(Buttons.A, playerIndex, out player))
                {

                }
                if (input.IsNewButtonPress(Buttons.B, playerIndex, out player))
                {

                }
                if (input.IsNewButtonPress(Buttons.X, playerIndex, out player))
                {

                }
                if (input.IsNewButtonPress(Buttons.Y, playerIndex, out player))
                {

                }
                // The trigger difference moves the camera up or down; left fully pressed with
                // right released adds 0.5 per frame, and the height is kept between 5 and 30.
                if (input.CurrentGamePadStates[(int)playerIndex].Triggers.Left != input.CurrentGamePadStates[(int)playerIndex].Triggers.Right)
                {
                    float camDirection = input.CurrentGamePadStates[(int)playerIndex].Triggers.Left - input.CurrentGamePadStates[(int)playerIndex].Triggers.Right;
                    currentCamera.Position.Y += camDirection * MOVESPEED;
                    currentCamera.Position.Y = MathHelper.Clamp(currentCamera.Position.Y, 5, 30);
                }
            }

            return true;
        }

        private void ReadPlayerInputs(AvatarDude player, PlayerIndex playerIndex)
        {
            GamePadState gPad = GamePad.GetState(playerIndex);
            KeyboardState kButtons = Keyboard.GetState(playerIndex);
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // This game has a blue background. Why? Because!
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.CornflowerBlue, 0, 0);
            // Depth and opaque blending are reset because the SpriteBatch pass at the end of the
            // previous frame changes those device states.
            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;

            // Static scenery is drawn through DrawModel overloads that use the current camera.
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
            // Bench positions and yaw values are parallel lists matched by index, and each bench
            // is drawn with its shadow.
            for (int i = 0; i < ScreenManager.BenchPositions.Count; i++)
            {
                DrawModel(ScreenManager.Bench, ScreenManager.BenchPositions[i], ScreenManager.BenchYRotations[i]);
                DrawModel(ScreenManager.BenchShadow, ScreenManager.BenchPositions[i], ScreenManager.BenchYRotations[i]);
            }
            foreach (Vector3 t1 in ScreenManager.Tree1Positions)
            {
                DrawModel(ScreenManager.Tree1, t1);
            }
            foreach (Vector3 t2 in ScreenManager.Tree2Positions)
            {
                DrawModel(ScreenManager.Tree2, t2);
            }
            foreach (Vector3 t3 in ScreenManager.Tree3Positions)
            {
                DrawModel(ScreenManager.Tree3, t3);
            }
            // Each cluster origin draws the whole TreeCluster1Positions layout shifted by that
            // origin; tree kinds 0 to 2 choose a model, and any other value falls back to Tree1.
            foreach (Vector3 cluster in ScreenManager.TreeClusters)
            {
                foreach (TreeCluster t in ScreenManager.TreeCluster1Positions)
                {
                    switch (t.Tree)
                    {
                        case 0:
                            DrawModel(ScreenManager.Tree1, t.Position + cluster);
                            break;
                        case 1:
                            DrawModel(ScreenManager.Tree2, t.Position + cluster);
                            break;
                        case 2:
                            DrawModel(ScreenManager.Tree3, t.Position + cluster);
                            break;
                        default:
                            DrawModel(ScreenManager.Tree1, t.Position + cluster);
                            break;
                    }
                }
            }
            // Human avatars are drawn with the extra flag set to true, while AI and crowd avatars
            // get false.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (IsTakingPart(gamer.Gamertag))
                {
                    AvatarDude player = gamer.Tag as AvatarDude;

                    player.Draw(gameTime, true);
                }
            }
            DrawAI(gameTime);
            DrawCrowd(gameTime);
            DrawCoins();
            foreach (Object3D panel in ScreenManager.FencePanels)
            {
                DrawModel(panel);
            }

            

            // Non-premultiplied blending is used for the overlay of score cards, the timer and the
            // countdown text.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Row i of scorePositions goes to the player ranked i in the sorted list, so the top
            // scorer is drawn at the top.
            for (int i = 0; i < playerScores.Count; i++)
            {
                switch (playerScores[i].PlayerType)
                {
                    case PlayerScore.PlayerTypes.Player:
                        //Find the SGamer with the correct Tag
                        foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                        {
                            // Finds the signed-in participant with the ranked name; the break
                            // leaves the gamer search once its card has been drawn.
                            if (IsTakingPart(gamer.Gamertag) && gamer.Gamertag == playerScores[i].Player)
                            {
                                AvatarDude current = gamer.Tag as AvatarDude;

                                //Draw the score
                                if (current.ScoreCard != null)
                                {
                                    spriteBatch.Draw(current.ScoreCard, scorePositions[i], Color.White);
                                    break;
                                }
                            }
                        }
                        break;
                    case PlayerScore.PlayerTypes.AI:
                        //Find the AI player with the correct Tag
                        foreach (AvatarDude current in aiPlayers)
                        {
                            if (current.GamerTag == playerScores[i].Player)
                            {
                                //Draw the score
                                if (current.ScoreCard != null)
                                {
                                    spriteBatch.Draw(current.ScoreCard, scorePositions[i], Color.White);
                                    break;
                                }
                            }
                        }
                        break;
                }
            }

            // The cast cuts off the fraction, so 59.7 seconds left shows as 59.
            int time = (int)gameTimeLeft;
            // Centres the timer text across the title-safe area, at its top edge.
            Vector2 pos = new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X + ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width / 2 - calibri28.MeasureString(time.ToString()).X / 2, ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y);

            spriteBatch.DrawString(calibri28, time.ToString(), pos, Color.YellowGreen);

            if (startOfGamePauseElapsed < STARTOFGAMEPAUSE)
            {
                // Shows the whole seconds left in the pause; at 0.2 seconds elapsed it shows 4,
                // and at 4.3 seconds the value 0 becomes "GO!".
                int number = (int)(STARTOFGAMEPAUSE - startOfGamePauseElapsed);
                string text = number.ToString();
                if (text == "0")
                {
                    text = "GO!";
                }

                spriteBatch.DrawString(calibri70, text, new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X + ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width / 2 - calibri70.MeasureString(text).X / 2, ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y + ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Height / 2 - calibri70.MeasureString(text).Y / 2), Color.YellowGreen);
            }

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        private void DrawCrowd(GameTime gameTime)
        {
            foreach (AvatarDude av in ScreenManager.CrowdDudes)
            {
                av.Draw(gameTime, false);
            }
        }

        /// <summary>
        /// Draws each coin with the shared coin model at its own spin and position, using the main
        /// camera for the view.
        /// </summary>
        private void DrawCoins()
        {
            Matrix[] transforms;
            foreach (CoinStats coin in ScreenManager.Coins)
            {
                // Copy any parent transforms.  
                transforms = new Matrix[ScreenManager.Coin.Bones.Count];
                ScreenManager.Coin.CopyAbsoluteBoneTransformsTo(transforms);

                // Draw the model. A model can have multiple meshes, so loop.  
                foreach (ModelMesh mesh in ScreenManager.Coin.Meshes)
                {
                    // This is where the mesh orientation is set, as well
                    // as the camera and projection.  
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.EnableDefaultLighting();
                        // Bone transform, then the coin scale, then spin about Y, then move to the
                        // coin's spot, so each coin turns in place.
                        effect.World = transforms[mesh.ParentBone.Index] *
                            Matrix.CreateScale(COINSCALE) *
                            Matrix.CreateRotationY(coin.Rotation.Y) *
                            Matrix.CreateTranslation(coin.Position);
                        effect.View = Matrix.CreateLookAt(mainCamera.Position,
                               mainCamera.Target, Vector3.Up);
                        effect.Projection = Matrix.CreatePerspectiveFieldOfView(
                            MathHelper.ToRadians(45.0f), aspectRatio,
                            1.0f, 10000.0f);
                    }
                    // Draw the mesh, using the effects set above.  
                    mesh.Draw();
                }
            }
        }

        /// <summary>
        /// Applies rotation, then translation, then scale, so the position is scaled too; DrawAI
        /// makes up for this by scaling its position up first.
        /// </summary>
        private void DrawModel(Matrix[] transforms, Model model, Vector3 rotation, Vector3 position, float scale)
        {
            // Draw the model. A model can have multiple meshes, so loop.  
            foreach (ModelMesh mesh in model.Meshes)
            {
                // This is where the mesh orientation is set, as well
                // as the camera and projection.  
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = transforms[mesh.ParentBone.Index]
                        * Matrix.CreateRotationY(rotation.Y)
                        * Matrix.CreateRotationX(rotation.X)
                        * Matrix.CreateRotationZ(rotation.Z)
                        * Matrix.CreateTranslation(position)
                        * Matrix.CreateScale(scale);

                    effect.View = Matrix.CreateLookAt(currentCamera.Position,
                        currentCamera.Target, currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(
                        MathHelper.ToRadians(45.0f), aspectRatio,
                        1.0f, 10000.0f);
                }
                // Draw the mesh, using the effects set above.  
                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws a scene object at its own stored scale, yaw and position.
        /// </summary>
        private void DrawModel(Object3D theObject)
        {
            Matrix[] transforms;

            // Copy any parent transforms.  
            transforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(transforms);

            // Draw the model. A model can have multiple meshes, so loop.  
            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                // This is where the mesh orientation is set, as well
                // as the camera and projection.  
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = transforms[mesh.ParentBone.Index]
                        * Matrix.CreateScale(theObject.Scale)
                        * Matrix.CreateRotationY(theObject.Rotation)
                        * Matrix.CreateTranslation(theObject.Position);
                    effect.View = Matrix.CreateLookAt(currentCamera.Position,
                        currentCamera.Target, currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(
                        MathHelper.ToRadians(45.0f), aspectRatio,
                        1.0f, 10000.0f);
                }
                // Draw the mesh, using the effects set above.  
                mesh.Draw();
            }
        }

        /// <summary>
        /// Same as the object's own transform, but at the given position, so one model can be drawn
        /// at many spots.
        /// </summary>
        private void DrawModel(Object3D theObject, Vector3 newPosition)
        {
            Matrix[] transforms;

            // Copy any parent transforms.  
            transforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(transforms);

            // Draw the model. A model can have multiple meshes, so loop.  
            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                // This is where the mesh orientation is set, as well
                // as the camera and projection.  
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = transforms[mesh.ParentBone.Index]
                        * Matrix.CreateScale(theObject.Scale)
                        * Matrix.CreateRotationY(theObject.Rotation)
                        * Matrix.CreateTranslation(newPosition);
                    effect.View = Matrix.CreateLookAt(currentCamera.Position,
                        currentCamera.Target, currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(
                        MathHelper.ToRadians(45.0f), aspectRatio,
                        1.0f, 10000.0f);
                }
                // Draw the mesh, using the effects set above.  
                mesh.Draw();
            }
        }

        /// <summary>
        /// Like the positioned overload, but the given yaw replaces the object's own rotation.
        /// </summary>
        private void DrawModel(Object3D theObject, Vector3 newPosition, float yRotation)
        {
            Matrix[] transforms;

            // Copy any parent transforms.  
            transforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(transforms);

            // Draw the model. A model can have multiple meshes, so loop.  
            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                // This is where the mesh orientation is set, as well
                // as the camera and projection.  
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = transforms[mesh.ParentBone.Index]
                        * Matrix.CreateScale(theObject.Scale)
                        * Matrix.CreateRotationY(yRotation)
                        * Matrix.CreateTranslation(newPosition);
                    effect.View = Matrix.CreateLookAt(currentCamera.Position,
                        currentCamera.Target, currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(
                        MathHelper.ToRadians(45.0f), aspectRatio,
                        1.0f, 10000.0f);
                }
                // Draw the mesh, using the effects set above.  
                mesh.Draw();
            }
        }

        /// <summary>
        /// Picks a target coin index; callers check that at least one coin exists first.
        /// </summary>
        private int NextCoin(Vector3 position)
        {
            // The nearest search starts from 10000 and keeps the first coin it finds closer than
            // that, defaulting to index 0.
            float lowestDistance = 10000f;
            int coinIndex = 0;
            if (random.NextDouble() > CLOSESTCOINPROB)
            {
                coinIndex = random.Next(ScreenManager.Coins.Count);
            }
            else
            {
                // For coins at distances 3, 1 and 1, index 1 is chosen, because ties do not
                // replace an earlier nearer coin.
                for (int i = 0; i < ScreenManager.Coins.Count; i++)
                {
                    if (Vector3.Distance(position, ScreenManager.Coins[i].Position) < lowestDistance)
                    {
                        lowestDistance = Vector3.Distance(position, ScreenManager.Coins[i].Position);
                        coinIndex = i;
                    }
                }
            }

            return coinIndex;
        }

        /// <summary>
        /// Resets the shared coin list to five fresh coins, lays out the score rows, records the
        /// aspect ratio, sets up the fixed main camera and loads the overlay textures.
        /// </summary>
        public void LoadAssets()
        {
            ScreenManager.Coins = new List<CoinStats>();

            for (int i = 0; i < DISPLAYEDCOINS; i++)
            {
                AddNewCoin();
            }

            int x = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X;
            int y = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y;
            // Four rows 100 pixels apart, going down from the title-safe top-left corner.
            scorePositions = new Vector2[4];
            scorePositions[0] = new Vector2(x, y);
            scorePositions[1] = new Vector2(x, y + 100);
            scorePositions[2] = new Vector2(x, y + 200);
            scorePositions[3] = new Vector2(x, y + 300);

            aspectRatio = ScreenManager.GraphicsDevice.Viewport.AspectRatio;

            mainCamera = new Camera3D();
            mainCamera.Name = "Main Camera";
            mainCamera.Target = new Vector3(0, 0, 4.5f);
            // The camera sits 15 up and 25 back, looking toward a point 4.5 units in front of the
            // origin.
            mainCamera.Position = new Vector3(0f, 15, 25);

            // The current and target cameras are both set to the main camera, so the trigger
            // control changes the camera all views use.
            currentCamera = mainCamera;
            targetCamera = mainCamera;

            gradient = content.Load<Texture2D>("Assets\\textures\\10x10");
            aTex = content.Load<Texture2D>("Assets\\buttons\\A");
            bTex = content.Load<Texture2D>("Assets\\buttons\\B");
            xTex = content.Load<Texture2D>("Assets\\buttons\\X");
            yTex = content.Load<Texture2D>("Assets\\buttons\\Y");
        }

        private void AddNewCoin()
        {
            CoinStats newCoin = new CoinStats();

            // Coins spawn on integer grid points inside the play area, at coin height.
            newCoin.Position = RandomVector3();
            newCoin.Rotation = RandomRotation();

            ScreenManager.Coins.Add(newCoin);
        }

        /// <summary>
        /// Draws each AI avatar with a number model above it; the first three AIs get Numbers[1] to
        /// Numbers[3], and any later AI reuses Numbers[1].
        /// </summary>
        private void DrawAI(GameTime gameTime)
        {
            int currentTextModel = 0;


            foreach (AvatarDude player in aiPlayers)
            {
                player.Draw(gameTime, false);

                Model textModel;
                switch (currentTextModel)
                {
                    case 0:
                        textModel = ScreenManager.Numbers[1];
                        break;
                    case 1:
                        textModel = ScreenManager.Numbers[2];
                        break;
                    case 2:
                        textModel = ScreenManager.Numbers[3];
                        break;
                    default:
                        textModel = ScreenManager.Numbers[1];
                        break;
                }

                Matrix[] transforms = new Matrix[textModel.Bones.Count];
                textModel.CopyAbsoluteBoneTransformsTo(transforms);
                float scale = .1f;
                // The label starts at the avatar's feet and is lifted by the avatar's scaled
                // height.
                float yOffset = player.Description.Height * player.Scale;
                Vector3 position = Vector3.Zero;
                position = player.Position;
                position.Y += yOffset;
                float radius = textModel.Meshes[0].BoundingSphere.Radius;
                // DrawModel scales after translating by 0.1, so each part is scaled up first; for
                // a player scale of 1, X ends at the avatar's X and Y ends at (Y + height) × (1 +
                // 0.1 × radius), a little above the head.
                position.X *= (player.Scale / scale);
                position.Y *= (player.Scale / scale + radius);
                position.Z *= (player.Scale / scale);

                DrawModel(transforms, textModel, Vector3.Zero, position, scale);

                currentTextModel++;
            }
        }

        #region Text

        /// <summary>
        /// Exact, case-sensitive match against the participant list; an empty list means no one
        /// takes part.
        /// </summary>
        private bool IsTakingPart(string tag)
        {
            foreach (string s in gamerTags)
            {
                if (tag == s)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws a boxed line of text in which some characters stand for button icons: '#' is A,
        /// '*' is B, '$' is X, '~' is Back and '£' is Start, while every other character is drawn
        /// in red with the font.
        /// </summary>
        private void DrawText(string text, Vector2 position, ref SpriteBatch spriteBatch, ref SpriteFont font)
        {
            string[] letters = new string[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                letters[i] = text.Substring(i, 1);
            }

            Vector2 sPosition = position;
            // Centres the message box under the text, measuring the whole string with the font,
            // icon characters included, and raises the box by 20% of its own height.
            sPosition.X += (font.MeasureString(text).X - ScreenManager.MessageBox.Width) / 2f;
            spriteBatch.Draw(ScreenManager.MessageBox, sPosition - new Vector2(0, ScreenManager.MessageBox.Height * .2f), Color.White);

            foreach (string letter in letters)
            {
                switch (letter)
                {
                    case "#":
                        // The A icon is drawn half its height lower than the other glyphs, and the
                        // pen then moves right by the icon's width.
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
                        spriteBatch.Draw(ScreenManager.SmallStart, position, Color.White);
                        position.X += ScreenManager.SmallStart.Width;
                        break;
                    default:
                        spriteBatch.DrawString(font, letter, position, Color.Red);
                        position.X += font.MeasureString(letter).X;
                        break;
                }
            }
        }

        #endregion

        private Vector3 RandomVector3()
        {
            // random.Next(-10, 10) returns whole numbers from -10 to 9, so coins land on a 20 × 20
            // grid of points.
            return new Vector3(random.Next(-10, 10), 0.48031944f, random.Next(-10, 10));
        }

        private Vector3 RandomRotation()
        {
            // The starting spin is a whole number of radians from -10 to 9 about Y.
            return new Vector3(0, random.Next(-10, 10), 0);
        }

        /// <summary>
        /// Gives the player COINVALUE for each coin their sphere touches and removes those coins
        /// from the shared list, so any coin can be taken by only one avatar.
        /// </summary>
        private void CheckCollisions(ref AvatarDude player)
        {
            for (int i = 0; i < ScreenManager.Coins.Count; i++)
            {
                // The cheap distance check (under 1 unit) filters coins before the exact sphere
                // test with the scaled coin radius.
                if (Vector3.Distance(player.Position, ScreenManager.Coins[i].Position) < 1)
                {
                    BoundingSphere coinSphere = new BoundingSphere(ScreenManager.Coins[i].Position, ScreenManager.Coin.Meshes[0].BoundingSphere.Radius * COINSCALE);
                    if (player.PlayerSphere.Intersects(coinSphere))
                    {
                        player.Cash += COINVALUE;

                        ScreenManager.SoundBank.PlayCue("coin");

                        ScreenManager.Coins.RemoveAt(i);
                        // RemoveAt moves the later coins down by one, so the index steps back to
                        // test the coin that now sits at i.
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Places the first five crowd avatars along the far edge at z around 13.5 to 14.3 and puts
        /// any extra ones at the origin; all of them face yaw 3 with no heading.
        /// </summary>
        private void InitCrowd()
        {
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

                ScreenManager.CrowdDudes[i].Rotation = new Vector3(0f, 3f, 0f);
                ScreenManager.CrowdDudes[i]._2DHeading = Vector2.Zero;

                // The first three crowd avatars get the three celebrate animations and the next
                // two wave; any others keep their current animation type.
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
    }
}
