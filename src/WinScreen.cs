/*
 * Shows the end-of-round podium. On the first Update, the humans and AI avatars are ranked by cash
 * and each placing is written to the shared score table. After a short wait, four pedestals rise
 * to heights set by those placings while a drum roll, fanfare and applause play one after another.
 * Humans take pedestal slots in SignedInGamers order, and AI avatars continue the numbering after
 * them. Draw renders the park, the ticker tape, the avatars and, once the fanfare ends, their cash
 * as 3D digits. After the tape starts, an A press hands over to the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace AvatarCashDash
{
    /// <summary>
    /// Built with the AI avatars and the gamer tags of the humans who played. Each human's
    /// AvatarDude is read from, and written back to, SignedInGamer.Tag.
    /// </summary>
    internal class WinScreen : GameScreen
    {
        #region Constants

        /// <summary>
        /// Added to a rising pedestal's height and rotation, and to its avatar's height, on every
        /// active Update rather than per second, so the rise speed follows the frame rate.
        /// </summary>
        const float PEDESTALMOVE = 0.01f;
        /// <summary>
        /// Seconds of active Update time before the drum roll starts and the pedestals begin to
        /// rise.
        /// </summary>
        const float WAITTIME = 2f;
        /// <summary>
        /// Seconds after the ticker tape starts before the continue prompt appears. This time is
        /// counted in Draw, not Update.
        /// </summary>
        const float PRESSADELAY = 5f;
        /// <summary>
        /// Animation types whose numeric value is at most this are treated as idle, and only those
        /// are replaced by a celebrate or commiserate reaction.
        /// </summary>
        const int LASTIDLEANIMATION = 5;

        #endregion Constants

        Random random = new Random();

        List<Model> particleModels = new List<Model>();
        Particles3D particles = new Particles3D();

        #region Variables

        ContentManager content;

        SpriteFont calibri70;
        SpriteFont calibri60;
        SpriteFont calibri50;
        SpriteFont calibri28;
        SpriteFont calibri24;
        SpriteFont calibri22;
        SpriteFont calibri10;
        private float aspectRatio;

        Texture2D aTex;
        Texture2D bTex;
        Texture2D xTex;
        Texture2D yTex;
        RuleOfThirds thirds;

        SpriteBatch spriteBatch;

        Camera3D currentCamera = new Camera3D();
        Camera3D targetCamera = new Camera3D();
        Camera3D mainCamera = new Camera3D();

        Vector3 cameraDirection = Vector3.Zero;
        Vector3 cameraRotation = Vector3.Zero;

        /// <summary>
        /// Set once every avatar has been put in its pedestal slot. Checking each mix of up to four
        /// humans and any number of AI shows this happens during the first active Update.
        /// </summary>
        bool positionsSet;

        /// <summary>
        /// Guards the one-time ranking at the top of Update, which runs even while the screen is
        /// not yet active.
        /// </summary>
        bool placingDone;
        /// <summary>
        /// This round's scores with CurrentPlace filled in. GetPosition reads placings from here.
        /// </summary>
        List<PlayerScore> playerScores = new List<PlayerScore>();
        /// <summary>
        /// Target pedestal heights indexed by zero-based placing, filled by the constructor.
        /// </summary>
        float[] finalY = new float[4];

        List<string> gamerTags = new List<string>();

        /// <summary>
        /// IsRunning is switched on once the drum roll has finished. It also gates the continue
        /// prompt and the A press that leaves the screen.
        /// </summary>
        AnimatedModels tickerTape = new AnimatedModels(400);

        /// <summary>
        /// Grows only while the screen is active, so a pause menu delays the drum roll and the
        /// pedestal rise.
        /// </summary>
        float elapsedWaitTime;
        Cue drumRoll;
        Cue fanfare;
        Cue applause;
        List<AvatarDude> aiPlayers = new List<AvatarDude>();
        float elapsedPressADelay;
        private Vector3 scorePos = Vector3.Zero;

        /// <summary>
        /// Hides the base property but returns the same value.
        /// </summary>
        private new bool IsActive
        {
            get { return base.IsActive; }
        }

        #endregion Variables

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public WinScreen(List<AvatarDude> aiPlayers, List<string> gamerTags)
        {
            this.aiPlayers = aiPlayers;
            this.gamerTags = gamerTags;
            // Heights step down by 1.5 per placing: 2, 0.5, -1 and -2.5 for places one to four.
            // Pedestals start at Y -2.5133057, so first place climbs about 4.51 (about 452 steps
            // of 0.01), while fourth place takes only two steps.
            float y = 2;
            for (int i = 0; i < 4; i++)
            {
                finalY[i] = y;
                y -= 1.5f;
            }
            TransitionOnTime = TimeSpan.FromSeconds(3);
            TransitionOffTime = TimeSpan.FromSeconds(1.25);
        }

        #endregion Constructors
        #region Load / Unload

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;

            // Created only when missing, so a repeated LoadContent reuses one manager.
            // UnloadContent releases everything it loaded.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            thirds = new RuleOfThirds(ScreenManager.GraphicsDevice);
            calibri70 = content.Load<SpriteFont>(@"Assets\fonts\calibri70");
            calibri60 = content.Load<SpriteFont>(@"Assets\fonts\calibri60");
            calibri50 = content.Load<SpriteFont>(@"Assets\fonts\calibri50");
            calibri28 = content.Load<SpriteFont>(@"Assets\fonts\calibri28");
            calibri24 = content.Load<SpriteFont>(@"Assets\fonts\calibri24");
            calibri22 = content.Load<SpriteFont>(@"Assets\fonts\calibri22");
            calibri10 = content.Load<SpriteFont>(@"Assets\fonts\calibri10");
            // Must follow the content manager setup, since LoadAssets loads button textures
            // through it. It also reads the aspect ratio used by every draw.
            LoadAssets();
            tickerTape.LoadContent(content);
            // The three cues are only fetched here, so Update can start each one after the
            // previous has stopped. "winner", by contrast, is fired straight away with PlayCue.
            drumRoll = ScreenManager.SoundBank.GetCue("drumRoll");
            fanfare = ScreenManager.SoundBank.GetCue("fanfare");
            applause = ScreenManager.SoundBank.GetCue("applause");
            ScreenManager.SoundBank.PlayCue("winner");
            // Only the in-game music is paused; any other active song keeps playing. UnloadContent
            // restarts the theme music.
            if (MediaPlayer.Queue.ActiveSong != null)
            {
                if (MediaPlayer.Queue.ActiveSong == ScreenManager.InGameMusic)
                {
                    MediaPlayer.Pause();
                }
            }
            // Stops the game loop treating the time spent loading as one long frame.
            ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Each cue is stopped before Dispose. These cues came from GetCue and belong to this
            // screen.
            if (applause.IsPlaying)
            {
                applause.Stop(AudioStopOptions.Immediate);
            }
            if (drumRoll.IsPlaying) { drumRoll.Stop(AudioStopOptions.Immediate); }
            if (fanfare.IsPlaying) { fanfare.Stop(AudioStopOptions.Immediate); }
            drumRoll.Dispose();
            fanfare.Dispose();
            applause.Dispose();
            // Theme music is started when no song is active, or when the in-game music that
            // LoadContent paused is still the active song. Any other song is left alone.
            if(MediaPlayer.Queue.ActiveSong==null)
            {
                MediaPlayer.Play(ScreenManager.ThemeMusic);
            }
            else if (MediaPlayer.Queue.ActiveSong == ScreenManager.InGameMusic)
            {
                MediaPlayer.Play(ScreenManager.ThemeMusic);
            }
            content.Unload();
        }

        #endregion Load / Unload

        #region Update
        /// <summary>
        /// Updates the win screen: works out the placings once, then plays the
        /// drum roll, fanfare and applause while raising the pedestals.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Runs once. It builds the ranking and adds one entry per avatar to
            // ScreenManager.PlayerScores, so running it again would count the round twice.
            if (!placingDone)
            {
                playerScores = new List<PlayerScore>();
                foreach (SignedInGamer signedInGamer in SignedInGamer.SignedInGamers)
                {
                    if (IsTakingPart(signedInGamer.Gamertag))
                    {
                        // The gamer's Tag is expected to hold that player's AvatarDude.
                        AvatarDude dude = signedInGamer.Tag as AvatarDude;
                        playerScores.Add(new PlayerScore(dude.GamerTag, PlayerScore.PlayerTypes.Player, dude.Cash));
                    }
                }
                for (int i = 0; i < aiPlayers.Count; i++)
                {
                    playerScores.Add(new PlayerScore(aiPlayers[i].GamerTag, PlayerScore.PlayerTypes.AI, aiPlayers[i].Cash));
                }
                // Sort uses PlayerScore's own comparison, and placings follow whatever order it
                // leaves.
                playerScores.Sort();
                // Dense ranking: the place goes up only when a score differs from the one before,
                // so equal scores share a place. For example, sorted scores 500, 500, 300, 100
                // give places 1, 1, 2, 3. Starting at int.MinValue makes the first entry open
                // place 1 for any higher score.
                int currentPlace = 0;
                int currentScore = int.MinValue;
                foreach (PlayerScore score in playerScores)
                {
                    if (score.Score != currentScore)
                    {
                        currentScore = score.Score;
                        currentPlace++;
                    }
                    // A fresh copy is stored with exactly one place counter set to 1; places above
                    // four set no counter. The local entry also gets CurrentPlace, for
                    // GetPosition.
                    PlayerScore pScore = new PlayerScore(score.Player, score.PlayerType, score.Score);
                    switch (currentPlace)
                    {
                        case 1: pScore.FirstPlaces = 1; break;
                        case 2: pScore.SecondPlaces = 1; break;
                        case 3: pScore.ThirdPlaces = 1; break;
                        case 4: pScore.FourthPlaces = 1; break;
                    }
                    pScore.CurrentPlace = currentPlace;
                    score.CurrentPlace = currentPlace;
                    ScreenManager.PlayerScores.AddScore(pScore);
                }
                placingDone = true;
            }
            // While inactive, for example under the pause menu, the cues are paused and nothing
            // else advances: the timers, ticker tape and avatars all freeze until the screen is
            // active again.
            if (!IsActive)
            {
                if (drumRoll.IsPlaying) { drumRoll.Pause(); }
                if (fanfare.IsPlaying) { fanfare.Pause(); }
                if (applause.IsPlaying) { applause.Pause(); }
                return;
            }
            else
            {
                if (drumRoll.IsPaused) { drumRoll.Resume(); }
                if (fanfare.IsPaused) { fanfare.Resume(); }
                if (applause.IsPaused) { applause.Resume(); }
                // A fresh cue is Prepared, not Stopped, so IsStopped only becomes true after the
                // drum roll has played through. The tape therefore starts as the drum roll ends.
                if (drumRoll.IsStopped && !tickerTape.IsRunning)
                {
                    tickerTape.IsRunning = true;
                }
                tickerTape.Update(gameTime);
                elapsedWaitTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // An XACT cue can be played once, and IsPrepared holds only until then. These
                // checks chain drum roll, fanfare and applause, each starting once the one before
                // has stopped.
                if (elapsedWaitTime >= WAITTIME)
                {
                    if (drumRoll.IsPrepared)
                    {
                        drumRoll.Play();
                    }
                    if (drumRoll.IsStopped && fanfare.IsPrepared)
                    {
                        fanfare.Play();
                    }
                    if (drumRoll.IsStopped && fanfare.IsStopped && applause.IsPrepared)
                    {
                        applause.Play();
                    }
                }
                // Slot index: humans take slots 0 upward, and UpdateAI continues from the final
                // count.
                int player = 0;
                foreach (SignedInGamer signedInGamer in SignedInGamer.SignedInGamers)
                {
                    if (IsTakingPart(signedInGamer.Gamertag))
                    {
                        AvatarDude dude = signedInGamer.Tag as AvatarDude;
                        // First placement: the avatar is put on its slot's spot at Y 0, set to the
                        // first idle animation and given a one-off movement of (0, -0.51).
                        if (!positionsSet)
                        {
                            dude.CurrentType = AnimationType.Idle1;
                            dude.Position = GetPedestal(player);
                            dude.UpdateAvatarMovement(gameTime, new Vector2(0, -0.51f));
                            if (player >= 3) { positionsSet = true; }
                        }
                        if (elapsedWaitTime >= WAITTIME)
                        {
                            // While the slot's pedestal is below its target, the avatar rises by
                            // the same step, so it stays on top of it. Once the pedestal stops, a
                            // reaction is chosen.
                            if (MovePedestal(player,dude.GamerTag))
                            {
                                dude.Position.Y += PEDESTALMOVE;
                            }
                            else if ((int)dude.CurrentType <= LASTIDLEANIMATION)
                            {
                                // Placing 0 is first place, including ties, and celebrates; every
                                // other placing commiserates. random.Next(3) returns 0 to 2, so
                                // the default branch is never taken.
                                if (GetPosition(dude.GamerTag) > 0)
                                {
                                    switch (random.Next(3))
                                    {
                                        case 0: dude.CurrentType = AnimationType.Commiserate1; break;
                                        case 1: dude.CurrentType = AnimationType.Commiserate2; break;
                                        case 2: dude.CurrentType = AnimationType.Commiserate3; break;
                                        default: dude.CurrentType = AnimationType.Commiserate1; break;
                                    }
                                }
                                else
                                {
                                    switch (random.Next(3))
                                    {
                                        case 0: dude.CurrentType = AnimationType.Celebrate1; break;
                                        case 1: dude.CurrentType = AnimationType.Celebrate2; break;
                                        case 2: dude.CurrentType = AnimationType.Celebrate3; break;
                                        default: dude.CurrentType = AnimationType.Celebrate1; break;
                                    }
                                }
                            }
                        }
                            dude.UpdateAvatarMovement(gameTime, new Vector2(0, 0));
                        // The last argument is true for humans; UpdateAI passes false for AI
                        // avatars.
                        dude.Update(gameTime, currentCamera, aspectRatio,true);
                        // The updated avatar is written back into the gamer's Tag, which is where
                        // Draw and later frames read it.
                        signedInGamer.Tag = dude;
                        player++;
                    }
                }
                // AI avatars take the slots after the humans, starting at the human count.
                UpdateAI(gameTime, player);
                // Marks placement done even when no slot reached 3 this frame, so the
                // first-placement step is not repeated next frame.
                if(player<3)
                {
                    player = 3;
                    positionsSet = true;
                }
            }
        }

        /// <summary>
        /// The slot chooses one of four shared pedestals, and the gamer's placing chooses its
        /// target height in finalY. While the pedestal is below target, each call raises its height
        /// and rotation by PEDESTALMOVE and returns true. It returns false once the target is
        /// reached, and for any slot above 3. Example: fourth place, target -2.5, goes from -2.5133
        /// to -2.5033 to -2.4933, then returns false.
        /// </summary>
        private bool MovePedestal(int currentPlayer, string gamerTag)
        {
            switch (currentPlayer)
            {
                case 0:
                    if (ScreenManager.Pedestal1.Position.Y < finalY[GetPosition(gamerTag)])
                    {
                        ScreenManager.Pedestal1.Position.Y += PEDESTALMOVE;
                        ScreenManager.Pedestal1.Rotation += PEDESTALMOVE;
                        return true;
                    }
                    else { return false; }
                case 1:
                    if (ScreenManager.Pedestal2.Position.Y < finalY[GetPosition(gamerTag)])
                    {
                        ScreenManager.Pedestal2.Position.Y += PEDESTALMOVE;
                        ScreenManager.Pedestal2.Rotation += PEDESTALMOVE;
                        return true;
                    }
                    else { return false; }
                case 2:
                    if (ScreenManager.Pedestal3.Position.Y < finalY[GetPosition(gamerTag)])
                    {
                        ScreenManager.Pedestal3.Position.Y += PEDESTALMOVE;
                        ScreenManager.Pedestal3.Rotation += PEDESTALMOVE;
                        return true;
                    }
                    else { return false; }
                case 3:
                    if (ScreenManager.Pedestal4.Position.Y < finalY[GetPosition(gamerTag)])
                    {
                        ScreenManager.Pedestal4.Position.Y += PEDESTALMOVE;
                        ScreenManager.Pedestal4.Rotation += PEDESTALMOVE;
                        return true;
                    }
                    else { return false; }
                default: return false;
            }
        }

        /// <summary>
        /// Returns the zero-based placing. A tag missing from playerScores gets 3, which gives it
        /// the lowest target height and a commiserate reaction.
        /// </summary>
        private int GetPosition(string gamerTag)
        {
            for (int i = 0; i < playerScores.Count; i++)
            {
                if (playerScores[i].Player == gamerTag)
                {
                    return playerScores[i].CurrentPlace - 1;
                }
            }
            return 3;
        }

        /// <summary>
        /// Joins player names in list order with no separator. For example, "P1" then "P2" gives
        /// "P1P2", and an empty list gives an empty string.
        /// </summary>
        private string GetScoreKey(List<PlayerScore> scores)
        {
            string key = "";
            foreach (PlayerScore score in scores)
            {
                key += score.Player;
            }
            return key;
        }

        /// <summary>
        /// Does for AI avatars what the human loop in Update does, continuing slot numbers from
        /// currentPlayer, the number of humans already placed.
        /// </summary>
        private void UpdateAI(GameTime gameTime, int currentPlayer)
        {
            // With no AI avatars, placement depends only on the human loop, so the flag is set
            // here.
            if (aiPlayers.Count == 0) { positionsSet = true; }
            for (int i = 0; i < aiPlayers.Count; i++)
            {
                AvatarDude dude = aiPlayers[i];
                if (!positionsSet)
                {
                    aiPlayers[i].CurrentType = AnimationType.Idle1;
                    aiPlayers[i].Position = GetPedestal(currentPlayer);
                    aiPlayers[i].UpdateAvatarMovement(gameTime, new Vector2(0, -0.51f));
                    if (currentPlayer >= 3) { positionsSet = true; }
                }
                if (elapsedWaitTime >= WAITTIME)
                {
                    if (MovePedestal(currentPlayer, aiPlayers[i].GamerTag))
                    {
                        aiPlayers[i].Position.Y += PEDESTALMOVE;

                    }
                    else if ((int)aiPlayers[i].CurrentType <= LASTIDLEANIMATION)
                    {
                        if (GetPosition(aiPlayers[i].GamerTag) > 0)
                        {
                            switch (random.Next(3))
                            {
                                case 0: aiPlayers[i].CurrentType = AnimationType.Commiserate1; break;
                                case 1: aiPlayers[i].CurrentType = AnimationType.Commiserate2; break;
                                case 2: aiPlayers[i].CurrentType = AnimationType.Commiserate3; break;
                                default: aiPlayers[i].CurrentType = AnimationType.Commiserate1; break;
                            }
                        }
                        else
                        {
                            switch (random.Next(3))
                            {
                                case 0: aiPlayers[i].CurrentType = AnimationType.Celebrate1; break;
                                case 1: aiPlayers[i].CurrentType = AnimationType.Celebrate2; break;
                                case 2: aiPlayers[i].CurrentType = AnimationType.Celebrate3; break;
                                default: aiPlayers[i].CurrentType = AnimationType.Celebrate1; break;
                            }
                        }
                        // After a reaction is picked, the AI avatar's end-of-animation flag is
                        // cleared.
                        aiPlayers[i].EndOfAnimation = false;
                    }
                }
                aiPlayers[i].UpdateAvatarMovement(gameTime, new Vector2(0, 0));
                aiPlayers[i].Update(gameTime, currentCamera, aspectRatio,false);
                aiPlayers[i] = dude;
                currentPlayer++;
            }
        }

        #endregion Update
        #region Handle Input

        /// <summary>
        /// Handles input for leaving the win screen.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // Each participating gamer's pad is checked for pause or disconnection.
            // HandlePlayerInput returns early for that gamer in those cases.
            foreach (SignedInGamer signedInGamer in SignedInGamer.SignedInGamers)
            {
                if (IsTakingPart(signedInGamer.Gamertag))
                {
                    HandlePlayerInput(input, signedInGamer.PlayerIndex, signedInGamer, gameTime);
                }
            }
            PlayerIndex playerIndex;
            // Any of the four pads can leave the screen with A, but only after the ticker tape has
            // started.
            for (int i = 0; i < 4; i++)
            {
                if (input.IsNewButtonPress(Buttons.A, (PlayerIndex)i, out playerIndex))
                {
                    if (tickerTape.IsRunning)
                    {
                        LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MenuScreen());
                    }
                }
            }
        }


        /// <summary>
        /// Opens the pause menu when pause is pressed or a pad that was connected is now
        /// disconnected, and returns false then, or when the Tag holds no AvatarDude. Otherwise it
        /// returns true.
        /// </summary>
        private bool HandlePlayerInput(InputState input, PlayerIndex playerIndex, SignedInGamer gamer, GameTime gameTime)
        {
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            PlayerIndex playerIndexOut;
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];

            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[(int)playerIndex];

            if (input.IsPauseGame(playerIndex) || gamePadDisconnected)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(), playerIndex);
                return false;
            }
            AvatarDude dude = gamer.Tag as AvatarDude;

            if (dude == null) { return false; }

            Vector2 stickMove = input.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left;
            // scorePos accumulates the left stick on every call, with no time scaling.
            scorePos.X += stickMove.X;
            scorePos.Y += stickMove.Y;

            #region Debug controls

            // Look up inputs for the active player profile.
            input.IsNewButtonPress(Buttons.DPadUp, playerIndex, out playerIndexOut);
            input.IsNewButtonPress(Buttons.DPadDown, playerIndex, out playerIndexOut);
            input.IsNewButtonPress(Buttons.DPadLeft, playerIndex, out playerIndexOut);
            input.IsNewButtonPress(Buttons.DPadRight, playerIndex, out playerIndexOut);

            // Same exit as in HandleInput: A leaves for the menu only once the ticker tape is
            // running.
            if (input.IsNewButtonPress(Buttons.A, playerIndex, out playerIndexOut))
            {
                if (tickerTape.IsRunning)
                {
                    LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MenuScreen());
                }
            }
            #endregion Debug Controls
            return true;
        }

        private void ReadPlayerInputs(AvatarDude player, PlayerIndex playerIndex)
        {
            GamePad.GetState(playerIndex);
            Keyboard.GetState(playerIndex);
        }

        #endregion Input
        #region Draw

        /// <summary>
        /// Draws the win screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Render states are set every frame because SpriteBatch, used later in this method,
            // leaves its own blend and depth states behind, and the 3D models need depth testing
            // and opaque blending.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.CornflowerBlue, 0, 0);
            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;

            DrawModel(ScreenManager.Floor);
            DrawModel(ScreenManager.BackGround);
            DrawModel(ScreenManager.Pedestal1);
            DrawModel(ScreenManager.Pedestal2);
            DrawModel(ScreenManager.Pedestal3);
            DrawModel(ScreenManager.Pedestal4);
            foreach (Object3D panel in ScreenManager.FencePanels)
            {
                DrawModel(panel);
            }
            DrawModel(ScreenManager.Swings);
            DrawModel(ScreenManager.Roundabout);
            DrawModel(ScreenManager.RoundAboutShadow);
            foreach (Vector3 position in ScreenManager.BinPositions)
            {
                DrawModel(ScreenManager.Bin, position);
            }
            foreach (Vector3 position in ScreenManager.LampPositions)
            {
                DrawModel(ScreenManager.Lamppost, position);
            }
            for (int i = 0; i < ScreenManager.BenchPositions.Count; i++)
            {
                // Each bench and its shadow share the same position and Y rotation, taken from
                // parallel lists with the same index.
                DrawModel(ScreenManager.Bench, ScreenManager.BenchPositions[i], ScreenManager.BenchYRotations[i]);
                DrawModel(ScreenManager.BenchShadow, ScreenManager.BenchPositions[i], ScreenManager.BenchYRotations[i]);
            }
            foreach (Vector3 position in ScreenManager.Tree1Positions)
            {
                DrawModel(ScreenManager.Tree1, position);
            }
            foreach (Vector3 position in ScreenManager.Tree2Positions)
            {
                DrawModel(ScreenManager.Tree2, position);
            }
            foreach (Vector3 position in ScreenManager.Tree3Positions)
            {
                DrawModel(ScreenManager.Tree3, position);
            }
            // Every cluster offset is added to each entry of one shared cluster layout. tree.Tree
            // picks the model 0 to 2, and any other value falls back to the first tree.
            foreach (Vector3 cluster in ScreenManager.TreeClusters)
            {
                foreach (TreeCluster tree in ScreenManager.TreeCluster1Positions)
                {
                    switch (tree.Tree)
                    {
                        case 0: DrawModel(ScreenManager.Tree1, tree.Position + cluster); break;
                        case 1: DrawModel(ScreenManager.Tree2, tree.Position + cluster); break;
                        case 2: DrawModel(ScreenManager.Tree3, tree.Position + cluster); break;
                        default: DrawModel(ScreenManager.Tree1, tree.Position + cluster); break;
                    }
                }
            }
            // Uses the same view and projection as DrawModel: a 45 degree field of view with near
            // and far planes at 1 and 10000.
            tickerTape.Draw(gameTime, Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target, currentCamera.Up),
                                      Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio, 1f, 10000));
            foreach (SignedInGamer signedInGamer in SignedInGamer.SignedInGamers)
            {
                if (IsTakingPart(signedInGamer.Gamertag))
                {
                    AvatarDude dude = signedInGamer.Tag as AvatarDude;
                    dude.Draw(gameTime, true);
                    // The fanfare only stops after it has played, so cash values appear once the
                    // fanfare ends.
                    if (fanfare.IsStopped)
                    {
                        DrawScore(dude.Cash, GetScorePosition(dude));
                    }
                }
            }
            DrawAI(gameTime);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            if (tickerTape.IsRunning)
            {
                // Counted here in Draw, so the prompt delay keeps running even while Update is
                // frozen by inactivity.
                elapsedPressADelay += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (elapsedPressADelay > PRESSADELAY)
                {
                    // DrawText draws the A button icon in place of '#'.
                    string continuePrompt = "Press # to Continue";
                    // Centred horizontally by the Font70 width of the text, and placed so the text
                    // ends at the bottom of the title-safe area.
                    DrawText(continuePrompt, new Vector2((ScreenManager.ViewPort.Width / 2) - (ScreenManager.Font70.MeasureString(continuePrompt).X / 2),
                                   ScreenManager.ViewPort.TitleSafeArea.Y + ScreenManager.ViewPort.TitleSafeArea.Height - ScreenManager.Font70.MeasureString(continuePrompt).Y), ref spriteBatch, ref ScreenManager.Font70);
                }
            }
            spriteBatch.End();
            // While transitioning, the back buffer is darkened by the inverse of TransitionAlpha.
            if (TransitionPosition > 0)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
        }

        /// <summary>
        /// Scale is applied last, so the translation is scaled too. A position of 100 drawn at
        /// scale 0.06 lands at 6. DrawScore uses this overload, and GetScorePosition compensates
        /// for it.
        /// </summary>
        private void DrawModel(Matrix[] transforms, Model model, Vector3 rotation, Vector3 position, float scale)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect meshEffect in mesh.Effects)
                {
                    meshEffect.EnableDefaultLighting();
                    meshEffect.World = transforms[mesh.ParentBone.Index] *
                                   Matrix.CreateRotationY(rotation.Y) *
                                   Matrix.CreateRotationX(rotation.X) *
                                   Matrix.CreateRotationZ(rotation.Z) *
                                   Matrix.CreateTranslation(position) *
                                   Matrix.CreateScale(scale);
                    meshEffect.View = Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target, currentCamera.Up);
                    meshEffect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio, 1f, 10000);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Standard order: bone, scale, Y rotation, then translation. Absolute bone transforms are
        /// copied on every call, so meshes on child bones sit correctly.
        /// </summary>
        private void DrawModel(Object3D theObject)
        {
            Matrix[] transforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                foreach (BasicEffect meshEffect in mesh.Effects)
                {
                    meshEffect.EnableDefaultLighting();
                    meshEffect.World = transforms[mesh.ParentBone.Index] *
                                       Matrix.CreateScale(theObject.Scale) *
                                       Matrix.CreateRotationY(theObject.Rotation) *
                                       Matrix.CreateTranslation(theObject.Position);
                    meshEffect.View = Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target, currentCamera.Up);
                    meshEffect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio, 1f, 10000);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Same as the single-argument version, but the caller's position replaces the object's
        /// own, so one Object3D can be drawn at many spots.
        /// </summary>
        private void DrawModel(Object3D theObject, Vector3 newPosition)
        {
            Matrix[] transforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                foreach (BasicEffect meshEffect in mesh.Effects)
                {
                    meshEffect.EnableDefaultLighting();
                    meshEffect.World = transforms[mesh.ParentBone.Index] *
                                       Matrix.CreateScale(theObject.Scale) *
                                       Matrix.CreateRotationY(theObject.Rotation) *
                                       Matrix.CreateTranslation(newPosition);
                    meshEffect.View = Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target, currentCamera.Up);
                    meshEffect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio, 1f, 10000);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Also replaces the object's rotation with yRotation, as used for benches that face
        /// different ways.
        /// </summary>
        private void DrawModel(Object3D theObject, Vector3 newPosition, float yRotation)
        {
            Matrix[] transforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                foreach (BasicEffect meshEffect in mesh.Effects)
                {
                    meshEffect.EnableDefaultLighting();
                    meshEffect.World = transforms[mesh.ParentBone.Index] *
                                       Matrix.CreateScale(theObject.Scale) *
                                       Matrix.CreateRotationY(yRotation) *
                                       Matrix.CreateTranslation(newPosition);
                    meshEffect.View = Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target, currentCamera.Up);
                    meshEffect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio, 1f, 10000);
                }
                mesh.Draw();
            }
        }
        #endregion Draw
        #region Functions

        /// <summary>
        /// Sets up the camera, loads the button textures and resets the pedestals.
        /// Called from the load section.
        /// </summary>
        public void LoadAssets()
        {
            //1.333333 (4:3), 1.6 (16:10), and 1.777777 (16:9)
            aspectRatio = ScreenManager.GraphicsDevice.Viewport.AspectRatio;

            //Main Camera
            mainCamera = new Camera3D();
            mainCamera.Name = "Main Camera";
            mainCamera.Target = new Vector3(0.0f, 2.2311985f, 0.0f);
            mainCamera.Position = new Vector3(0.01669476f, 2.498015f, 13.55645f);
            // Both cameras refer to the one main camera, and every view matrix is built from
            // currentCamera.
            currentCamera = mainCamera;
            targetCamera = mainCamera;

            aTex = content.Load<Texture2D>(@"Assets\buttons\A");
            bTex = content.Load<Texture2D>(@"Assets\buttons\B");
            xTex = content.Load<Texture2D>(@"Assets\buttons\X");
            yTex = content.Load<Texture2D>(@"Assets\buttons\Y");

            // The pedestals are shared through ScreenManager, so they are reset here each time the
            // screen loads. Their X values match the avatar spots in GetPedestal to within about
            // 0.1, and all of them start at the height that MovePedestal climbs from.
            ScreenManager.Pedestal1.Position = new Vector3(-6.5f, -2.5133057f, 0);
            ScreenManager.Pedestal2.Position = new Vector3(-2f, -2.5133057f, 0);
            ScreenManager.Pedestal3.Position = new Vector3(2, -2.5133057f, 0);
            ScreenManager.Pedestal4.Position = new Vector3(6.5f, -2.5133057f, 0);
        }

        private void DrawAI(GameTime gameTime)
        {
            foreach (AvatarDude dude in aiPlayers)
            {
                dude.Draw(gameTime, false);
                if (fanfare.IsStopped)
                {
                    DrawScore(dude.Cash, GetScorePosition(dude));
                }
            }
        }


        /// <summary>
        /// DrawScore's 0.06 scale also shrinks the translation, so the point is first multiplied by
        /// dude.Scale / 0.06. The net position after drawing is the raised point times dude.Scale.
        /// The -2 per character and +5 are in pre-scale units. For cash 350, X shifts by -6, and
        /// digits spaced 5 apart sit at -6, -1 and 4 (-0.36, -0.06 and 0.24 after scaling).
        /// </summary>
        private Vector3 GetScorePosition(AvatarDude dude)
        {
            float scale = 0.06f;
            Vector3 position = dude.Position;
            position.Y += dude.Description.Height * dude.Scale;
            position.X *= (dude.Scale / scale);
            position.Y *= (dude.Scale / scale);
            position.Z *= (dude.Scale / scale);
            position.X -= 2 * dude.Cash.ToString().Length;
            position.Y += 5;
            return position;
        }

        /// <summary>
        /// An exact, case-sensitive match against the tags passed in. An empty list matches
        /// nothing.
        /// </summary>
        private bool IsTakingPart(string tag)
        {
            foreach (string gamerTag in gamerTags)
            {
                if (tag == gamerTag)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Slots 0 to 3 map left to right. Any other slot falls back to the leftmost spot.
        /// </summary>
        private Vector3 GetPedestal(int playerSlot)
        {
            switch (playerSlot)
            {
                case 0: return new Vector3(-6.598777f, 0f, 0.13429052f);
                case 1: return new Vector3(-2.098777f, 0f, 0.13429052f);
                case 2: return new Vector3(2.098777f, 0f, 0.13429052f);
                case 3: return new Vector3(6.598777f, 0f, 0.13429052f);
                default: return new Vector3(-6.598777f, 0f, 0.13429052f);
            }
        }

        /// <summary>
        /// Draws a message box centred on the measured width of the text and raised by 20% of its
        /// height, then draws the text one character at a time. The marks '#', '*', '$', '~' and
        /// '£' become button icons, advancing by the icon's width, and every other character is
        /// drawn in red, advancing by its font width.
        /// </summary>
        private void DrawText(String text, Vector2 position, ref SpriteBatch spriteBatch, ref SpriteFont font)
        {
            string[] textParts = new string[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                textParts[i] = text.Substring(i, 1);
            }
            Vector2 correction = position;
            correction.X += ((font.MeasureString(text).X) - ScreenManager.MessageBox.Width) / 2;
            spriteBatch.Draw(ScreenManager.MessageBox, correction - new Vector2(0, ScreenManager.MessageBox.Height * 0.2f), Color.White);
            foreach (string s in textParts)
            {
                switch (s)
                {
                    case "#":
                        // Only the A icon is pushed down by half its height; the other icons are
                        // drawn at the text position as is.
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
                        spriteBatch.DrawString(font, s, position, Color.Red);
                        position.X += font.MeasureString(s).X;
                        break;
                }
            }
        }

        /// <summary>
        /// Draws each character of the score as a 3D digit model taken from ScreenManager.Numbers
        /// by its value. Each character moves 5 units to the right, which is 0.3 after the 0.06
        /// scale.
        /// </summary>
        private void DrawScore(int score, Vector3 position)
        {
            int[] digits = new int[score.ToString().Length];
            for (int i = 0; i < score.ToString().Length; i++)
            {
                // There is no minus model: a minus is the digit 1 laid on its side.
                bool minus = score.ToString()[i] == '-';
                digits[i] = minus ? 1 : int.Parse(score.ToString().Substring(i, 1));
                Matrix[] transforms = new Matrix[ScreenManager.Numbers[digits[i]].Bones.Count];
                ScreenManager.Numbers[digits[i]].CopyAbsoluteBoneTransformsTo(transforms);
                DrawModel(transforms, ScreenManager.Numbers[digits[i]], minus ? new Vector3(0, 0, MathHelper.PiOver2) : Vector3.Zero, position, 0.06f);
                position.X += 5;
            }
        }

        #endregion Functions
    }
}
