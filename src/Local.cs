/*
 * Runs one timed round in which the signed-in players taking part and a number of AI avatars roam
 * a fenced arena, picking up gold coins that add cash and red coins that add debt, and pushing
 * debt onto other competitors' banks, where it turns into junk bonds. LoadContent builds the arena
 * and scatters the coins. It creates one AvatarDude per participating gamer, kept in
 * SignedInGamer.Tag, and one per AI, then blocks until their renderers load or ten seconds pass.
 * Update waits for the scoring explanation screen and a five-second countdown, then ticks the
 * 60-second timer, moves humans and then AIs, and rebuilds and sorts the score list every frame.
 * HandleInput drives human movement, debt offloading with X and camera zoom. Draw renders the 3D
 * scene and then the ranked score cards and the timer. Humans and AIs share one slot numbering,
 * humans first in sign-in order and AIs after them, and that slot picks each competitor's bank
 * corner, score card and AI dump target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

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
    /// Local game where players and AI avatars collect coins and offload debt.
    /// </summary>
    class Local : GameScreen
    {
        #region Fields
        // Declarations
        ContentManager content;
        /// <summary>
        /// Fonts loaded in LoadContent; Draw uses calibri28 for the round timer and calibri70 for
        /// the start countdown.
        /// </summary>
        SpriteFont calibri70;
        SpriteFont calibri60;
        SpriteFont calibri50;
        SpriteFont calibri28;
        SpriteFont calibri24;
        SpriteFont calibri22;
        SpriteFont calibri10;
        /// <summary>
        /// Seconds left in the round. It starts at GAMETIMER, Update subtracts frame time only
        /// after the start pause, and Draw shows it truncated to whole seconds.
        /// </summary>
        private float gameTimeLeft;
        /// <summary>
        /// One generator shared by coin placement, AI name and avatar choice, AI target selection
        /// and AI dump decisions.
        /// </summary>
        Random random = new Random();
        /// <summary>
        /// Gold coins still on the field. CheckCollisions removes each one as it is touched, so the
        /// list only shrinks during a round.
        /// </summary>
        List<CoinStats> coins = new List<CoinStats>();
        /// <summary>
        /// NextCoin and NextDebtCoin head for the nearest coin unless NextDouble() exceeds this
        /// value, which gives roughly a one-in-ten chance of a random coin instead.
        /// </summary>
        const float closestCoinProb = 0.9f;
        /// <summary>
        /// Clamp range for the camera height, which the triggers change in HandlePlayerInput. The
        /// main camera starts at height 15, inside this range.
        /// </summary>
        const float minZoom = 10.0f;
        const float maxZoom = 19.0f;
        /// <summary>
        /// Bounds for RandomVector3. Random.Next excludes its upper bound, so coin X and Z are
        /// whole numbers from -10 to 9.
        /// </summary>
        const int minX = -10, maxX = 10, minZ = -10, maxZ = 10;
        /// <summary>
        /// Bounds for RandomRotation, giving a whole-number Y angle in radians from -10 to 9.
        /// </summary>
        const int minRot = -10, maxRot = 10;
        const float moveSpeed = 0.5f;

        /// <summary>
        /// Red debt coins. Touching one adds BADDEBTVALUE to the toucher's Debt and removes it from
        /// this list.
        /// </summary>
        List<CoinStats> rCoins = new List<CoinStats>();

        /// <summary>
        /// Gold coin model shared by every entry in coins. Its first mesh's bounding radius times
        /// COINSCALE is the pickup radius in CheckCollisions.
        /// </summary>
        Model coin;
        /// <summary>
        /// Cash added for each gold coin picked up.
        /// </summary>
        const int coinValue = 100;
        /// <summary>
        /// Debt added for each red coin picked up.
        /// </summary>
        const int BADDEBTVALUE = 100;
        /// <summary>
        /// Each offload step takes 100 off the giver's Debt and adds this amount to the receiver's
        /// JunkBonds. For example, two steps move 200 debt and add 250 junk bonds.
        /// </summary>
        const int OFFLOADEDDEBTVALUE = 125;
        /// <summary>
        /// Round length in seconds, copied into gameTimeLeft by the constructor.
        /// </summary>
        const float GAMETIMER = 60.0f;
        const int NUMPARTICLES = 100;

        Model rCoin;

        Model aButton;
        Model bButton;
        Model xButton;
        Model yButton;

        /// <summary>
        /// Digit models 0 to 9, stored at the index matching their asset name. DrawAI uses entries
        /// 1 to 3 as labels above the AI avatars.
        /// </summary>
        List<Model> numbers = new List<Model>();

        /// <summary>
        /// Arena fence built by LoadFencePanels. All panels share one Model and are drawn every
        /// frame through DrawModel(Object3D).
        /// </summary>
        List<Object3D> fencePanels = new List<Object3D>();
        Object3D floor;
        /// <summary>
        /// Viewport aspect ratio set in LoadAssets. It is used by every projection matrix here and
        /// passed to each avatar's Update.
        /// </summary>
        float aspectRatio;

        // 3d camera stuff
        enum CameraOn { Players, Audience, Advert, BetweenQuestions, Splash };
        CameraOn currentCameraOn = CameraOn.Audience;
        /// <summary>
        /// LoadAssets assigns mainCamera to both currentCamera and targetCamera. DrawModel uses
        /// currentCamera for its view, while DrawCoins uses mainCamera with Vector3.Up.
        /// </summary>
        Camera3D currentCamera = new Camera3D();
        Camera3D targetCamera = new Camera3D();
        Camera3D mainCamera = new Camera3D();

        // randomness
        Vector3 cameraDirection = Vector3.Zero, cameraRotation = Vector3.Zero;
        Vector3 avatarRotation = new Vector3(0f, 3f, 0f);
        /// <summary>
        /// HandlePlayerInput only moves players, offloads debt and zooms while this is false.
        /// </summary>
        bool gameOver = false;

        // game play and game state
        List<PlayerScore> playerScores = new List<PlayerScore>();
        /// <summary>
        /// Gamertags of the humans in this round. IsTakingPart checks signed-in gamers against it,
        /// and its count plus the AI count is the slot range used by GetRandomBank.
        /// </summary>
        List<string> gamerTags = new List<string>();
        /// <summary>
        /// AI competitors in slot order. They follow the humans in every slot-based lookup: bank
        /// corner, score card and dump target.
        /// </summary>
        List<AvatarDude> aiPlayers = new List<AvatarDude>();
        

        // avatar spawn locations
        Vector3[] bankPositions;
        /// <summary>
        /// Number of AIs to create. Each AI takes the next slot after the humans, and
        /// bankPositions, scoreCards and scorePositions hold four entries each, so humans plus AIs
        /// must stay within four.
        /// </summary>
        int numAI;

        Texture2D gradient, aTex, bTex, xTex, yTex;

        bool IsActive
        {
            get { return base.IsActive; }
        }
        #endregion

        // avatar loading stuff
        bool avatarsLoaded = false;
        /// <summary>
        /// Advanced by a fixed 0.25 for each 250 ms sleep in LoadContent's wait loop, which stops
        /// once this reaches MAXAVATARLOADTIME, so at most 40 passes.
        /// </summary>
        float elapsedAvatarLoadTime = 0f;
        const float MAXAVATARLOADTIME = 10.0f;

        // start of game
        float startOfGamePauseElapsed = 0f;
        /// <summary>
        /// Length of the start countdown. Update returns early until startOfGamePauseElapsed
        /// reaches it, and Draw shows 5, 4, 3, 2, 1 and then GO! as the truncated remainder falls
        /// to 0.
        /// </summary>
        const float STARTOFGAMEPAUSE = 5.0f;

        /// <summary>
        /// Ranking keys built by GetScoreKey. A difference between the new and old key means the
        /// order of names changed, which triggers the swoosh cue.
        /// </summary>
        string newScores = "";
        string oldScores = "";

        /// <summary>
        /// Four screen positions 100 pixels apart, down from the title-safe top-left. Draw places
        /// the score card of the i-th ranked entry at index i, so first place is at the top.
        /// </summary>
        Vector2[] scorePositions;
        /// <summary>
        /// An AI in the Dump state switches to Dumping once it is within this distance of its
        /// destination bank.
        /// </summary>
        private const float AVATARCLOSEENOUGHDISTANCE = 0.25f;

        /// <summary>
        /// Four score card renderers, one per slot: humans use slots 0 onward and AIs continue
        /// after them. Each card's CurrentFrame is copied onto its avatar for Draw.
        /// </summary>
        List<ScoreCard> scoreCards = new List<ScoreCard>();
        /// <summary>
        /// Arena bounds with radius 14 around the origin. HandlePlayerInput checks each player's
        /// sphere against it, and the fence ring sits just outside it.
        /// </summary>
        BoundingSphere playAreaSphere = new BoundingSphere(Vector3.Zero, 14f);

        RuleOfThirds thirds;

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public Local(List<string> gamerTags, int numAI)
        {

            // The caller's list is stored as given rather than copied.
            this.gamerTags = gamerTags;
            this.numAI = numAI;
            
            // The four bank corners, symmetric at X ±9.03 and Z ±7.28. Slots 1 to 4 use indexes 0
            // to 3; indexes 0 and 1 have negative Z, farther from the main camera at Z 25.
            bankPositions = new Vector3[4];

            bankPositions[0] = new Vector3(-9.033579f, 0.00f, -7.27806f);
            bankPositions[1] = new Vector3(9.033579f, 0.00f, -7.27806f);
            bankPositions[2] = new Vector3(-9.033579f, 0.00f, 7.27806f);
            bankPositions[3] = new Vector3(9.033579f, 0.00f, 7.27806f);
            // Each new screen starts with a full round.
            gameTimeLeft = GAMETIMER;
            // Transition times read by the screen manager. Draw fades the back buffer to black
            // while TransitionPosition is above zero.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        #endregion
        /// <summary>
        /// Distance an AI moves per Update call, not scaled by frame time. At 60 calls a second
        /// that is 4.5 units a second.
        /// </summary>
        const float AISPEED = 0.075f;
        #region Load and Unload

        /// <summary>
        /// countDown plays during the start pause. Update fetches a fresh shortSwoosh cue from the
        /// sound bank before each replay.
        /// </summary>
        Cue countDown, shortSwoosh;

        /// <summary>
        /// Load graphics content.
        /// </summary>
        /// 
        SpriteBatch spriteBatch;

        /// <summary>
        /// Loads fonts and arena assets, builds every avatar, waits for the avatars to load, picks
        /// the music and creates the score cards. LoadAssets must run before the avatar code
        /// because it fills the positions and coins the round uses.
        /// </summary>
        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;
            // The ContentManager is created only on the first call, so a later LoadContent reuses
            // it, and UnloadContent releases everything loaded through it.
            if (content == null)
            { 
                content = new ContentManager(ScreenManager.Game.Services, "Content"); 
            }

            thirds = new RuleOfThirds(ScreenManager.GraphicsDevice);

            // Cues are fetched by name from the shared sound bank once per load.
            countDown = ScreenManager.SoundBank.GetCue("321go");
            shortSwoosh = ScreenManager.SoundBank.GetCue("shortSwoosh");
            calibri70 = content.Load<SpriteFont>(@"Assets\fonts\calibri70");
            calibri60 = content.Load<SpriteFont>(@"Assets\fonts\calibri60");
            calibri50 = content.Load<SpriteFont>(@"Assets\fonts\calibri50");
            calibri28 = content.Load<SpriteFont>(@"Assets\fonts\calibri28");
            calibri24 = content.Load<SpriteFont>(@"Assets\fonts\calibri24");
            calibri22 = content.Load<SpriteFont>(@"Assets\fonts\calibri22");
            calibri10 = content.Load<SpriteFont>(@"Assets\fonts\calibri10");

            // Sets up fences, score positions, coins, models, camera and aspect ratio.
            LoadAssets();

            // The avatarsLoaded guard keeps a repeated LoadContent from building avatars a second
            // time, while the wait loop and music choice below still run each time.
            if (!avatarsLoaded)
            {
                // load avatar
                int i = 1;
                
                // i counts participating gamers from 1, so it matches the switch cases and
                // bankPositions[i - 1]. Gamers not in gamerTags get no avatar and are skipped by
                // the same IsTakingPart check everywhere else.
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    if (IsTakingPart(gamer.Gamertag))
                    {

                        Model bankModel;
                        Vector3 bankPosition = Vector3.Zero;

                        // Picks the bank model and corner for slot i. Any slot beyond 4 falls back
                        // to slot 1's model and corner.
                        switch (i)
                        {
                            case 1:
                                bankModel = content.Load<Model>(@"Assets\3DModels\banks\bCube");
                                bankPosition = bankPositions[0];
                                break;
                            case 2:
                                bankModel = content.Load<Model>(@"Assets\3DModels\banks\gCube");
                                bankPosition = bankPositions[1];
                                break;
                            case 3:
                                bankModel = content.Load<Model>(@"Assets\3DModels\banks\rCube");
                                bankPosition = bankPositions[2];
                                break;
                            case 4:
                                bankModel = content.Load<Model>(@"Assets\3DModels\banks\yCube");
                                bankPosition = bankPositions[3];
                                break;
                            default:
                                bankModel = content.Load<Model>(@"Assets\3DModels\banks\bCube");
                                bankPosition = bankPositions[0];
                                break;
                        }

                        // Passes bankPositions[i - 1] to the constructor, which for slots 1 to 4
                        // is the same corner that is stored in BankPosition.
                        AvatarDude player = new AvatarDude(gamer.Gamertag, bankPositions[i - 1], new AvatarDescription(gamer.Avatar.Description));
                        player.GamerPic = gamer.GetProfile().GamerPicture;
                        player.BankModel = bankModel;
                        player.BankPosition = bankPosition;
                        // load animations
                        CustomAvatarAnimation.CustomAvatarAnimationData data;
                        // Slot 0 of CustomAnimations holds the walk clip and slot 1 the run clip.
                        // ContentManager returns its cached asset when the same name is loaded
                        // again, so every avatar reads the same animation data.
                        data = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Assets\avataranimations\Walk");
                        player.CustomAnimations[0] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(data.Name, data.Length, data.Keyframes);
                        data = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Assets\avataranimations\Run");
                        player.CustomAnimations[1] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(data.Name, data.Length, data.Keyframes);

                        // Fills each idle slot by casting its index to AvatarAnimationPreset, so
                        // idle j is the j-th preset in enum order.
                        for (int j = 0; j < player.IdleAnimations.Length; j++)
                        {
                            player.IdleAnimations[j] = new AvatarAnimation((AvatarAnimationPreset)j);
                        }

                        // Turns the avatar 3 radians, close to a half turn, before starting a
                        // random idle animation.
                        player.Rotation = new Vector3(0f, 3f, 0f);
                        player.PlayRandomIdle();
                        // add player to list of players
                        gamer.Tag = player;
                        // After the loop i is one more than the number of human participants, so
                        // the AI loop below continues numbering from the next free slot.
                        i++;
                    }
                }

                // Local copies of the name pools, so a picked name can be removed without touching
                // the ScreenManager lists and no two AIs in this round share a name.
                List<string> maleNames = new List<string>();
                foreach (string name in ScreenManager.MaleNames) { maleNames.Add(name); }
                List<string> femaleNames = new List<string>();
                foreach (string name in ScreenManager.FemaleNames) { femaleNames.Add(name); }
                // AI j takes the 1-based slot i + j, right after the humans.
                for(int j = 0; j < numAI; j++)
                {
                    Model bankModel;
                    Vector3 bankPosition;
                    // Slots 2 to 4 map to their own bank model and corner. Any other slot,
                    // including slot 1 when no human takes part, gets the second corner's model
                    // and position.
                    switch(i + j)
                    {
                        case 2:
                            bankModel = content.Load<Model>(@"Assets\3DModels\banks\gCube");
                            bankPosition = bankPositions[1];
                            break;
                        case 3:
                            bankModel = content.Load<Model>(@"Assets\3DModels\banks\rCube");
                            bankPosition = bankPositions[2];
                            break;
                        case 4:
                            bankModel = content.Load<Model>(@"Assets\3DModels\banks\yCube");
                            bankPosition = bankPositions[3];
                            break;
                        default:
                            bankModel = content.Load<Model>(@"Assets\3DModels\banks\gCube");
                            bankPosition = bankPositions[1];
                            break;
                    }

                    // A random avatar description. Its body type decides which name pool supplies
                    // the AI's tag.
                    AvatarDescription description = AvatarDescription.CreateRandom();
                    string aiGamerTag = "";
                    // Each pick removes the name from its pool, so a pool must hold at least as
                    // many names as there are AIs of that body type. A body type matching neither
                    // case leaves the tag empty.
                    switch (description.BodyType)
                    {
                        case AvatarBodyType.Male:
                            int maleIndex = random.Next(maleNames.Count);
                            aiGamerTag = maleNames[maleIndex];
                            maleNames.RemoveAt(maleIndex);
                            break;
                        case AvatarBodyType.Female:

                            int femaleIndex = random.Next(femaleNames.Count);
                            aiGamerTag = femaleNames[femaleIndex];
                            femaleNames.RemoveAt(femaleIndex);
                            break;
                    }

                    AvatarDude aiPlayer = new AvatarDude(aiGamerTag, bankPositions[(i + j) - 1], description, true);
                    // AI pictures are chosen by AI number: the first AI loads CPU1, the second
                    // CPU2, and so on.
                    aiPlayer.GamerPic = content.Load<Texture2D>(@"Assets\other\CPU" + (j+ 1));
                    aiPlayer.BankModel = bankModel;
                    aiPlayer.BankPosition = bankPosition;
                    // load animations
                    CustomAvatarAnimation.CustomAvatarAnimationData aidata;
                    aidata = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Assets\avataranimations\Walk");
                    aiPlayer.CustomAnimations[0] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(aidata.Name, aidata.Length, aidata.Keyframes);
                    aidata = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Assets\avataranimations\Run");
                    aiPlayer.CustomAnimations[1] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(aidata.Name, aidata.Length, aidata.Keyframes);

                    for (int k = 0; k < aiPlayer.IdleAnimations.Length; k++)
                    {
                        aiPlayer.IdleAnimations[k] = new AvatarAnimation((AvatarAnimationPreset)k);
                    }

                    aiPlayer.Rotation = new Vector3(0f, 3f, 0f);
                    aiPlayer.PlayRandomIdle();
     

                    // add player to list of players
                    aiPlayers.Add(aiPlayer);
                }
                
                avatarsLoaded = true;
            }

            // wait for all avatars to be completely ready
            bool ready = false;
            // Blocks the loading thread, polling every 250 ms until all avatar renderers report
            // loaded or MAXAVATARLOADTIME runs out. On timeout the game starts with whatever has
            // loaded.
            while (!ready)
            {
                // TrueForAll returns true on an empty list, so a round with no AIs counts as
                // having its AIs loaded.
                bool aiLoaded = aiPlayers.TrueForAll(aiPlayer => aiPlayer.Renderer.IsLoaded);
                bool playersLoaded = false;
                // playersLoaded becomes true after each signed-in gamer is checked and is reset to
                // false with an early break at the first participant whose renderer is not ready.
                // With nobody signed in it stays false until the timeout.
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    if (IsTakingPart(gamer.Gamertag))
                    {
                        AvatarDude player = gamer.Tag as AvatarDude;
                        if (!player.Renderer.IsLoaded)
                        {
                            playersLoaded = false;
                            break; // no need to continue
                        }
                    }
                    playersLoaded = true;
                }

                // Loading is done only when both the AIs and the human participants are ready.
                if (aiLoaded)
                {
                    if (playersLoaded)
                    {
                        ready = true;
                    }
                }

                // Time is counted by the fixed sleep length rather than measured.
                elapsedAvatarLoadTime += 0.25f;
                Thread.Sleep(250);
                if (elapsedAvatarLoadTime >= MAXAVATARLOADTIME)
                {
                    break; // if it takes more than 10 seconds then stop waiting
                }
            }

            // music
            if (MediaPlayer.Queue.ActiveSong == null)
            {
                // Starts the in-game music when no song is active. The else-if below also switches
                // when the active song has the listed asset name; any other song that is playing
                // is left alone.
                MediaPlayer.Play(ScreenManager.InGameMusic);
            }
            else if (MediaPlayer.Queue.ActiveSong.Name == @"Assets\Audio\Wavs\Happy Boy Theme")
            {
                MediaPlayer.Play(ScreenManager.InGameMusic);
            }

            BoundingSphereRenderer.InitializeGraphics(ScreenManager.GraphicsDevice, 10);    // 10 is the number of points to use to draw circles

            // Four score cards are always created, one per possible slot, matching the four
            // scorePositions.
            for (int i = 0; i < 4; i++)
            {
                ScoreCard scoreCard = new ScoreCard();
                scoreCard.Initialize(ScreenManager.GraphicsDevice, content);
                scoreCards.Add(scoreCard);
            }

            // Resets the game clock, so the time spent in the blocking load above is not reported
            // to the next Update as one long frame that would eat into the countdown.
            ScreenManager.Game.ResetElapsedTime();
        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Mirrors the music choice in LoadContent: theme music resumes when nothing is active
            // or when the in-game track named below is playing. Then content.Unload releases all
            // assets loaded through this screen's manager.
            if (MediaPlayer.Queue.ActiveSong == null)
            {
                MediaPlayer.Play(ScreenManager.ThemeMusic);
            }
            else if (MediaPlayer.Queue.ActiveSong.Name == @"Assets\Audio\Wavs\Corncob")
            {
                MediaPlayer.Play(ScreenManager.ThemeMusic);
            }
            content.Unload();
        }


        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        /// 
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update handles the transition state that Draw's fade and IsActive depend
            // on.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Pushes the scoring explanation screen the first time through. ScoringActive stops it
            // being pushed again while it is up, and gameplay below waits for ScoringExplained.
            if (!ScreenManager.ScoringExplained && !ScreenManager.ScoringActive)
            {
                ScreenManager.AddScreen(new ScoringExplainScreen(LoginScreen.GameType.NotUsed), null);
                ScreenManager.ScoringActive = true;
            }

            // Gameplay runs only while this screen is active and the scoring explanation has been
            // seen.
            if (IsActive && ScreenManager.ScoringExplained)
            {
                // During the first five seconds the countdown cue is played when it reports
                // prepared and frame time is added to the pause. The return skips the timer,
                // movement, collisions and scores, so playerScores stays as it was and Draw shows
                // no score cards yet.
                if (startOfGamePauseElapsed < STARTOFGAMEPAUSE)
                {
                    if (countDown.IsPrepared) { countDown.Play(); }
                    startOfGamePauseElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    return;
                }

                // Scores are rebuilt every frame: humans are added in the loop below, AIs in
                // UpdateAI, and the list is sorted afterwards.
                playerScores = new List<PlayerScore>();

                // countdown to end of game
                gameTimeLeft -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Once the timer reaches zero, the AI list and the gamertags are handed to a
                // WinScreen.
                if (gameTimeLeft <= 0f)
                {
                    ScreenManager.AddScreen(new WinScreen(aiPlayers, gamerTags), null);
                }

                // first, update players?
                int i = 0;
                AvatarDude player;
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    if (IsTakingPart(gamer.Gamertag))
                    {
                        player = gamer.Tag as AvatarDude;
                        // The trailing true marks this as a human update; UpdateAI passes false
                        // for AIs.
                        player.Update(gameTime, currentCamera, aspectRatio, true);
                        // Renders this player's score card and stores the resulting frame on the
                        // avatar, where Draw picks it up.
                        scoreCards[i].Update(gameTime, ScreenManager.GraphicsDevice, spriteBatch, player);
                        player.ScoreCard = scoreCards[i].CurrentFrame;
                        playerScores.Add(new PlayerScore(player.GamerTag, PlayerScore.PlayerTypes.Player, player.Cash));

                        // check for coin collisions
                        CheckCollisions(ref player);
                        // Stores the avatar back into Tag, since CheckCollisions takes it by ref.
                        // Humans are checked before UpdateAI runs, so a human touching the same
                        // coin as an AI in the same frame collects it first.
                        gamer.Tag = player;
                        i++;
                    }
                }

                // AIs take slots from i onward, after the humans.
                UpdateAI(gameTime, i);

                // update coins
                foreach (CoinStats coinState in coins)
                {
                    // Spins each coin by 0.1 radian per update. The angle is used only when
                    // drawing.
                    coinState.Rotation.Y += 0.1f;
                }

                foreach (CoinStats coinState in rCoins)
                {
                    coinState.Rotation.Y += 0.1f;
                }

                // Orders the entries by PlayerScore's own comparison. Draw then uses that order to
                // stack the score cards.
                playerScores.Sort();
                // A changed key means the ranking order changed. The swoosh plays only if the
                // previous swoosh has finished, using a freshly fetched cue.
                newScores = GetScoreKey(playerScores);
                if (oldScores != newScores && !shortSwoosh.IsPlaying)
                {
                    shortSwoosh = ScreenManager.SoundBank.GetCue("shortSwoosh");
                    shortSwoosh.Play();
                }
                // Recomputes the same key from the unchanged list, so oldScores matches newScores
                // going into the next frame.
                oldScores = GetScoreKey(playerScores);
            }
        }

        /// <summary>
        /// Joins the names in list order without separators; for example, entries named "A" then
        /// "B" give "AB", and an empty list gives "". Only name order is captured, not the amounts.
        /// </summary>
        private string GetScoreKey(List<PlayerScore> scores)
        {
            string key = "";
            foreach(PlayerScore playerScore in scores)
            {
                key += playerScore.Player;
            }

            return key;
        }
        #region Level Stuff

        #endregion

        /// <summary>
        /// Scale used both to draw coins and to size their pickup spheres in CheckCollisions, which
        /// keeps the visible size and the hit size in step.
        /// </summary>
        const float COINSCALE = 0.025f;

        #region Update Methods

        /// <summary>
        /// Runs each AI's state machine: Collect heads for coins and may switch to Dump, Dump walks
        /// to a chosen bank and switches to Dumping on arrival, and Dumping feeds debt out in steps
        /// of 100 before returning to Collect. currentPlayer starts at the first AI slot and rises
        /// by one per AI.
        /// </summary>
        private void UpdateAI(GameTime gameTime, int currentPlayer)
        {
            for (int ai = 0; ai < aiPlayers.Count; ai++)
            {
                // Stays false when no target is chosen, which leaves dirVec at zero so the
                // movement update below gets a still stick.
                bool moveAI = false;
                AvatarDude currentAI = aiPlayers[ai];

                Vector3 dirVec = Vector3.Zero;
                Vector3 destVec = Vector3.Zero;

                // action check
                if (aiPlayers[ai].CurrentAction == AIActions.Collect)
                {
                    // Gold coins come first; red debt coins become targets only once every gold
                    // coin is gone. With neither left, the AI stands still.
                    if (coins.Count > 0)
                    {
                        // NextCoin runs again every frame, so its random branch can change the
                        // target coin from one frame to the next.
                        destVec = coins[NextCoin(aiPlayers[ai].Position)].Position;
                        moveAI = true;
                    }
                    else if (rCoins.Count > 0)
                    {
                        destVec = rCoins[NextDebtCoin(aiPlayers[ai].Position)].Position;
                        moveAI = true;
                    }
                    // else, stationary

                    if (aiPlayers[ai].Debt >= aiPlayers[ai].DEBTDUMPAT)
                    {
                        // While Debt is at or above DEBTDUMPAT, a timer builds up, and each time
                        // it passes DEBTDUMPWAIT it resets and a roll is made. The AI switches to
                        // Dump only when NextDouble() exceeds DEBTDUMPPROBABILITY; at a value of
                        // 0.7, for example, each roll has a 30% chance.
                        if(aiPlayers[ai].DebtDumpElapsed > aiPlayers[ai].DEBTDUMPWAIT)
                        {
                            aiPlayers[ai].DebtDumpElapsed = 0f;

                        if (random.NextDouble() > aiPlayers[ai].DEBTDUMPPROBABILITY)
                        {
                            aiPlayers[ai].CurrentAction = AIActions.Dump;
                        }
                        }
                        else { aiPlayers[ai].DebtDumpElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds; }
                    }
                }
                else if (aiPlayers[ai].CurrentAction == AIActions.Dump)
                {
                    
                    // Vector3.Zero means no bank has been chosen yet. No bank corner is at the
                    // origin, so zero can serve as the marker.
                    if (aiPlayers[ai].DestinationBank != Vector3.Zero)
                    {
                        destVec = aiPlayers[ai].DestinationBank;
                        moveAI = true;
                        // Arrival is judged by the 0.25-unit threshold. Movement still happens
                        // this frame, and Dumping starts on the next.
                        if (Vector3.Distance(aiPlayers[ai].Position, aiPlayers[ai].DestinationBank) <= AVATARCLOSEENOUGHDISTANCE)
                        {
                            aiPlayers[ai].CurrentAction = AIActions.Dumping;
                        }
                    }
                    else
                    {
                        // Picks a random slot other than currentPlayer and uses that slot's bank
                        // corner.
                        aiPlayers[ai].DestinationBank = GetRandomBank(currentPlayer);

                        // When Debt exceeds MINDUMP + 200, the AI dumps MINDUMP plus a random
                        // multiple of 100. For example, with MINDUMP 200 and Debt 700, Next(3, 6)
                        // gives 3 to 5, so it dumps 500 to 700. Otherwise it dumps all of its
                        // Debt.
                        if (aiPlayers[ai].Debt > aiPlayers[ai].MINDUMP + 200)
                            aiPlayers[ai].amountToDump = aiPlayers[ai].MINDUMP + (random.Next(aiPlayers[ai].MINDUMP / 100 + 1, (aiPlayers[ai].Debt - aiPlayers[ai].MINDUMP) / 100 + 1) * 100);
                        else
                            aiPlayers[ai].amountToDump = aiPlayers[ai].Debt;
                    }
                }
                else if (aiPlayers[ai].CurrentAction == AIActions.Dumping)
                {
                    // One 100-unit step is made each time TIMEBETWEENDUMPS seconds have built up;
                    // in between, time just accrues.
                    if (aiPlayers[ai].timeSinceLastDump >= aiPlayers[ai].TIMEBETWEENDUMPS)
                    {

                    // dump some debt into bank
                    int bankIndex = 0;
                    // Finds which corner index the destination is. It stays 0 if no corner matches
                    // exactly.
                    for (int i = 0; i < bankPositions.Length; i++)
                    {
                        if (aiPlayers[ai].DestinationBank == bankPositions[i]) { bankIndex = i; }
                    }

                    // k walks the slots in the same order as everywhere else, human participants
                    // and then AIs, so k == bankIndex finds whoever owns that corner.
                    int k = 0;

                    // scan through players
                    foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                    {
                        if (IsTakingPart(gamer.Gamertag))
                        {
                            AvatarDude thePlayer = gamer.Tag as AvatarDude;

                            // The post-increment compares before advancing. After a match, k is
                            // one past bankIndex, so the AI loop below cannot match again in the
                            // same pass.
                            if (k++ == bankIndex)
                            {
                                // Each step moves 100 debt and gives the bank owner
                                // OFFLOADEDDEBTVALUE in junk bonds. Once amountToDump reaches
                                // zero, the AI goes back to Collect with its destination and
                                // counters cleared.
                                if (aiPlayers[ai].amountToDump > 0)
                                {
                                    thePlayer.JunkBonds += OFFLOADEDDEBTVALUE;
                                    // Debt only changes in steps of 100 in this code, so
                                    // amountToDump stays a multiple of 100 and reaches exactly
                                    // zero.
                                    aiPlayers[ai].Debt -= 100;
                                    aiPlayers[ai].amountToDump -= 100;
                                    ScreenManager.SoundBank.PlayCue("coins");

                                    aiPlayers[ai].timeSinceLastDump = 0f;
                                    break;
                                }
                                else
                                {
                                    aiPlayers[ai].CurrentAction = AIActions.Collect;
                                    aiPlayers[ai].DestinationBank = Vector3.Zero;
                                    aiPlayers[ai].timeSinceLastDump = 0f;
                                    aiPlayers[ai].amountToDump = 0;
                                    break;
                                }
                            }
                        }
                    }

                    // The count carries on into the AIs. A match is possible here only when no
                    // human slot matched above.
                    foreach (AvatarDude otherAI in aiPlayers)
                    {
                        if (k == bankIndex)
                        {
                            if (aiPlayers[ai].amountToDump > 0)
                            {
                                otherAI.JunkBonds += OFFLOADEDDEBTVALUE;
                                aiPlayers[ai].Debt -= 100;
                                aiPlayers[ai].amountToDump -= 100;
                                ScreenManager.SoundBank.PlayCue("coins");

                                aiPlayers[ai].timeSinceLastDump = 0f;
                                break;
                            }
                            else
                            {
                                aiPlayers[ai].CurrentAction = AIActions.Collect;
                                aiPlayers[ai].DestinationBank = Vector3.Zero;
                                aiPlayers[ai].timeSinceLastDump = 0f;
                                aiPlayers[ai].amountToDump = 0;
                                break;
                            }
                        }
                        else { k++; }
                    }
                    }
                    else
                    {
                        // Waiting time between dump steps builds up from frame time.
                        aiPlayers[ai].timeSinceLastDump += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                }



                if (moveAI)
                {
                    // Steps AISPEED along the unit direction to the target each frame.
                    dirVec = Vector3.Normalize(destVec - aiPlayers[ai].Position);

                    aiPlayers[ai].Position += dirVec * AISPEED;
                }

                // Passes the move as a stick vector: world -Z, the forward direction in XNA, maps
                // to stick Y. A zero vector is passed when the AI is not moving.
                aiPlayers[ai].UpdateAvatarMovement(gameTime, new Vector2(dirVec.X, -dirVec.Z));
                aiPlayers[ai].Update(gameTime, currentCamera, aspectRatio, false);
                // AI score entries follow the human ones, ahead of the sort in Update.
                playerScores.Add(new PlayerScore(aiPlayers[ai].GamerTag, PlayerScore.PlayerTypes.AI, aiPlayers[ai].Cash));
                // Renders this AI's score card in its slot and copies the frame onto the avatar
                // for Draw.
                scoreCards[currentPlayer].Update(gameTime, ScreenManager.GraphicsDevice, spriteBatch, aiPlayers[ai]);
                aiPlayers[ai].ScoreCard = scoreCards[currentPlayer].CurrentFrame;

                // Runs collisions on a local copy and writes it back to the list, since
                // CheckCollisions takes its argument by ref.
                CheckCollisions(ref currentAI);

                aiPlayers[ai] = currentAI;

                // Advances to the next AI's slot.
                currentPlayer++;
            }

        }

        /// <summary>
        /// Draws a random slot among all humans and AIs, redrawing while it equals the caller's
        /// slot, and returns that slot's corner. For example, with one human and two AIs, Next(3)
        /// gives 0 to 2, and the AI in slot 2 redraws whenever it gets 2.
        /// </summary>
        private Vector3 GetRandomBank(int currentPlayer)
        {
            int randomIndex = random.Next(gamerTags.Count + aiPlayers.Count);

            while (randomIndex == currentPlayer)
            {
                randomIndex = random.Next(gamerTags.Count + aiPlayers.Count);
            }

            return bankPositions[randomIndex];
        }

        /// <summary>
        /// Handles input for every player taking part.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // A null input throws before any player is handled.
            if (input == null)
                throw new ArgumentNullException("input");

            // Each participant is handled with their own PlayerIndex, so every controller drives
            // its own avatar.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (IsTakingPart(gamer.Gamertag))
                {
                    HandlePlayerInput(input, gamer.PlayerIndex, gamer, gameTime);
                }
            }
        }

        /// <summary>
        /// Returns false when the game is paused or the gamer has no avatar, and true otherwise.
        /// </summary>
        private bool HandlePlayerInput(InputState input, PlayerIndex playerIndex, SignedInGamer gamer, GameTime gameTime)
        {
            // Look up inputs for the active player profile.
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];

            // A pad that was connected last frame and is not connected now counts as a disconnect,
            // which opens the pause menu.
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[(int)playerIndex];

            PlayerIndex player;
            // Pausing pushes the pause menu for this player and skips the rest of their input this
            // frame.
            if (input.IsPauseGame(playerIndex) || gamePadDisconnected)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(), playerIndex);
                return false;
            }

            AvatarDude movingPlayer = gamer.Tag as AvatarDude;
            // A gamer whose Tag is not an AvatarDude is skipped.
            if (movingPlayer == null) { return false; }

            if (!gameOver)
            {
                // Moves the avatar from the left thumbstick.
                movingPlayer.UpdateAvatarMovement(gameTime, input.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left);

                // If the player's sphere no longer touches the 14-unit arena sphere, movement is
                // run a second time with the third argument set to true.
                if (!movingPlayer.PlayerSphere.Intersects(playAreaSphere))
                {
                    movingPlayer.UpdateAvatarMovement(gameTime, input.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left, true);
                }

                // On a fresh X press, 100 debt goes to each other competitor whose bank sphere the
                // player is touching, as long as Debt is at least 100 when that bank is reached.
                // For example, Debt 200 beside one bank becomes 100, and that bank's owner gains
                // 125 junk bonds.
                if (input.IsNewButtonPress(Buttons.X, playerIndex, out player))
                {
                    foreach (SignedInGamer otherGamer in Gamer.SignedInGamers)
                    {
                        if (IsTakingPart(otherGamer.Gamertag))
                        {
                            AvatarDude otherPlayer = otherGamer.Tag as AvatarDude;
                            // The player's own bank is skipped by comparing gamertags. AI banks
                            // need no such check because humans and AIs have separate banks.
                            if (otherPlayer.GamerTag != movingPlayer.GamerTag)
                            {
                                if (movingPlayer.PlayerSphere.Intersects(otherPlayer.BankSphere))
                                {
                                    if (movingPlayer.Debt >= 100)
                                    {
                                        movingPlayer.Debt -= 100;
                                        otherPlayer.JunkBonds += OFFLOADEDDEBTVALUE;
                                        ScreenManager.SoundBank.PlayCue("coins");
                                    }
                                }
                            }
                        }
                    }

                    // AI banks are checked after human banks, using the same transfer rule.
                    foreach (AvatarDude otherAI in aiPlayers)
                    {
                        if (movingPlayer.PlayerSphere.Intersects(otherAI.BankSphere))
                        {
                            if (movingPlayer.Debt >= 100)
                            {
                                movingPlayer.Debt -= 100;
                                otherAI.JunkBonds += OFFLOADEDDEBTVALUE;
                                ScreenManager.SoundBank.PlayCue("coins");
                            }
                        }
                    }
                }

                // The left trigger raises the camera and the right lowers it, by up to one unit
                // per frame, clamped to 10 to 19. Every player's triggers move the same camera.
                float zoomAmount = gamePadState.Triggers.Left - input.CurrentGamePadStates[(int)playerIndex].Triggers.Right;
                currentCamera.Position.Y += zoomAmount;
                currentCamera.Position.Y = MathHelper.Clamp(currentCamera.Position.Y, minZoom, maxZoom);
            }

            return true;
        }

        private void ReadPlayerInputs(AvatarDude player, PlayerIndex playerIndex)
        {
            GamePadState gamePadState = GamePad.GetState(playerIndex);
            KeyboardState keyboardState = Keyboard.GetState(playerIndex);


        }
        #endregion

        #region Draw Methods
        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Clear to the default color, and then begin a sprite batch.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.CornflowerBlue, 0f, 0);

            // draw floor
            DrawModel(floor);

            // draw avatar
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                // Draw order is the floor, human avatars, AIs, coins, banks and fences, then the
                // 2D overlay of score cards and text.
                if (IsTakingPart(gamer.Gamertag))
                {
                    AvatarDude player = gamer.Tag as AvatarDude;
                    player.Draw(gameTime, true);
                }
            }

            // Draws the AIs together with their floating number labels.
            DrawAI(gameTime);

            // draw coins
            DrawCoins();

            // draw players' banks
            DrawBanks();

            // draw fence panels
            foreach (Object3D panel in fencePanels) { DrawModel(panel); }

            // draw scores
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            AvatarDude scorePlayer;
            // Ranked entries are matched back to avatars by name, humans by gamertag and AIs by
            // GamerTag, and drawn at scorePositions[i], so rank sets the vertical place. Entries
            // whose ScoreCard is null are not drawn.
            for(int i = 0; i < playerScores.Count; i++)
            {
                switch (playerScores[i].PlayerType)
                {
                    case PlayerScore.PlayerTypes.Player:
                        foreach(SignedInGamer gamer in Gamer.SignedInGamers)
                        {
                            if (IsTakingPart(gamer.Gamertag))
                            {
                                if (gamer.Gamertag == playerScores[i].Player)
                                {
                                    scorePlayer = gamer.Tag as AvatarDude;
                                    if (scorePlayer.ScoreCard != null)
                                    {
                                        spriteBatch.Draw(scorePlayer.ScoreCard, scorePositions[i], Color.White);
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    case PlayerScore.PlayerTypes.AI:
                        foreach(AvatarDude ai in aiPlayers)
                        {
                            if (ai.GamerTag == playerScores[i].Player)
                            {
                                if (ai.ScoreCard != null)
                                {
                                    spriteBatch.Draw(ai.ScoreCard, scorePositions[i], Color.White);
                                    break;
                                }
                            }
                        }
                        break;
                }
            }

            // draw timer
            int time = (int)gameTimeLeft;
                // Centres the time horizontally at the top of the title-safe area by subtracting
                // half the measured text width.
                Vector2 timePosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X + (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width / 2) - (calibri28.MeasureString(time.ToString()).X / 2), ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y);

                spriteBatch.DrawString(calibri28, time.ToString(), timePosition, Color.Black);
                // The countdown number is (int)(5 - elapsed). For example, at 4.5 seconds it is 0,
                // which is shown as GO!, centred in the title-safe area.
                if (startOfGamePauseElapsed < STARTOFGAMEPAUSE)
                {
                    int counter = (int)(STARTOFGAMEPAUSE - startOfGamePauseElapsed);
                    string text = counter.ToString();
                    if (text == "0") { text = "GO!"; }
                    spriteBatch.DrawString(calibri70, text, new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X + (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width / 2) - (calibri70.MeasureString(text).X / 2), ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y + (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Height / 2) - (calibri70.MeasureString(text).Y / 2)), Color.Black);
                }

            // Ends the overlay batch before the transition fade is drawn over everything.
            spriteBatch.End();
            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        /// <summary>
        /// Draws each human bank and then each AI bank at its BankPosition, with no rotation and
        /// scale 1, recomputing the bone transforms every frame.
        /// </summary>
        private void DrawBanks()
        {
            AvatarDude player;
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (IsTakingPart(gamer.Gamertag))
                {
                    player = gamer.Tag as AvatarDude;

                    Matrix[] bankTransforms = new Matrix[player.BankModel.Bones.Count];
                    player.BankModel.CopyAbsoluteBoneTransformsTo(bankTransforms);

                    DrawModel(bankTransforms, player.BankModel, Vector3.Zero, player.BankPosition, 1f);
                }
            }

            foreach (AvatarDude ai in aiPlayers)
            {
                Matrix[] bankTransforms = new Matrix[ai.BankModel.Bones.Count];
                ai.BankModel.CopyAbsoluteBoneTransformsTo(bankTransforms);
                DrawModel(bankTransforms, ai.BankModel, Vector3.Zero, ai.BankPosition, 1f);
            }

        }

        /// <summary>
        /// Draws every gold and then every red coin. Each world matrix scales the model, spins it
        /// by the coin's Y rotation and moves it to the coin's position. The view comes from
        /// mainCamera with Vector3.Up rather than currentCamera.Up.
        /// </summary>
        private void DrawCoins()
        {
            Matrix[] coinTransforms;

            foreach (CoinStats coinState in coins)
            {
                coinTransforms = new Matrix[coin.Bones.Count];
                coin.CopyAbsoluteBoneTransformsTo(coinTransforms);

                foreach (ModelMesh mesh in coin.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.EnableDefaultLighting();
                        effect.World = coinTransforms[mesh.ParentBone.Index] * Matrix.CreateScale(COINSCALE) * Matrix.CreateRotationY(coinState.Rotation.Y) * Matrix.CreateTranslation(coinState.Position);
                        effect.View = Matrix.CreateLookAt(mainCamera.Position, mainCamera.Target, Vector3.Up);
                        effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio, 1f, 10000f);
                    }
                    mesh.Draw();
                }
            }

            foreach (CoinStats coinState in rCoins)
            {
                coinTransforms = new Matrix[rCoin.Bones.Count];
                rCoin.CopyAbsoluteBoneTransformsTo(coinTransforms);

                foreach (ModelMesh mesh in rCoin.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.EnableDefaultLighting();
                        effect.World = coinTransforms[mesh.ParentBone.Index] * Matrix.CreateScale(COINSCALE) * Matrix.CreateRotationY(coinState.Rotation.Y) * Matrix.CreateTranslation(coinState.Position);
                        effect.View = Matrix.CreateLookAt(mainCamera.Position, mainCamera.Target, Vector3.Up);
                        effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio, 1f, 10000f);
                    }
                    mesh.Draw();
                }
            }
        }

        /// <summary>
        /// Rotates in Y, X, Z order, then translates, then scales. Because the scale comes after
        /// the translation, the final position is position times scale: banks at scale 1 are
        /// unchanged, while DrawAI's labels are multiplied by 0.1.
        /// </summary>
        private void DrawModel(Matrix[] transforms, Model model, 
            Vector3 rotation, Vector3 position, float scale)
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
                    effect.View = Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target, currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio, 1f, 10000f);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Applies scale, then a Y rotation in radians, then translation, so unlike the other
        /// DrawModel overload the object's Position is not scaled. The fence panels rely on this
        /// with scale 0.125.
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
                    effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(theObject.Scale) * Matrix.CreateRotationY(theObject.Rotation) * Matrix.CreateTranslation(theObject.Position);
                    effect.View = Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target, currentCamera.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio, 1f, 10000f);
                }

                mesh.Draw();
            }
        }
        #endregion

        /// <summary>
        /// Linear, case-sensitive search of gamerTags. Any tag not in the list is treated as not
        /// taking part.
        /// </summary>
        private bool IsTakingPart(string tag)
        {
            foreach(string foundTag in gamerTags)
            {
                if (tag == foundTag) { return true; }
            }

            return false;
        }

        #region Utility Methods

        /// <summary>
        /// Draws text over a message box, replacing symbol characters with button images
        /// </summary>
        /// <param name="text"></param>
        /// <param name="position"></param>
        /// <param name="spriteBatch"></param>
        /// <param name="font"></param>
        private void DrawText(string text, Vector2 position, ref SpriteBatch spriteBatch, ref SpriteFont font)
        {
            // Splits the text into one-character strings, so each character can be checked against
            // the icon symbols below.
            string[] letters = new string[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                letters[i] = text.Substring(i, 1);
            }

            Vector2 correctedPosition = position;
            // Shifts the message box left or right by half the difference between text width and
            // box width, centring the two. For example, text 200 wide on a box 300 wide moves the
            // box 50 left.
            correctedPosition.X += (font.MeasureString(text).X - ScreenManager.MessageBox.Width) / 2;

            // The box sits raised by 20% of its height.
            spriteBatch.Draw(ScreenManager.MessageBox, correctedPosition - new Vector2(0f, ScreenManager.MessageBox.Height * 0.2f), Color.White);

            foreach (string letter in letters)
            {

                switch (letter)
                {
                    // #, *, $, ~ and £ are drawn as the A, B, X, Back and Start icons, each
                    // advancing by its icon's width; the A icon is also dropped by half its
                    // height. Every other character is drawn in red and advances by its measured
                    // width.
                    case "#":
                        spriteBatch.Draw(ScreenManager.SmallA, position + new Vector2(0f, ScreenManager.SmallA.Height * 0.5f), Color.White);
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

        #region Create Level

        /// <summary>
        /// Whole-number X and Z from -10 to 9 at floor height. Two coins can land on the same spot.
        /// </summary>
        private Vector3 RandomVector3()
        {
            return new Vector3(random.Next(minX, maxX), 0f, random.Next(minZ, maxZ));
        }

        /// <summary>
        /// Only a Y rotation is set, in whole radians from -10 to 9.
        /// </summary>
        private Vector3 RandomRotation()
        {
            return new Vector3(0f, random.Next(minRot, maxRot), 0f);
        }

        /// <summary>
        /// Returns an index into coins. About one time in ten it is a random coin; otherwise it is
        /// the nearest, where the strict less-than keeps the lower index on a tie. The starting
        /// value 10000 is larger than any distance inside the arena. On an empty list it returns 0,
        /// so callers check Count first.
        /// </summary>
        private int NextCoin(Vector3 position)
        {
            float currentLowest = 10000f;
            int index = 0;

            if (random.NextDouble() > closestCoinProb)
            {
                index = random.Next(coins.Count);
            }
            else
            {
                for (int i = 0; i < coins.Count; i++)
                {
                    if (Vector3.Distance(position, coins[i].Position) < currentLowest)
                    {
                        currentLowest = Vector3.Distance(position, coins[i].Position);
                        index = i;
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Same choice as NextCoin, made over the red debt coins.
        /// </summary>
        private int NextDebtCoin(Vector3 position)
        {
            float currentLowest = 10000f;
            int index = 0;

            if (random.NextDouble() > closestCoinProb)
            {
                index = random.Next(rCoins.Count);
            }
            else
            {
                for (int i = 0; i < rCoins.Count; i++)
                {
                    if (Vector3.Distance(position, rCoins[i].Position) < currentLowest)
                    {
                        currentLowest = Vector3.Distance(position, rCoins[i].Position);
                        index = i;
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Sets up the fences, score positions and 200 gold and 100 red coins, loads the models and
        /// textures, and sets up the camera and aspect ratio. It needs content to exist already.
        /// </summary>
        private void LoadAssets()
        {
            LoadFencePanels();

            int xStart = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X;
            int yStart = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y;

            // Positions for four score cards stacked 100 pixels apart.
            scorePositions = new Vector2[4];
            scorePositions[0] = new Vector2(xStart, yStart);
            scorePositions[1] = new Vector2(xStart, yStart + 100);
            scorePositions[2] = new Vector2(xStart, yStart + 200);
            scorePositions[3] = new Vector2(xStart, yStart + 300);

            // load 200 coins
            for (int i = 0; i < 200; i++)
            {
                // Each coin gets its own random position and spin, while sharing the gold model
                // when drawn.
                CoinStats coinStats = new CoinStats();
                coinStats.Position = RandomVector3();
                coinStats.Rotation = RandomRotation();
                coins.Add(coinStats);
            }

            // load 100 debt coins
            for (int i = 0; i < 100; i++)
            {
                // Red coins are placed the same way, on the same grid as the gold ones.
                CoinStats coinStats = new CoinStats();
                coinStats.Position = RandomVector3();
                coinStats.Rotation = RandomRotation();
                rCoins.Add(coinStats);
            }

            floor = new Object3D();
            floor.Model = content.Load<Model>(@"Assets\3DModels\park\park_floor");
            // The floor sits slightly below Y 0, where avatars, coins and banks are placed.
            floor.Position = new Vector3(0f, -0.225f, 0f);

            coin = content.Load<Model>(@"Assets\3DModels\coins\gold_coin");
            rCoin = content.Load<Model>(@"Assets\3DModels\coins\red_coin");

            aButton = content.Load<Model>(@"Assets\3DModels\buttons\button_A");
            bButton = content.Load<Model>(@"Assets\3DModels\buttons\button_B");
            xButton = content.Load<Model>(@"Assets\3DModels\buttons\button_X");
            yButton = content.Load<Model>(@"Assets\3DModels\buttons\button_Y");

                // Index i holds the model for digit i, which is what DrawAI's numbers[1] to
                // numbers[3] depend on.
                for (int i = 0; i < 10; i++)
                {
                    numbers.Add(content.Load<Model>(@"Assets\3DModels\numbers\" + i));
                }


            // setup camera
            aspectRatio = ScreenManager.GraphicsDevice.Viewport.AspectRatio;
            // Raised at Y 15 and back at Z 25, looking down toward a point just in front of the
            // arena centre. The trigger zoom later moves only its height.
            mainCamera = new Camera3D();
            mainCamera.Name = "Main Camera";
            mainCamera.Target = new Vector3(0f, 0f, 4.5f);
            mainCamera.Position = new Vector3(0f, 15f, 25f);
            currentCamera = mainCamera;
            targetCamera = mainCamera;

            // Button textures and a gradient, loaded alongside the other assets.
            gradient = content.Load<Texture2D>(@"Assets\textures\10x10");
            aTex = content.Load<Texture2D>(@"Assets\buttons\A");
            bTex = content.Load<Texture2D>(@"Assets\buttons\B");
            xTex = content.Load<Texture2D>(@"Assets\buttons\X");
            yTex = content.Load<Texture2D>(@"Assets\buttons\Y");
        }

        /// <summary>
        /// Builds a ring of 31 panels from one shared fence model. Every panel sits at height 1 and
        /// scale 0.125, about 14.4 to 15.1 units from the origin, just outside the 14-unit play
        /// area sphere. Each rotation is a Y angle in radians, so -3.141593 is a half turn.
        /// </summary>
        private void LoadFencePanels()
        {
            Object3D fencePanel;
            Model panel = content.Load<Model>(@"Assets\3DModels\park\park_fence");

            // Each panel is a new Object3D; only the Model reference is shared between them.
            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(15.07003f, 1f, 0.4000002f);
            fencePanel.Rotation = -1.570795f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-14.78004f, 1f, -1.799998f);
            fencePanel.Rotation = -1.658062f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-14.29004f, 1f, -4.730014f);
            fencePanel.Rotation = -1.832595f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-13.03002f, 1f, -7.340032f);
            fencePanel.Rotation = -2.181661f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-11.28002f, 1f, -9.630038f);
            fencePanel.Rotation = -2.268928f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-9.100005f, 1f, -11.67004f);
            fencePanel.Rotation = -2.530727f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-6.359991f, 1f, -13.26004f);
            fencePanel.Rotation = -2.70526f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-3.309989f, 1f, -14.25004f);
            fencePanel.Rotation = -2.967059f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-0.1700009f, 1f, -14.55004f);
            fencePanel.Rotation = -3.141593f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(2.279999f, 1f, -14.44004f);
            fencePanel.Rotation = -3.228859f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(5.150002f, 1f, -13.75003f);
            fencePanel.Rotation = -3.577924f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(7.750011f, 1f, -12.35003f);
            fencePanel.Rotation = -3.752458f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(10.00002f, 1f, -10.46002f);
            fencePanel.Rotation = -3.926991f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(11.95003f, 1f, -8.250013f);
            fencePanel.Rotation = -4.101524f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(13.59003f, 1f, -5.420002f);
            fencePanel.Rotation = -4.276056f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(14.64004f, 1f, -2.659999f);
            fencePanel.Rotation = -4.450589f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);


            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(14.66005f, 1f, 3.309997f);
            fencePanel.Rotation = -4.974188f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);


            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(13.54004f, 1f, 6.120018f);
            fencePanel.Rotation = -5.148721f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(12.10003f, 1f, 8.720019f);
            fencePanel.Rotation = -5.323254f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(10.20002f, 1f, 11.02003f);
            fencePanel.Rotation = -5.497787f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(7.820009f, 1f, 12.69003f);
            fencePanel.Rotation = -5.846852f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(4.900001f, 1f, 13.75003f);
            fencePanel.Rotation = -6.021386f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(1.899999f, 1f, 14.45004f);
            fencePanel.Rotation = -6.108652f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-0.95f, 1f, 14.45004f);
            fencePanel.Rotation = -0.1745329f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-3.899997f, 1f, 13.85003f);
            fencePanel.Rotation = -0.1745329f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-6.750016f, 1f, 12.94002f);
            fencePanel.Rotation = -0.4363322f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-9.270028f, 1f, 11.32002f);
            fencePanel.Rotation = -0.6981316f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-11.33003f, 1f, 9.230013f);
            fencePanel.Rotation = -0.8726645f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-13.04004f, 1f, 6.709997f);
            fencePanel.Rotation = -1.047198f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-14.19004f, 1f, 4.059982f);
            fencePanel.Rotation = -1.308996f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);

            fencePanel = new Object3D();
            fencePanel.Model = panel;
            fencePanel.Position = new Vector3(-14.78005f, 1f, 1.15f);
            fencePanel.Rotation = -1.483529f;
            fencePanel.Scale = 0.125f;
            fencePanels.Add(fencePanel);
        }

        /// <summary>
        /// Draws each AI and then a digit label above it: the first AI gets 1, the second 2, the
        /// third 3, and any later AI 1 again.
        /// </summary>
        private void DrawAI(GameTime gameTime)
        {
            int i = 0;
            Model number;
            Matrix[] transforms;
            const float scaleNumber = 0.1f;
            Vector3 position = new Vector3();

            foreach (AvatarDude ai in aiPlayers)
            {
                ai.Draw(gameTime, false);

                switch (i)
                {
                    case 0:
                        number = numbers[1];
                        break;
                    case 1:
                        number = numbers[2];
                        break;
                    case 2:
                        number = numbers[3];
                        break;
                    default:
                        number = numbers[1];
                        break;
                }

                // Bone transforms for the chosen digit model, recomputed for each AI.
                transforms = new Matrix[number.Bones.Count];
                number.CopyAbsoluteBoneTransformsTo(transforms);

                position = new Vector3();
                position = ai.Position;
                // Starts from the top of the avatar: its position raised by Height times Scale.
                position.Y += ai.Description.Height * ai.Scale;
                float numberRadius = number.Meshes[0].BoundingSphere.Radius;

                // DrawModel later multiplies the position by 0.1. With ai.Scale 1 and Position.Y
                // 0, X and Z end up on the avatar and Y ends at Height × (1 + 0.1 × digit radius).
                position.X = position.X * (ai.Scale / scaleNumber);
                position.Y = position.Y * (ai.Scale / scaleNumber + numberRadius);
                position.Z = position.Z * (ai.Scale / scaleNumber);
                DrawModel(transforms, number, Vector3.Zero, position, scaleNumber);
                i++;
            }
        }
        #endregion

        /// <summary>
        /// Adds coinValue cash for every gold coin and BADDEBTVALUE debt for every red coin whose
        /// sphere meets the player's sphere, removing each one. Several coins can be collected in
        /// one call.
        /// </summary>
        private void CheckCollisions(ref AvatarDude player)
        {
            BoundingSphere playerSphere = player.PlayerSphere;

            // check for coin collisions
            for (int i = 0; i < coins.Count; i++)
            {
                // The pickup sphere is the first mesh's bounding radius scaled by COINSCALE,
                // centred on the coin's position.
                BoundingSphere collectibleSphere = new BoundingSphere(coins[i].Position, coin.Meshes[0].BoundingSphere.Radius * COINSCALE);
                if (playerSphere.Intersects(collectibleSphere))
                {
                    player.Cash += coinValue;
                    ScreenManager.SoundBank.PlayCue("coin");
                    coins.RemoveAt(i);
                    // Stepping back after RemoveAt makes the next pass check the coin that slid
                    // into this index.
                    i--;
                }
            }

            // check debt collisions
            for (int i = 0; i < rCoins.Count; i++)
            {
                // Red coins use their own model's radius, scaled the same way.
                BoundingSphere debtSphere = new BoundingSphere(rCoins[i].Position, rCoin.Meshes[0].BoundingSphere.Radius * COINSCALE);
                if (playerSphere.Intersects(debtSphere))
                {
                    player.Debt += BADDEBTVALUE;
                    ScreenManager.SoundBank.PlayCue("coin");
                    rCoins.RemoveAt(i);
                    // Steps back for the same reason as the gold coin loop.
                    i--;
                }
            }
        }
        #endregion
    }
}
