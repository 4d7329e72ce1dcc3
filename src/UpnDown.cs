/*
 * Runs one timed round in which local players and computer-controlled avatars walk a park scene
 * collecting coins, with a ranked scoreboard, a start countdown and background music changes.
 * LoadContent builds the coins, cameras, fonts and avatars; Update then steps the crowd, the local
 * players and the AI each frame and rebuilds the ranking list; HandleInput moves each local avatar
 * and the shared camera; Draw renders the scene, the avatars, the coins and then the 2D overlay.
 * Coin lists, crowd avatars, models and sounds live on ScreenManager and are shared with other
 * screens. LoadContent must run before Update or Draw, because it creates the cues, score
 * positions, score cards and camera they read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AvatarCashDash
{
    /// <summary>
    /// A game screen for one round; its lifetime is governed by the screen manager's transition,
    /// load and unload cycle.
    /// </summary>
    class UpnDown : GameScreen
    {
        #region Constants

        /// <summary>
        /// Chance that an AI heads for the nearest coin; the other tenth of the time NextCoin picks
        /// any coin at random.
        /// </summary>
        const float CLOSESTCOINPROB = 0.9f;
        const float MOVESPEED       = 0.5f;
        const float COINSCALE       = 0.025f;
        const int   COINVALUE       = 100;
        const int   BADDEBTVALUE    = 100;
        const int   OFFLOADEDDEBTVALUE = 125;
        /// <summary>
        /// Bounds for random.Next, which excludes the upper value, so AI speed is 65 to 79
        /// thousandths of a world unit per update.
        /// </summary>
        const int   AISPEEDMIN      = 65;
        const int   AISPEEDMAX      = 80;
        /// <summary>
        /// Seconds of play after the countdown; reaching zero ends the round.
        /// </summary>
        const float GAMETIMER       = 60f;
        /// <summary>
        /// Added to 0.75 in CheckCollisions to give a 1.0-unit distance pre-check before the finer
        /// sphere test on normal coins.
        /// </summary>
        const float AVATARCLOSEENOUGHDISTANCE = 0.25f;
        const int   NUMPARTICLES    = 100;
        const float MAXAVATARLOADTIME = 10f;
        /// <summary>
        /// Seconds of frozen countdown at the start, during which nobody moves and the round timer
        /// does not run.
        /// </summary>
        const float STARTOFGAMEPAUSE  = 5f;

        #endregion

        #region Fields

        Random random = new Random();

        private enum CameraOn
        {
            Players,
            Audience,
            Advert,
            BetweenQuestions,
            Splash
        };

        /// <summary>
        /// Camera used for scenery and avatars; LoadAssets points it, targetCamera and mainCamera
        /// at one freshly built main camera.
        /// </summary>
        Camera3D currentCamera = new Camera3D();
        Camera3D targetCamera = new Camera3D();
        Camera3D mainCamera = new Camera3D();

        /// <summary>
        /// cameraDirection, cameraRotation and avatarRotation are set here and are not read by the
        /// code of this screen.
        /// </summary>
        Vector3 cameraDirection = Vector3.Zero;
        Vector3 cameraRotation = Vector3.Zero;
        Vector3 avatarRotation = new Vector3(0f, 3f, 0f);

        ContentManager content;
        SpriteFont calibri70;
        SpriteFont calibri60;
        SpriteFont calibri50;
        SpriteFont calibri28;
        SpriteFont calibri24;
        SpriteFont calibri22;
        SpriteFont calibri10;

        /// <summary>
        /// Round seconds remaining; starts at GAMETIMER and counts down in Update only once the
        /// start pause is over.
        /// </summary>
        float gameTimeLeft;
        float aspectRatio;
        bool gameOver = false;

        Texture2D gradient;

        Texture2D aTex;
        Texture2D bTex;
        Texture2D xTex;
        Texture2D yTex;

        /// <summary>
        /// Guards the avatar creation in LoadContent so that players and AI are built only once per
        /// screen instance.
        /// </summary>
        bool avatarsLoaded = false;
        float elapsedAvatarLoadTime = 0;
        /// <summary>
        /// Seconds of the start countdown already spent; compared with STARTOFGAMEPAUSE by Update,
        /// HandlePlayerInput, UpdateAI and Draw.
        /// </summary>
        float startOfGamePauseElapsed = 0;

        /// <summary>
        /// Rebuilt every active Update with local players first and AI after, then sorted; Draw
        /// uses each entry's index to pick its score row.
        /// </summary>
        List<PlayerScore> playerScores = new List<PlayerScore>();

        List<string> gamerTags = new List<string>();
        /// <summary>
        /// Four screen positions, one per rank, filled in LoadAssets 100 pixels apart down the
        /// title-safe area's left edge.
        /// </summary>
        Vector2[] scorePositions;
        List<AvatarDude> aiPlayers = new List<AvatarDude>();
        List<ScoreCard> scoreCards = new List<ScoreCard>();

        /// <summary>
        /// Area the players may walk in; HandlePlayerInput calls UpdateAvatarMovement again with an
        /// extra flag once a player's sphere no longer touches it.
        /// </summary>
        BoundingSphere playAreaSphere = new BoundingSphere(new Vector3(0f, 0.48031944f, 0f), 14f);

        /// <summary>
        /// Concatenated names in ranked order; comparing this frame's key with the last one detects
        /// a change of ranking and triggers the swoosh sound.
        /// </summary>
        string newScores = "";
        string oldScores = "";

        RuleOfThirds thirds;
        int numAI;
        Vector3[] playerStartPositions;
        /// <summary>
        /// XACT cues from the shared sound bank; shortSwoosh is replaced by a fresh cue each time
        /// it is played, as an XACT cue cannot be replayed once played.
        /// </summary>
        Cue countDown;
        Cue shortSwoosh;

        SpriteBatch spriteBatch;

        #endregion

        #region Initialization

        /// <summary>
        /// Stores who takes part and how many AI to add, and fixes the four start corners; players
        /// and AI share these slots, so local players plus numAI must not exceed four or the
        /// start-position lookup in LoadContent runs off the array.
        /// </summary>
        public UpnDown(List<string> gamerTags, int numAI)
        {
            // Assign the gamertags of the players
            this.gamerTags = gamerTags;

            // Set the number of regulars
            this.numAI = numAI;

            // Set the starting positions
            playerStartPositions    = new Vector3[4];
            // Corner slots are mirrored in X and Z around the origin; slot order is the order in
            // which avatars are placed.
            playerStartPositions[0] = new Vector3(-9.033579f, 0f, -7.27806f);
            playerStartPositions[1] = new Vector3(9.033579f, 0f, -7.27806f);
            playerStartPositions[2] = new Vector3(-9.033579f, 0f, 7.27806f);
            playerStartPositions[3] = new Vector3(9.033579f, 0f, 7.27806f);

            // The timer is reset here only, so a new screen instance is needed for each round.
            gameTimeLeft = GAMETIMER;

            // Initialise transition time
            TransitionOnTime = TimeSpan.FromSeconds(1.5f);
            TransitionOffTime = TimeSpan.FromSeconds(.5f);
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // The ContentManager is created only once, so a reload reuses it; UnloadContent
            // unloads everything it loaded.
            spriteBatch = ScreenManager.SpriteBatch;
            
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            // The RuleOfThirds helper is built from the graphics device here and is not read again
            // by the code of this screen.
            thirds = new RuleOfThirds(ScreenManager.GraphicsDevice);

            countDown = ScreenManager.SoundBank.GetCue("321go");
            shortSwoosh = ScreenManager.SoundBank.GetCue("shortSwoosh");

            calibri70 = content.Load<SpriteFont>(@"Assets\fonts\calibri70");
            calibri60 = content.Load<SpriteFont>(@"Assets\fonts\calibri60");
            calibri50 = content.Load<SpriteFont>(@"Assets\fonts\calibri50");
            calibri28 = content.Load<SpriteFont>(@"Assets\fonts\calibri28");
            calibri24 = content.Load<SpriteFont>(@"Assets\fonts\calibri24");
            calibri22 = content.Load<SpriteFont>(@"Assets\fonts\calibri22");
            calibri10 = content.Load<SpriteFont>(@"Assets\fonts\calibri10");

            // LoadAssets must run first: it fills the coin lists, score positions, aspect ratio
            // and cameras that the avatar and score card setup and later frames rely on.
            LoadAssets();
            
            InitCrowd();

            DateTime startTime   = DateTime.Now;

            // If the avatars are yet to load
            if (avatarsLoaded == false)
            {
                // One-based slot counter; after the loop it equals the number of local players
                // plus one, so AI start at the next free corner.
                int currentPlayer = 1;

                // Load the players
                foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
                {
                    // Only signed-in gamers whose tag is in gamerTags get an avatar; others are
                    // skipped and keep no slot.
                    if (IsTakingPart(gamer.Gamertag))
                    {
                        // Get the avatar description
                        AvatarDescription playerDescription = new AvatarDescription(gamer.Avatar.Description);

                        // Load the player
                        AvatarDude player = new AvatarDude(gamer.Gamertag,
                                                           playerStartPositions[currentPlayer - 1],
                                                           playerDescription);
                        // Slots 0 and 1 of CustomAnimations hold walk and run players built from
                        // the shared keyframe data, so each avatar gets its own player over the
                        // same frames.
                        player.GamerPic = gamer.GetProfile().GamerPicture;

                        // Load the custom animations
                        player.CustomAnimations[0] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(ScreenManager.WalkAnimation.Name, ScreenManager.WalkAnimation.Length, ScreenManager.WalkAnimation.Keyframes);
                        player.CustomAnimations[1] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(ScreenManager.RunAnimation.Name, ScreenManager.RunAnimation.Length, ScreenManager.RunAnimation.Keyframes);

                        // Load the idle animations
                        for (int i = 0; i < player.IdleAnimations.Length; i++)
                        {
                            // Each idle slot i is filled with the preset whose enum value is i, so
                            // slot count decides which presets are used.
                            player.IdleAnimations[i] = new AvatarAnimation((AvatarAnimationPreset)i);
                        }

                        player.Rotation = new Vector3(0f, 3f, 0f);
                        player.PlayRandomIdle();

                        // Store the player on their tag
                        gamer.Tag = player;

                        currentPlayer++;
                    }
                }

                // Create the AI
                List<string> maleNames = new List<string>();
                foreach (string name in ScreenManager.MaleNames)
                {
                    maleNames.Add(name);
                }

                List<string> femaleNames = new List<string>();
                foreach (string name in ScreenManager.FemaleNames)
                {
                    femaleNames.Add(name);
                }

                for (int i = 0; i < numAI; i++)
                {

                    // The random description's body type selects which name list is drawn from; a
                    // drawn name is removed so a second AI of that type gets a different one.
                    AvatarDescription aiDescription = AvatarDescription.CreateRandom();

                    string aiTag = "";

                    if (aiDescription.BodyType == AvatarBodyType.Male)
                    {
                        int nameIndex = random.Next(maleNames.Count);
                        aiTag = maleNames[nameIndex];
                        maleNames.RemoveAt(nameIndex);

                    }

                    if (aiDescription.BodyType == AvatarBodyType.Female)
                    {
                        int nameIndex = random.Next(femaleNames.Count);
                        aiTag = femaleNames[nameIndex];
                        femaleNames.RemoveAt(nameIndex);
                    }

                    // Create the AI player
                    AvatarDude aiPlayer = new AvatarDude(aiTag,
                                                         playerStartPositions[currentPlayer + i - 1],
                                                         aiDescription, true);

                    // Loads a picture per AI by index: the first AI gets CPU1, the second CPU2,
                    // and so on.
                    aiPlayer.GamerPic = content.Load<Texture2D>(@"Assets\other\CPU" + (i + 1));
                    // For example random.Next(65, 80) returning 72 gives a speed of 0.072 units
                    // per update, applied without scaling by frame time.
                    aiPlayer.Speed = random.Next(AISPEEDMIN, AISPEEDMAX) / 1000f;
                    

                    // Load the custom animations
                    aiPlayer.CustomAnimations[0] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(ScreenManager.WalkAnimation.Name, ScreenManager.WalkAnimation.Length, ScreenManager.WalkAnimation.Keyframes);
                    aiPlayer.CustomAnimations[1] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(ScreenManager.RunAnimation.Name, ScreenManager.RunAnimation.Length, ScreenManager.RunAnimation.Keyframes);

                    // Load the idle animations
                    for (int j = 0; j < aiPlayer.IdleAnimations.Length; j++)
                    {
                        aiPlayer.IdleAnimations[j] = new AvatarAnimation((AvatarAnimationPreset)j);
                    }

                    aiPlayer.Rotation = new Vector3(0f, 3f, 0f);
                    aiPlayer.PlayRandomIdle();

                    aiPlayers.Add(aiPlayer);
                }

                avatarsLoaded = true;
            }


            // Start the background music
            if (MediaPlayer.Queue.ActiveSong == null)
            {
                MediaPlayer.Play(ScreenManager.InGameMusic);
            }
            else if (MediaPlayer.Queue.ActiveSong == ScreenManager.ThemeMusic)
            {
                MediaPlayer.Play(ScreenManager.InGameMusic);
            }

            // Prepares the sphere renderer with 10 as its second argument before any bounding
            // sphere drawing.
            BoundingSphereRenderer.InitializeGraphics(ScreenManager.GraphicsDevice, 10);

            // Create a scorecard for all players
            for (int i = 0; i < 4; i++)
            {
                ScoreCard scoreCard = new ScoreCard();
                scoreCard.Initialize(ScreenManager.GraphicsDevice, content);
                scoreCards.Add(scoreCard);
            }

            // Sleeps a second and then resets the game clock so the first Update does not see the
            // load and sleep time as one huge elapsed step.
            System.Threading.Thread.Sleep(1000);
            ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Unload graphics content for the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Mirrors LoadContent: returns to the theme tune unless some other song is playing,
            // then releases everything this screen's ContentManager loaded.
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

        #endregion

        #region Update and Draw

        /// <summary>
        /// Per-frame logic; work happens only while the screen is active and scoring has been
        /// explained, otherwise only the explanation screen and countdown pause are handled.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            
            // The ScoringActive flag makes sure the explanation screen is pushed once, not on
            // every frame before it is dismissed.
            if (!ScreenManager.ScoringExplained && !ScreenManager.ScoringActive)
            {
                ScreenManager.AddScreen(new ScoringExplainScreen(LoginScreen.GameType.UpnDown), null);
                ScreenManager.ScoringActive = true;

            }

            // Keeps the countdown sound in step with the screen: paused while another screen has
            // focus, resumed when this one is active again.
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

                // Update the crowd
                foreach (AvatarDude person in ScreenManager.CrowdDudes)
                {
                    person.UpdateAvatarMovementFace(gameTime, person._2DHeading);
                    person.Update(gameTime, currentCamera, aspectRatio, false);
                }

                // Update the players and store their cash in to list
                int currentPlayer = 0;

                // A new list each frame, so entries never accumulate; players go in here, UpdateAI
                // appends the AI, then the list is sorted.
                playerScores = new List<PlayerScore>();

                foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
                {
                    if (IsTakingPart(gamer.Gamertag))
                    {
                        // Store the local player
                        AvatarDude player = gamer.Tag as AvatarDude;

                        // Update the player
                        player.Update(gameTime, currentCamera, aspectRatio, true);
                        // During the start pause the avatar is fed a zero stick so it stays idle;
                        // collisions are checked only after the pause.
                        if (startOfGamePauseElapsed < STARTOFGAMEPAUSE)
                        {
                            player.UpdateAvatarMovement(gameTime, Vector2.Zero);
                        }
                        else
                        {
                            CheckCollisions(ref player);
                        }

                        // Each participant renders into the score card at its processing index,
                        // and the resulting frame is stored on the avatar for Draw to find by
                        // name.
                        scoreCards[currentPlayer].Update(gameTime, ScreenManager.GraphicsDevice, spriteBatch, player);
                        player.ScoreCard = scoreCards[currentPlayer].CurrentFrame;

                        // Create their score
                        PlayerScore playerScore = new PlayerScore(player.GamerTag, PlayerScore.PlayerTypes.Player, player.Cash);
                        playerScores.Add(playerScore);

                        // Restore to tag
                        gamer.Tag = player;

                        currentPlayer++;
                    }
                }

                // Update the AI
                UpdateAI(gameTime, currentPlayer);

                // Play game start music;

                if (startOfGamePauseElapsed < STARTOFGAMEPAUSE)
                {
                    // The IsPrepared check keeps the countdown cue from being started again on
                    // later frames; the early return holds off the timer, coin spin and ranking
                    // until the pause ends.
                    if (countDown.IsPrepared)
                        countDown.Play();
                        
                    startOfGamePauseElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    return;
                }

                gameTimeLeft -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                // The round ends on timeout or once every normal coin is gone, adding a WinScreen
                // built from the AI list and the gamer tags.
                if (gameTimeLeft <= 0f || ScreenManager.Coins.Count == 0)
                {
                    // Game Over
                    ScreenManager.AddScreen(new WinScreen(aiPlayers, gamerTags), null);
                }

                // Spin the coins round
                foreach (CoinStats coin in ScreenManager.Coins)
                {
                    // Coins turn 0.1 radians per update, so the spin speed follows the frame rate.
                    coin.Rotation.Y += 0.1f;
                }
                foreach (CoinStats coin in ScreenManager.RCoins)
                {
                    coin.Rotation.Y += 0.1f;
                }

                // Ranking uses whatever ordering PlayerScore defines; the index in the sorted list
                // becomes the score row in Draw.
                playerScores.Sort();

                newScores = GetScoreKey(playerScores);

                // The swoosh plays when the ranked order of names changes and no swoosh is still
                // sounding.
                if (oldScores != newScores && !shortSwoosh.IsPlaying)
                {
                    shortSwoosh = ScreenManager.SoundBank.GetCue("shortSwoosh");
                    shortSwoosh.Play();

                }

                oldScores = GetScoreKey(playerScores);
            }
        }

        /// <summary>
        /// Builds a key by concatenating names in list order; for entries P1 then P2 the key is
        /// "P1P2", and a swap gives "P2P1", which differs.
        /// </summary>
        private string GetScoreKey(List<PlayerScore> scores)
        {
            string key = "";

            foreach (PlayerScore playerScore in scores)
            {
                key += playerScore.Player;
            }

            return key;
        }

        /// <summary>
        /// Steps every AI: after the start pause each one collects coins, picks a new coin target
        /// on arrival, and walks straight at it; every AI also gets a score entry and a score card
        /// starting at index currentPlayer.
        /// </summary>
        private void UpdateAI(GameTime gameTime, int currentPlayer)
        {

            for (int i = 0; i < aiPlayers.Count; i++)
            {
                bool moving = false;

                AvatarDude currentAI = aiPlayers[i];

                // Update the AI movement
                Vector3 direction = Vector3.Zero;

                // Uses a strict greater-than, so at the exact moment the pause ends the AI still
                // stand idle for that frame.
                if (startOfGamePauseElapsed > STARTOFGAMEPAUSE)
                {
                    CheckCollisions(ref currentAI);

                    if (aiPlayers[i].CurrentAction == AIActions.Collect
                        && ScreenManager.Coins.Count > 0)
                    {
                        // A target counts as reached within 0.05 units; a zero target means none
                        // has been chosen yet, so both cases fetch a fresh coin position.
                        if (Vector3.Distance(aiPlayers[i].Position, aiPlayers[i].Target) < 0.05f
                            || aiPlayers[i].Target == Vector3.Zero)
                        {
                            aiPlayers[i].Target = ScreenManager.Coins[NextCoin(aiPlayers[i].Position)].Position;

                            moving = true;
                        }
                        else
                            moving = true;
                    }

                    if (moving)
                    {
                        // Moves a fixed Speed per update along the unit direction toward the
                        // target; the avatar heading is given as (X, -Z) for the 2D movement call.
                        direction = Vector3.Normalize(aiPlayers[i].Target - aiPlayers[i].Position);

                        aiPlayers[i].Position = aiPlayers[i].Position + (direction * aiPlayers[i].Speed);
                    }

                    aiPlayers[i].UpdateAvatarMovement(gameTime, new Vector2(direction.X, -direction.Z));
                }
                else
                {
                    aiPlayers[i].UpdateAvatarMovement(gameTime, Vector2.Zero);
                }

                aiPlayers[i].Update(gameTime, currentCamera, aspectRatio, false);

                // Create their score
                PlayerScore playerScore = new PlayerScore(aiPlayers[i].GamerTag,
                                                          PlayerScore.PlayerTypes.AI, aiPlayers[i].Cash);
                playerScores.Add(playerScore);

                scoreCards[currentPlayer].Update(gameTime, ScreenManager.GraphicsDevice, spriteBatch, aiPlayers[i]);
                aiPlayers[i].ScoreCard = scoreCards[currentPlayer].CurrentFrame;
                
                aiPlayers[i] = currentAI;

                currentPlayer++;
            }
        }

        /// <summary>
        /// Fans input out to every signed-in gamer who takes part, each read through their own
        /// controller index.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

           foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                if (IsTakingPart(gamer.Gamertag))
                {
                    HandlePlayerInput(input, gamer.PlayerIndex, gamer, gameTime);
                }
            }
        }

        /// <summary>
        /// Returns false when the pause menu opens, during the countdown or when the gamer has no
        /// avatar, and true after applying movement and camera input.
        /// </summary>
        private bool HandlePlayerInput(InputState input, PlayerIndex playerIndex, SignedInGamer gamer, GameTime gameTime)
        {
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];
            PlayerIndex pressingPlayer;
            // Counts as disconnected only when the pad was connected before and is not now, so a
            // pad that was never plugged in does not pause the game.
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[(int)playerIndex];
            

            if (input.IsPauseGame(playerIndex) || gamePadDisconnected)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(), playerIndex);
                return false;
            }

            if (startOfGamePauseElapsed < STARTOFGAMEPAUSE)
                return false;

            AvatarDude player = gamer.Tag as AvatarDude;

            if (player == null)
            {
                return false;
            }

            // gameOver is only initialised to false in this screen, so this branch runs for each
            // participating player.
            if (!gameOver)
            {
                // Update camera and avatar
                player.UpdateAvatarMovement(gameTime, input.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left);

                // After normal movement, a player whose sphere has left the play area gets a
                // second UpdateAvatarMovement call with the extra true argument.
                if (!player.PlayerSphere.Intersects(playAreaSphere))
                {
                    player.UpdateAvatarMovement(gameTime, input.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left, true); 
                }


                input.IsNewButtonPress(Buttons.A, playerIndex, out pressingPlayer);
                input.IsNewButtonPress(Buttons.B, playerIndex, out pressingPlayer);
                input.IsNewButtonPress(Buttons.X, playerIndex, out pressingPlayer);
                input.IsNewButtonPress(Buttons.Y, playerIndex, out pressingPlayer);

                float cameraChange;

                // Left trigger raises and right trigger lowers the shared camera; fully pressing
                // the left trigger adds 0.5 per update, and every player's triggers act on the
                // same camera.
                cameraChange  = input.CurrentGamePadStates[(int)playerIndex].Triggers.Left;
                cameraChange -= input.CurrentGamePadStates[(int)playerIndex].Triggers.Right;

                currentCamera.Position.Y += cameraChange * MOVESPEED;

                // Camera height is kept between 5 and 30 world units.
                currentCamera.Position.Y = MathHelper.Clamp(currentCamera.Position.Y, 5f, 30f);
            }

            return true;
        }

        private void ReadPlayerInputs(AvatarDude player, PlayerIndex playerIndex)
        {
                GamePadState padState = GamePad.GetState(playerIndex);
                KeyboardState keyBoardState = Keyboard.GetState(playerIndex);
        }

        /// <summary>
        /// Draw the game
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Restores opaque blending and the default depth state before 3D drawing, since the
            // SpriteBatch pass at the end of the previous frame changes them.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.CornflowerBlue, 0, 0);
            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;
            
            // Draw the scene
            DrawModel(ScreenManager.Floor);
            DrawModel(ScreenManager.BackGround);
            DrawModel(ScreenManager.Swings);
            DrawModel(ScreenManager.Roundabout);
            DrawModel(ScreenManager.RoundAboutShadow);

            // Each prop list draws one shared model at many positions; benches pair
            // BenchPositions[i] with BenchYRotations[i], so both lists need the same length.
            foreach (Vector3 binPosition in ScreenManager.BinPositions)
            {
                DrawModel(ScreenManager.Bin, binPosition);
            }

            foreach (Vector3 lampPosition in ScreenManager.LampPositions)
            {
                DrawModel(ScreenManager.Lamppost, lampPosition);
            }

            for (int i = 0; i < ScreenManager.BenchPositions.Count; i++)
            {
                DrawModel(ScreenManager.Bench, ScreenManager.BenchPositions[i], ScreenManager.BenchYRotations[i]);
                DrawModel(ScreenManager.BenchShadow, ScreenManager.BenchPositions[i], ScreenManager.BenchYRotations[i]);
            }

            // Draw the trees
            foreach (Vector3 treePos in ScreenManager.Tree1Positions)
            {
                DrawModel(ScreenManager.Tree1, treePos);
            }

            foreach (Vector3 treePos in ScreenManager.Tree2Positions)
            {
                DrawModel(ScreenManager.Tree2, treePos);
            }

            foreach (Vector3 treePos in ScreenManager.Tree3Positions)
            {
                DrawModel(ScreenManager.Tree3, treePos);
            }

            // Draw the tree clusters
            foreach (Vector3 clusterPos in ScreenManager.TreeClusters)
            {
                foreach (TreeCluster tree in ScreenManager.TreeCluster1Positions)
                {
                    switch (tree.Tree)
                    {
                        case 0:
                            DrawModel(ScreenManager.Tree1, tree.Position + clusterPos);
                            break;
                        case 1:
                            DrawModel(ScreenManager.Tree2, tree.Position + clusterPos);
                            break;
                        case 2:
                            DrawModel(ScreenManager.Tree3, tree.Position + clusterPos);
                            break;
                        default:
                            DrawModel(ScreenManager.Tree1, tree.Position + clusterPos);
                            break;
                    }
                }
            }

            // Draw the avatars
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                if (IsTakingPart(gamer.Gamertag))
                {
                    // Store the local player
                    AvatarDude player = gamer.Tag as AvatarDude;

                    player.Draw(gameTime, true);

                }
            }

            DrawAI(gameTime);
            DrawCrowd(gameTime);
            DrawCoins();

            // Draw the fences
            foreach (Object3D panel in ScreenManager.FencePanels)
            {
                DrawModel(panel);
            }

            // Draw the UI
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Draw the players and their scores
            for (int i = 0; i < playerScores.Count; i++)
            {
                switch (playerScores[i].PlayerType)
                {
                    case PlayerScore.PlayerTypes.Player:

                        foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
                        {
                            if (IsTakingPart(gamer.Gamertag)
                                && gamer.Gamertag == playerScores[i].Player)
                            {
                                
                                AvatarDude player = gamer.Tag as AvatarDude;

                                if (player.ScoreCard != null)
                                {
                                    spriteBatch.Draw(player.ScoreCard, scorePositions[i], Color.White);
                                    break;
                                }
                                
                            }
                        }

                        break;

                    case PlayerScore.PlayerTypes.AI:

                        foreach (AvatarDude aiPlayer in aiPlayers)
                        {
                            if (aiPlayer.GamerTag == playerScores[i].Player
                                && aiPlayer.ScoreCard != null)
                            {
                                spriteBatch.Draw(aiPlayer.ScoreCard, scorePositions[i], Color.White);
                                break;
                               
                            }
                        }
                        
                        break;
                    default:
                        break;
                }

            }

            // Draw time left
            int time = (int)gameTimeLeft;
            Vector2 timerPosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X + ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width / 2 - (calibri28.MeasureString(time.ToString()).X / 2), ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y);
            spriteBatch.DrawString(calibri28, time.ToString(), timerPosition, Color.YellowGreen);

            if (startOfGamePauseElapsed < STARTOFGAMEPAUSE)
            {
                // For example 0.3 seconds into the pause gives (int)4.7 = 4, and 4.5 seconds gives
                // 0, which is shown as GO! in the middle of the title-safe area.
                int secondsLeft = (int)(STARTOFGAMEPAUSE - startOfGamePauseElapsed);
                string countDowntext = secondsLeft.ToString();
                if (countDowntext == "0")
                {
                    countDowntext = "GO!";
                }
                spriteBatch.DrawString(calibri70, countDowntext, 
                    new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X + 
                        ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width / 2 - 
                        (calibri70.MeasureString(countDowntext).X / 2), 
                        ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y + 
                        ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Height / 2 -
                        (calibri70.MeasureString(countDowntext).Y / 2)),
                    Color.YellowGreen);
            }

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        /// <summary>
        /// Draws normal coins with the Coin model and debt coins with the RCoin model, each scaled
        /// by COINSCALE, spun by its Y rotation and moved to its position, viewed from mainCamera
        /// with a 45 degree perspective.
        /// </summary>
        private void DrawCoins()
        {
            foreach (CoinStats coin in ScreenManager.Coins)
            {
                Matrix[] boneTransforms = new Matrix[ScreenManager.Coin.Bones.Count];
                ScreenManager.Coin.CopyAbsoluteBoneTransformsTo(boneTransforms);

                foreach (ModelMesh mesh in ScreenManager.Coin.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.EnableDefaultLighting();
                        effect.World = boneTransforms[mesh.ParentBone.Index] *
                                       Matrix.CreateScale(COINSCALE) *
                                       Matrix.CreateRotationY(coin.Rotation.Y) *
                                       Matrix.CreateTranslation(coin.Position);
                        effect.View = Matrix.CreateLookAt(mainCamera.Position,
                                                          mainCamera.Target,
                                                          Vector3.Up);
                        effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio,
                        1f, 10000f);
                    }
                    mesh.Draw();
                }
            }

            foreach (CoinStats coin in ScreenManager.RCoins)
            {
                Matrix[] boneTransforms = new Matrix[ScreenManager.RCoin.Bones.Count];
                ScreenManager.RCoin.CopyAbsoluteBoneTransformsTo(boneTransforms);

                foreach (ModelMesh mesh in ScreenManager.RCoin.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.EnableDefaultLighting();
                        effect.World = boneTransforms[mesh.ParentBone.Index] *
                                       Matrix.CreateScale(COINSCALE) *
                                       Matrix.CreateRotationY(coin.Rotation.Y) *
                                       Matrix.CreateTranslation(coin.Position);
                        effect.View = Matrix.CreateLookAt(mainCamera.Position,
                                                          mainCamera.Target,
                                                          Vector3.Up);
                        effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio,
                        1f, 10000f);
                    }
                    mesh.Draw();
                }
            }
        }

        /// <summary>
        /// Its world matrix applies translation before scale, so the position itself is multiplied
        /// by scale; DrawAI pre-multiplies its position to make up for this.
        /// </summary>
        private void DrawModel(Matrix[] transforms, Model model, Vector3 rotation, Vector3 position, float scale)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = transforms[mesh.ParentBone.Index] *
                                   Matrix.CreateRotationY(rotation.Y) *
                                   Matrix.CreateRotationX(rotation.X) *
                                   Matrix.CreateRotationZ(rotation.Z) *
                                   Matrix.CreateTranslation(position) *
                                   Matrix.CreateScale(scale);
                    effect.View = Matrix.CreateLookAt(currentCamera.Position,
                                                      currentCamera.Target,
                                                      currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio,
                    1f, 10000f);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws a scene object with its own scale, Y rotation and position through bone transforms
        /// copied fresh on each call, viewed from currentCamera.
        /// </summary>
        private void DrawModel(Object3D theObject)
        {
            Matrix[] modelTransforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = modelTransforms[mesh.ParentBone.Index] *
                                   Matrix.CreateScale(theObject.Scale) *
                                   Matrix.CreateRotationY(theObject.Rotation) *
                                   Matrix.CreateTranslation(theObject.Position);
                    effect.View = Matrix.CreateLookAt(currentCamera.Position,
                                                      currentCamera.Target,
                                                      currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio,
                    1f, 10000f);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Same as the Object3D overload but places the model at newPosition, letting one model be
        /// drawn at many places.
        /// </summary>
        private void DrawModel(Object3D theObject, Vector3 newPosition)
        {
            Matrix[] modelTransforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = modelTransforms[mesh.ParentBone.Index] *
                                   Matrix.CreateScale(theObject.Scale) *
                                   Matrix.CreateRotationY(theObject.Rotation) *
                                   Matrix.CreateTranslation(newPosition);
                    effect.View = Matrix.CreateLookAt(currentCamera.Position,
                                                      currentCamera.Target,
                                                      currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio,
                    1f, 10000f);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Same as the position overload but also replaces the object's own Y rotation with
        /// yRotation, as used for benches.
        /// </summary>
        private void DrawModel(Object3D theObject, Vector3 newPosition, float yRotation)
        {
            Matrix[] modelTransforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = modelTransforms[mesh.ParentBone.Index] *
                                   Matrix.CreateScale(theObject.Scale) *
                                   Matrix.CreateRotationY(yRotation) *
                                   Matrix.CreateTranslation(newPosition);
                    effect.View = Matrix.CreateLookAt(currentCamera.Position,
                                                      currentCamera.Target,
                                                      currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio,
                    1f, 10000f);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Picks the index of a coin for an AI to head to: nearest by straight-line distance with
        /// probability CLOSESTCOINPROB, otherwise a uniformly random one; callers must ensure the
        /// coin list is not empty.
        /// </summary>
        private int NextCoin(Vector3 position)
        {
            // Starting at 10000 means any coin closer than that wins; on equal distances the
            // earlier coin is kept because the test is strict.
            float distance = 10000f;
            int coin = 0;

            if (random.NextDouble() > CLOSESTCOINPROB)
            {
                coin = random.Next(ScreenManager.Coins.Count);
            }
            else
            {
                for (int i = 0; i < ScreenManager.Coins.Count; i++)
                {
                    if (Vector3.Distance(position, ScreenManager.Coins[i].Position) < distance)
                    {
                        distance = Vector3.Distance(position, ScreenManager.Coins[i].Position);
                        coin = i;
                    }
                }
            }

            return coin;
        }

        /// <summary>
        /// Returns the index of the nearest debt coin in the same way, or 0 when no debt coin is
        /// nearer than 10000 units or the list is empty.
        /// </summary>
        private int ClosestDebtCoin(Vector3 position)
        {
            float distance = 10000f;
            int coin = 0;

            for (int i = 0; i < ScreenManager.RCoins.Count; i++)
            {
                if (Vector3.Distance(position, ScreenManager.RCoins[i].Position) < distance)
                {
                    distance = Vector3.Distance(position, ScreenManager.RCoins[i].Position);
                    coin = i;
                }
            }

            return coin;
        }

        /// <summary>
        /// Builds a fresh set of 200 normal and 100 debt coins on the shared lists, sets the score
        /// rows, aspect ratio and main camera, and loads the overlay and button textures.
        /// </summary>
        public void LoadAssets()
        {
            // Create the coins
            ScreenManager.Coins = new List<CoinStats>();

            for (int i = 0; i < 200; i++)
            {
                CoinStats coinStats = new CoinStats();
                coinStats.Position = RandomVector3();
                coinStats.Rotation = RandomRotation();

                ScreenManager.Coins.Add(coinStats);
            }

            // Create the debt coins
            ScreenManager.RCoins = new List<CoinStats>();

            for (int i = 0; i < 100; i++)
            {
                CoinStats coinStats = new CoinStats();
                coinStats.Position = RandomVector3();
                coinStats.Rotation = RandomRotation(); 
                ScreenManager.RCoins.Add(coinStats);
            }

            // Create the score positions
            int x = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X;
            int y = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y;

            scorePositions = new Vector2[4];
            scorePositions[0] = new Vector2(x, y);
            scorePositions[1] = new Vector2(x, y + 100);
            scorePositions[2] = new Vector2(x, y + 200);
            scorePositions[3] = new Vector2(x, y + 300);

            aspectRatio = ScreenManager.GraphicsDevice.Viewport.AspectRatio;

            // The main camera sits 15 units up and 25 units back, looking at a point 4.5 units
            // forward of the origin.
            mainCamera = new Camera3D();
            mainCamera.Name = "Main Camera";
            mainCamera.Target = new Vector3(0f, 0f, 4.5f);
            mainCamera.Position = new Vector3(0f, 15f, 25f);

            currentCamera = mainCamera;
            targetCamera = mainCamera;

            gradient = content.Load<Texture2D>(@"Assets\textures\10x10");

            // Load the button textures
            aTex = content.Load<Texture2D>(@"Assets\buttons\A");
            bTex = content.Load<Texture2D>(@"Assets\buttons\B");
            xTex = content.Load<Texture2D>(@"Assets\buttons\X");
            yTex = content.Load<Texture2D>(@"Assets\buttons\Y");

        }

        /// <summary>
        /// Draws each AI avatar plus a floating number model above its head: the first AI shows
        /// Numbers[1], the second Numbers[2], the third Numbers[3] and any others Numbers[1].
        /// </summary>
        private void DrawAI(GameTime gameTime)
        {
            int numberCount = 0;

            foreach (AvatarDude player in aiPlayers)
            {
                player.Draw(gameTime, false);

                // Draw the number on their head
                Model numberModel;

                switch (numberCount)
                {
                    case 0:
                        numberModel = ScreenManager.Numbers[1];
                        break;

                    case 1:
                        numberModel = ScreenManager.Numbers[2];
                        break;

                    case 2:
                        numberModel = ScreenManager.Numbers[3];
                        break;

                    default:
                        numberModel = ScreenManager.Numbers[1];
                        break;
                }

                // Draw the number
                Matrix[] boneTransforms = new Matrix[numberModel.Bones.Count];
                numberModel.CopyAbsoluteBoneTransformsTo(boneTransforms);

                float numScale = 0.1f;
                Vector3 numberPosition = new Vector3();
                numberPosition = player.Position;
                // The number starts at the avatar's position raised by its scaled height.
                numberPosition.Y += player.Description.Height * player.Scale;

                float radius = numberModel.Meshes[0].BoundingSphere.Radius;

                // DrawModel scales the translation by numScale, so the position is first
                // multiplied by player.Scale / numScale; with player.Scale 1 and numScale 0.1, X
                // becomes 10X and ends back at X after scaling, while Y also gains the model's
                // radius.
                numberPosition.X *= (player.Scale / numScale);
                numberPosition.Y *= ((player.Scale / numScale) + radius);
                numberPosition.Z *= (player.Scale / numScale);

                DrawModel(boneTransforms, numberModel, Vector3.Zero, numberPosition, numScale);

                numberCount++;
            }

        }

        /// <summary>
        /// Linear, case-sensitive match of a tag against the participant list.
        /// </summary>
        private bool IsTakingPart(string tag)
        {
            foreach (string gamer in gamerTags)
            {
                if (tag == gamer)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Draws text over a message box, replacing the characters #, *, $, ~ and £ with small
        /// button icons and drawing every other character in red one at a time.
        /// </summary>
        private void DrawText(string text, Vector2 position, ref SpriteBatch spriteBatch, ref SpriteFont font)
        {
            string[] letters = new string[text.Length];

            for (int i = 0; i < text.Length; i++)
            {
                letters[i] = text.Substring(i, 1);
            }

            Vector2 start = position;

            // Centres the box on the text: its left edge moves by half the difference between text
            // width and box width, and it is raised by a fifth of its height.
            start.X += (font.MeasureString(text).X - ScreenManager.MessageBox.Width) / 2;

            spriteBatch.Draw(ScreenManager.MessageBox, start - new Vector2(0, ScreenManager.MessageBox.Height * 0.2f), Color.White);

            foreach (string letter in letters)
            {
                switch (letter)
                {
                    // Each icon advances the pen by its own width; the # icon is also shifted down
                    // by half its height.
                    case "#":
                        spriteBatch.Draw(ScreenManager.SmallA, position + new Vector2(0, ScreenManager.SmallA.Height * 0.5f), Color.White);
                        position.X += ScreenManager.SmallA.Width;
                        continue;

                    case "*":
                        spriteBatch.Draw(ScreenManager.SmallB, position, Color.White);
                        position.X += ScreenManager.SmallB.Width;
                        continue;

                    case "$":
                        spriteBatch.Draw(ScreenManager.SmallX, position, Color.White);
                        position.X += ScreenManager.SmallX.Width;
                        continue;

                    case "~":
                        spriteBatch.Draw(ScreenManager.SmallBack, position, Color.White);
                        position.X += ScreenManager.SmallBack.Width;
                        continue;

                    case "£":
                        spriteBatch.Draw(ScreenManager.SmallStart, position, Color.White);
                        position.X += ScreenManager.SmallStart.Width;
                        continue;

                    default:
                        break;
                }

                spriteBatch.DrawString(font, letter, position, Color.Red);
                position.X += font.MeasureString(letter).X;
            }

        }

        /// <summary>
        /// Random.Next excludes its upper bound, so coins land on integer X and Z from -10 to 9 at
        /// the play area's centre height; two coins can share a grid cell.
        /// </summary>
        private Vector3 RandomVector3()
        {
            return new Vector3(random.Next(-10, 10), 0.48031944f, random.Next(-10, 10));
        }

        private Vector3 RandomRotation()
        {
            // Gives a random whole-number Y angle in radians from -10 to 9, so coins start at
            // differing spins.
            return new Vector3(0, random.Next(-10, 10), 0);
        }

        /// <summary>
        /// Awards COINVALUE for each normal coin touched and deducts COINVALUE for each debt coin
        /// touched, playing the coin sound and removing the coin from the shared list.
        /// </summary>
        private void CheckCollisions(ref AvatarDude player)
        {
            // Check for coins
            for (int i = 0; i < ScreenManager.Coins.Count; i++)
            {
                // Check for coin collecting
                if (Vector3.Distance(player.Position, ScreenManager.Coins[i].Position) < AVATARCLOSEENOUGHDISTANCE + 0.75f)
                {

                    BoundingSphere coinSphere = new BoundingSphere(ScreenManager.Coins[i].Position,
                                                                   ScreenManager.Coin.Meshes[0].BoundingSphere.Radius * COINSCALE);

                    BoundingSphere playerSphere = player.PlayerSphere;

                    if (playerSphere.Intersects(coinSphere))
                    {
                        player.Cash += COINVALUE;

                        ScreenManager.SoundBank.PlayCue("coin");

                        ScreenManager.Coins.RemoveAt(i);
                        // Stepping the index back after RemoveAt keeps the element that shifted
                        // into slot i from being skipped.
                        i--;
                    }
                }
            }

            // Check for debt coins
            for (int i = 0; i < ScreenManager.RCoins.Count; i++)
            {
                BoundingSphere coinSphere = new BoundingSphere(ScreenManager.RCoins[i].Position,
                                                               ScreenManager.RCoin.Meshes[0].BoundingSphere.Radius * COINSCALE);

                if (player.PlayerSphere.Intersects(coinSphere))
                {
                    player.Cash -= COINVALUE;

                    ScreenManager.SoundBank.PlayCue("coin");

                    ScreenManager.RCoins.RemoveAt(i);
                    i--;
                }
            }
            
        }

        /// <summary>
        /// Places and animates the shared crowd: the first five members get fixed spots behind the
        /// play area and their own celebrate or wave animation, and any others stand at the origin
        /// with their animation type unchanged.
        /// </summary>
        private void InitCrowd()
        {
            DateTime startTime   = DateTime.Now;

            for (int i = 0; i < ScreenManager.CrowdDudes.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(7.5385327f, 0f, 13.495394f);
                        break;
                    case 1:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(-7.5299983f, 0f, 13.480492f);
                        break;
                    case 2:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(-6.4098516f, 0f, 13.895287f);
                        break;
                    case 3:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(5.8013f, 0f, 14.1414795f);
                        break;
                    case 4:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(6.856092f, 0f, 14.320809f);
                        break;

                    default:
                        ScreenManager.CrowdDudes[i].Position = Vector3.Zero;
                        break;
                }

                // Every crowd member faces the same Y angle as the players and gets a zero
                // heading, so Update keeps them in place.
                ScreenManager.CrowdDudes[i].Rotation = new Vector3(0f, 3f, 0f);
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
        /// Draws every shared crowd avatar with false as the second argument, as is done for the
        /// AI.
        /// </summary>
        private void DrawCrowd(GameTime gameTime)
        {
            foreach (AvatarDude person in ScreenManager.CrowdDudes)
            {
                person.Draw(gameTime, false);
            }
        }

        #endregion
    }
}
