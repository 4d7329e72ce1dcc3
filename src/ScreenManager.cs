/*
 * Runs the game's stack of screens as an XNA drawable component, and holds the shared audio,
 * fonts, textures, models and park layout that those screens read. Initialize opens the XACT audio
 * engine and banks. LoadContent then loads the shared assets and the scene through LoadAssets, and
 * after that loads any screens already added. Each Update advances the trial timer, builds the
 * player's running avatar once and reads input. It then updates screens from topmost down, so only
 * the first active screen gets input and screens below an active non-popup learn they are covered.
 * Draw paints visible screens bottom first and lays a trial countdown over them, while AddScreen
 * and RemoveScreen load or unload a screen's content once the manager is initialized.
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
using CustomAvatarAnimation;

namespace AvatarCashDash
{
    /// <summary>
    /// Screens reach the shared fields below through the ScreenManager reference that AddScreen
    /// gives them, and screens loaded by the loop at the end of LoadContent find those fields
    /// already filled.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        /// <summary>
        /// How long the trial version of the game should last. (Trial minutes / seconds)
        /// </summary>
        public const float TRIALTIME = 300.0f; //5 minutes
        /// <summary>
        /// Number of crowd avatars AddCrowdDudes builds; only indices 0 to 4 have a set position
        /// and animation there.
        /// </summary>
        private const int CROWDDUDES = 5;
        /// <summary>
        /// These bounds go to Random.Next in RandomVector3 and RandomRotation, and Random.Next's
        /// upper bound is exclusive, so X, Z and the Y rotation come out as whole numbers from -10
        /// to 9.
        /// </summary>
        public const int MINX = -10;
        public const int MAXX = 10;
        public const int MINZ = -10;
        public const int MAXZ = 10;
        public const int MINROT = -10;
        public const int MAXROT = 10;
        public const float MINZOOM = 5.0f;
        public const float MAXZOOM = 30.0f;

        public Texture2D BlankTexture
        {
            get { return blankTexture; }
        }

        /// <summary>
        /// Gold coin Object3D placed at the origin with scale 0.25, built in LoadContent from the
        /// same asset as MenuCoinModel.
        /// </summary>
        private Object3D coinModel;
        public Object3D CoinModel
        {
            get { return coinModel; }
        }

        /// <summary>
        /// Master list with the bottom screen first; the last entry is topmost, so Update pops it
        /// first and Draw paints it last.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// Scratch copy rebuilt at the start of every Update, so screens added or removed by
        /// another screen's update don't change the walk under way; RemoveScreen also drops screens
        /// from it.
        /// </summary>
        List<GameScreen> screensToUpdate = new List<GameScreen>();
        public string[] MaleNames = 
        {
            "Frank Lee",
            "Telly Vision",
            "Carl Board",
            "Hank A Chief",
            "Cofe Mug",
            "Jammie Dodger",
            "Phil Terr",
            "Barry Cade",
            "Al Fresco",
            "Bill Board",
            "Bill Ding",
            "Brock Lee",
            "Dan Druff",
            "Don Key",
            "Earl E Bird",
            "Jed Dye",
            "Joe Kerr",
            "Lou Zar",
            "Pepe Roni",
            "Phil Rupp",
            "Ray Gunn",
            "Ray Zenz",
            "Rick Shaw",
            "Sonny Day",
            "Tad Moore",
            "Tad Pohl",
            "Fizzy Hornet",
        };

        public string[] FemaleNames =
        {
            "May Anne Aze",
            "May Din China",
            "Julie Duty",
            "Ali Katt",
            "Eileen Dover",
            "Cara Van",
            "Ella Vader",
            "Iona Ford",
            "Jo King",
            "Joy Rider",
            "Kerry Oki",
            "May Day",
            "Sue Flay",
            "Terry Bull",
            "Misty Cupp",
            "May Read",
            "Dusty Carr", 
            "Mary Gold",
            "Annie Key",
            "Sybil Rights",
            "Anne Teak",
            "Annie Howe",
            "Barb E Dahl",
            "Brooke Trout",
            "Crystal Ball", 
            "Holly Day",
        };

        /// <summary>
        /// Refreshed once per Update before any screen runs, and passed to at most one screen per
        /// frame, the first active one found from the top.
        /// </summary>
        InputState input = new InputState();

        //the button textures used in the menus
        private Texture2D smallA;
        private Texture2D smallB;
        private Texture2D smallX;
        private Texture2D smallY;
        private Texture2D smallRB;
        private Texture2D smallLB;
        private Texture2D smallBack;
        private Texture2D smallStart;

        private Texture2D messageBox;
        
        private Settings gameSettings = new Settings();
        /// <summary>
        /// Initialized in Initialize before base.Initialize, so it is ready before LoadContent
        /// runs.
        /// </summary>
        private ButtonConfig buttonConfig = new ButtonConfig();

        public PlayerScores PlayerScores = new PlayerScores();

        /// <summary>
        /// Filled once with CROWDDUDES avatars by AddCrowdDudes, called from LoadContent.
        /// </summary>
        public List<AvatarDude> CrowdDudes = new List<AvatarDude>();
        /// <summary>
        /// Filled by LoadAssets with ten models, where index i holds the model loaded from the
        /// asset named i.
        /// </summary>
        public List<Model> Numbers = new List<Model>();
        private SpriteBatch spriteBatch; // used for drawing the loading screen
        private SpriteFont font; // used for drawing the loading screen
        private Texture2D blankTexture; //helps show background
        /// <summary>
        /// Raised only at the end of Initialize; until then AddScreen skips loading and
        /// RemoveScreen skips unloading, leaving loading to the loop in LoadContent.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// When true, every Update ends by writing the current screen list to the trace output.
        /// </summary>
        private bool traceEnabled;
        /// <summary>
        /// Must be set through Graphics before LoadContent, which reads its device to cache the
        /// viewport; ViewPortRect reads it on every call too.
        /// </summary>
        private GraphicsDeviceManager graphics;
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }
        public SpriteFont Font
        {
            get { return font; }
        }
        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        public bool IsSettingsLoaded;

        //the title safe viewport we will create for moving between high and low resolutions
        Viewport origViewport;
        Viewport newViewport;
        public Viewport ViewPort
        {
            // Reads the live device viewport on each call, unlike OrigViewport, which is the copy
            // taken once in LoadContent.
            get { return GraphicsDevice.Viewport; }
        }
        public Viewport OrigViewport 
            {   get { return origViewport;} 
                set {origViewport = value;} 
            }

        public Viewport NewViewport
        {
            get { return newViewport; }
            set { newViewport = value; }
        }
 
        //store the size of the original viewport for the title safe area
        Rectangle origViewportRect;
        public Rectangle OrigViewportRect
        {
            get { return origViewportRect; }
            set { origViewportRect = value; }
        }
        //store the size of the original viewports's title safe area
        Rectangle origTitleSafeArea;

        public Rectangle OrigTitleSafeArea
        {
            get { return origTitleSafeArea; }
            set { origTitleSafeArea = value; }
        }

        /// <summary>
        /// Settings that MUST be made global
        /// </summary>
        public Settings GameSettings
        {
            get { return gameSettings; }
            set { gameSettings = value; }
        }

        public ButtonConfig ButtonConfig
        {
            get { return buttonConfig; }
            set { buttonConfig = value; }
        }

        //XNA audio playback for in-game sound effects
        public AudioEngine AudioEngine; //creates an environment to play audio
        public WaveBank WaveBank; //container for wave data from the sound file
        public SoundBank SoundBank; //container for cue data from the audio file
        
        public Song ThemeMusic; //theme song (non-ingame)
        public Song InGameMusic; //music while playing

        /// <summary>
        /// Both are fetched by name in Initialize, and SetSFXVolume sets them together, so it needs
        /// Initialize to have run first.
        /// </summary>
        private AudioCategory defaultCategory;
        private AudioCategory sfxCategory;

        public bool ScoringExplained;
        public bool ScoringActive;

        public GraphicsDeviceManager Graphics
        {
            get { return graphics; }
            set { graphics = value; }
        }
        public Rectangle ViewPortRect
        {
            // Built at (0,0) from the device viewport's width and height, so it drops the
            // viewport's X and Y offset, which OrigViewportRect keeps.
            get { return new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height); }
        }

        public Texture2D SelectedTex; //the image to draw when a menu selection is highlighted
        public Texture2D NotSelectedTex; // image to draw when a menu selection is not highlighted
        public Texture2D SmallA
        {
            get { return smallA; }
        }
        public Texture2D SmallB
        {
            get { return smallB; }
        }
        public Texture2D SmallX
        {
            get { return smallX; }
        }
        public Texture2D SmallY
        {
            get { return smallY; }
        }
        public Texture2D SmallRB
        {
            get { return smallRB; }
        }
        public Texture2D SmallLB
        {
            get { return smallLB; }
        }
        public Texture2D SmallBack
        {
            get { return smallBack; }
        }
        public Texture2D SmallStart
        {
            get { return smallStart; }
        }
        public Texture2D MessageBox
        {
            get { return messageBox; }
        }

        public Texture2D BackgroundTexture; //background of the menu screen
        public Texture2D ScrollingBackgroundTex; //the background used during the game (has a skyline and
        //sections of clouds that can scroll across the screen)
        public Texture2D ACDLogo; //the ACD logo

        public SpriteFont Font70; //the large bodied font used during the game sessions
        public Model MenuCoinModel;

        public AvatarDude RunningDude;
        /// <summary>
        /// Slot 0 holds the faint clip and slot 1 the run clip; Update builds RunningDude's players
        /// from the same slots, so the indices must stay matched.
        /// </summary>
        public CustomAvatarAnimation.CustomAvatarAnimationData[] CustomAnimationData; //data for the additional faint animation
        /// <summary>
        /// Grows only while Guide.IsTrialMode is true, and is compared with TRIALTIME in Update to
        /// end the trial and in Draw to show the countdown.
        /// </summary>
        public float ElapsedTrialTime; //tracks how long the trial game has been running
        public bool TrialOver; //indicates whether the trial period on this game has expired

        public List<CoinStats> Coins = new List<CoinStats>(); //the normal coins, 5 points each, fall from the sky regularly during the game
        public List<CoinStats> RCoins = new List<CoinStats>(); //red coins are super-coins, worth 25 points, and infrequent

        System.Random random = new System.Random();
        public Model Coin; //the normal coin
        public Model RCoin; //the red coin

        //Game Objects
        public Object3D Floor;
        public Object3D BackGround;
        public Object3D Swings;
        public Object3D Roundabout;
        public Object3D Bin;
        public Object3D Lamppost;
        public Object3D Bench;
        public Object3D Tree1;
        public Object3D Tree2;
        public Object3D Tree3;

        //roundabout shadow
        public Object3D RoundAboutShadow;
        //and an almost invisible oblong shadow for the bench
        public Object3D BenchShadow;
        //it is needed to prevent shadow-bleed ruining the final effect
        //additional samller green benches don't need shadows

        public List<Object3D> FencePanels = new List<Object3D>();
        /// <summary>
        /// Each placement list goes with one Object3D template above; the template holds model and
        /// scale, and LoadAssets sets its Position to the list's first entry.
        /// </summary>
        public List<Vector3> BinPositions = new List<Vector3>();
        public List<Vector3> LampPositions = new List<Vector3>();
        public List<Vector3> BenchPositions = new List<Vector3>();
        /// <summary>
        /// Parallel to BenchPositions: entry i is the Y rotation in radians for bench i, so the two
        /// lists must always be appended together.
        /// </summary>
        public List<float> BenchYRotations = new List<float>();
        public List<Vector3> Tree1Positions = new List<Vector3>();
        public List<Vector3> Tree2Positions = new List<Vector3>();
        public List<Vector3> Tree3Positions = new List<Vector3>();
        /// <summary>
        /// Each entry pairs a position with a Tree value from 0 to 2 picked at random in LoadTrees.
        /// </summary>
        public List<TreeCluster> TreeCluster1Positions = new List<TreeCluster>();
        public List<Vector3> TreeClusters = new List<Vector3>();


        //Podiums
        public Object3D Pedestal1;
        public Object3D Pedestal2;
        public Object3D Pedestal3;
        public Object3D Pedestal4;

        //Animations
        public CustomAvatarAnimationData RunAnimation;
        public CustomAvatarAnimationData WalkAnimation;
        public TickerTapeTextured TickerTape;

        ContentManager content;

        public ScreenManager(Game game) : base(game) {}

        /// <summary>
        /// Opens the XACT engine, wave bank and sound bank from fixed content paths and fetches the
        /// two categories that SetSFXVolume adjusts.
        /// </summary>
        public override void Initialize()
        {
            AudioEngine = new AudioEngine("Content\\Assets\\Audio\\audio.xgs");
            WaveBank = new WaveBank(AudioEngine, "Content\\Assets\\Audio\\wb.xwb");
            SoundBank = new SoundBank(AudioEngine, "Content\\Assets\\Audio\\sb.xsb");
            defaultCategory = AudioEngine.GetCategory("Default");
            sfxCategory = AudioEngine.GetCategory("SoundFX");

            buttonConfig.Initialize();

            // isInitialized is set only after base.Initialize, so screens added before this point
            // get their content from the loop at the end of LoadContent rather than from
            // AddScreen, and are not loaded twice.
            base.Initialize();
            isInitialized = true;
        }

        protected override void LoadContent()
        {
            // content must be set before LoadAssets, LoadTrees and LoadFencePanels run, since they
            // all load through it.
            content = Game.Content;
            spriteBatch = new SpriteBatch(GraphicsDevice); //for our loadingscreen
            // The argument is a percentage: 20 becomes MediaPlayer.Volume 0.2.
            SetMusicVolume(20.0f);
            ThemeMusic = content.Load<Song>("Assets\\Audio\\Wavs\\Happy Boy Theme");
            InGameMusic = content.Load<Song>("Assets\\Audio\\Wavs\\Corncob");
            // The theme starts only when no song is active, so a song that is already playing
            // keeps going.
            if (MediaPlayer.Queue.ActiveSong == null)
            {
                MediaPlayer.Play(ThemeMusic);
            }

            SelectedTex = content.Load<Texture2D>("Assets\\other\\textbox_lit");
            NotSelectedTex = content.Load<Texture2D>("Assets\\other\\textbox_unlit");
            Font70 = content.Load<SpriteFont>("Assets\\fonts\\calibri70");
            MenuCoinModel = content.Load<Model>("Assets\\3DModels\\coins\\gold_coin");

            BackgroundTexture = content.Load<Texture2D>("Assets\\backgrounds\\MenuBackground");
            ScrollingBackgroundTex = content.Load<Texture2D>("Assets\\backgrounds\\park_scene");
            ACDLogo = content.Load<Texture2D>("Assets\\Splash\\ACD_logo");

            font = content.Load<SpriteFont>("Assets\\fonts\\calibri24");
            blankTexture = content.Load<Texture2D>("Assets\\textures\\blank");

            smallA = content.Load<Texture2D>("Assets\\buttons\\A");
            smallB = content.Load<Texture2D>("Assets\\buttons\\B");
            smallX = content.Load<Texture2D>("Assets\\buttons\\X");
            smallY = content.Load<Texture2D>("Assets\\buttons\\Y");
            smallLB = content.Load<Texture2D>("Assets\\buttons\\LB");
            smallRB = content.Load<Texture2D>("Assets\\buttons\\RB");
            smallBack = content.Load<Texture2D>("Assets\\buttons\\back");
            smallStart = content.Load<Texture2D>("Assets\\buttons\\start");

            messageBox = content.Load<Texture2D>("Assets\\messageBox");
            coinModel = new Object3D();
            coinModel.Model = content.Load<Model>("Assets\\3DModels\\coins\\gold_coin");
            coinModel.Position = Vector3.Zero;
            coinModel.Scale = 0.25f;

            // The array holds exactly these two clips; Update reads both slots when it builds
            // RunningDude, so they must be filled before the first Update.
            CustomAnimationData = new CustomAvatarAnimation.CustomAvatarAnimationData[2];
            CustomAnimationData[1] = content.Load<CustomAvatarAnimationData>("Assets\\avataranimations\\Run");
            CustomAnimationData[0] = content.Load<CustomAvatarAnimationData>("Assets\\avataranimations\\Faint");

            //cache the viewport
            origViewport = graphics.GraphicsDevice.Viewport;
            //cache the titlesafe area
            origTitleSafeArea = graphics.GraphicsDevice.Viewport.TitleSafeArea;
            //convert it to a rect and save it for later
            origViewportRect = new Rectangle(origViewport.X, origViewport.Y, origViewport.Width, origViewport.Height);
            // Appends CROWDDUDES avatars on each call, so it must run only once per load.
            AddCrowdDudes();

            // LoadAssets runs before the screen loop so screens find the park scene, coins,
            // numbers and podiums already loaded.
            LoadAssets();

            // Loads the screens added before initialization; screens added later are loaded by
            // AddScreen instead.
            foreach (GameScreen screen in screens)
                screen.LoadContent();
        }

        /// <summary>
        /// Releases each screen's content but leaves the screens in the list.
        /// </summary>
        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        public override void Update(GameTime gameTime)
        {
            //for trial games X amount of seconds is allowed before automatically
            //directing the use to the trial-over screen
            if (Guide.IsTrialMode)
            {
                // Real frame time is added only in trial mode; at 60 frames per second each frame
                // adds about 0.0167, so 300 is reached after about 18,000 frames.
                ElapsedTrialTime += (float) gameTime.ElapsedGameTime.TotalSeconds;
                // The TrialOver latch lets the trial-over screen load once; without it every frame
                // past TRIALTIME would start another load.
                if (ElapsedTrialTime >= TRIALTIME && !TrialOver)
                { 
                    //trial is over, so move to the trial-over screen
                    TrialOver = true;
                    LoadingScreen.Load(this, true, null, new TrialOverScreen());
                }
            }
            else if (!TrialOver)
            {
                // Outside trial mode the flag is latched true on the first frame, so the trial
                // branch's check on TrialOver never passes afterwards.
                TrialOver = true; //this is in case of subsequent buy games
            }

            //give the player an avatar to show if he has no avatar
            if (RunningDude == null)
            {
                // RunningDude is built on the first Update that finds it null, from the first
                // signed-in gamer whose avatar has a description, or from a random avatar when
                // none does; it needs CustomAnimationData from LoadContent.
                byte[] avatarDescription = null;
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    if (gamer.Avatar.Description != null)
                    {
                        avatarDescription = gamer.Avatar.Description;
                        break;
                    }
                }
                if (avatarDescription == null)
                    avatarDescription = AvatarDescription.CreateRandom().Description;
                RunningDude = new AvatarDude("Running Dude", Vector3.Zero, new AvatarDescription(avatarDescription));
                // Each player is built from the clip in the matching slot of CustomAnimationData,
                // so the run player sits at index 1 and the faint player at index 0.
                RunningDude.CustomAnimations[1] = new CustomAvatarAnimationPlayer(CustomAnimationData[1].Name, CustomAnimationData[1].Length, CustomAnimationData[1].Keyframes);
                RunningDude.CustomAnimations[0] = new CustomAvatarAnimationPlayer(CustomAnimationData[0].Name, CustomAnimationData[0].Length, CustomAnimationData[0].Keyframes);
                RunningDude.Scale = 1.0f;
                RunningDude.CurrentType = AnimationType.Run;
                RunningDude.Renderer.LightDirection = new Vector3(0, 0, 0);
                RunningDude.Renderer.LightColor = new Vector3(0, 0, 0);
                RunningDude.Renderer.AmbientLightColor = new Vector3(-1000000, -1000000, -1000000);
            }

            // Read the keyboard and gamepad.
            input.Update();

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();
            // Copies the master list so the walk below sees a fixed set of screens for this frame.
            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            // Starts true when the game window is not active, so every screen is still updated but
            // none gets input that frame.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                // Taking from the end walks the screens from topmost to bottom.
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // For [A, B, C] with C a popup and all active: C is updated first and gets input
                // without covering; B is updated with focus taken and not covered, then sets
                // covered; A is updated covered and without focus. Screens that are transitioning
                // off or hidden neither take input nor cover others.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        // Only this screen reads input this frame; raising the flag passes
                        // otherScreenHasFocus as true to every screen below it.
                        screen.HandleInput(input, gameTime);
                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
                        
            // Print debug trace?
            if (traceEnabled)
                TraceScreens();
            // XACT needs AudioEngine.Update called regularly for cues to play and stop; calling it
            // after the screens picks up any cues they changed this frame.
            AudioEngine.Update(); //required by all playable XNA audio
        }

        /// <summary>
        /// Joins the screens' type names in list order, bottom first, with ", " and writes them as
        /// one trace line per call.
        /// </summary>
        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);

            System.Diagnostics.Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
        }

        /// <summary>
        /// Screens are painted in list order, bottom first, so each later screen draws over the
        /// ones before it; hidden screens are skipped.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            //now draw the game screen
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;
                screen.Draw(gameTime);
            }

            // The countdown shows while the truncated remaining time is zero or more; the cast
            // truncates toward zero, so 300.5 seconds elapsed gives (int)(-0.5) = 0 and still
            // shows "Trial Left: 0(s)", while 301.2 gives -1 and hides it.
            if (Guide.IsTrialMode && (int)(TRIALTIME - ElapsedTrialTime) >= 0)
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                String trialLeft = String.Format("Trial Left: {0}(s)", (int)(TRIALTIME - ElapsedTrialTime));
                // X is the right edge of TitleSafeArea minus the text width, so the text ends at
                // that edge; with the area at X 64, width 1152 and text 200 wide it starts at
                // 1016. Y is the area's top.
                Vector2 size = new Vector2(ViewPort.TitleSafeArea.X + ViewPort.TitleSafeArea.Width - font.MeasureString(trialLeft).X,
                                            ViewPort.TitleSafeArea.Y);
                spriteBatch.DrawString(font, trialLeft, size, Color.Red);
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Builds CROWDDUDES random avatars and sets each one's position and animation from its
        /// index; the placed avatars are only appended to CrowdDudes.
        /// </summary>
        private void AddCrowdDudes()
        {
            Vector3 position = Vector3.Zero;
            for (int i = 0; i < CROWDDUDES; i++)
            {
                AvatarDescription avatar = AvatarDescription.CreateRandom();
                string name = "";
                AvatarDude dude;

                // Positions are fixed per index; if CROWDDUDES were raised above 5, the default
                // case would stack the extra avatars at the origin.
                switch (i)
                {
                    case 0: position = new Vector3(5.9538217f, -3.7870896f, 0.0f); break;
                    case 1: position = new Vector3(7.3235292f, -4.1790032f, 0.0f); break;
                    case 2: position = new Vector3(5.155523f, -4.3966837f, 0.0f); break;
                    case 3: position = new Vector3(3.3709822f, -3.0798714f,0.0f); break;
                    case 4: position = new Vector3(6.731818f, -2.792887f,0.0f); break;
                    default: position = Vector3.Zero; break;
                }
                // Every crowd avatar gets an empty name, the same true fourth argument and, on the
                // next line, the same rotation (0, 3, 0).
                dude = new AvatarDude(name, position, avatar, true);
                dude.Rotation = new Vector3(0, 3, 0);
                
                // Indices 0 to 2 get the three celebrate animations and indices 3 and 4 wave; with
                // no default case, any further index keeps AvatarDude's own CurrentType.
                switch (i)
                {
                    case 0: dude.CurrentType = AnimationType.Celebrate1; break;
                    case 1: dude.CurrentType = AnimationType.Celebrate2; break;
                    case 2: dude.CurrentType = AnimationType.Celebrate3; break;
                    case 3: dude.CurrentType = AnimationType.Wave; break;
                    case 4: dude.CurrentType = AnimationType.Wave; break;
                    
                }

                CrowdDudes.Add(dude);
            }
        }

        /// <summary>
        /// Takes a percentage from 0 to 100 and divides it by 100 for MediaPlayer.Volume; 20 gives
        /// 0.2.
        /// </summary>
        public void SetMusicVolume(float musicVolume)
        {
            MediaPlayer.Volume = musicVolume / 100.0f;
        }

        /// <summary>
        /// Uses the same percentage scale as music, applied to both XACT categories at once; 50
        /// sets each to 0.5.
        /// </summary>
        public void SetSFXVolume(float sfxVolume)
        {
            defaultCategory.SetVolume(sfxVolume / 100.0f);
            sfxCategory.SetVolume(sfxVolume / 100.0f);
        }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            // The screen is tied to this manager and its controlling player, and IsExiting is
            // cleared before it joins the list.
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            // Before initialization, the screen's content is left to the loop in LoadContent, so
            // each screen loads once.
            if (isInitialized)
            {
                screen.LoadContent();
            }

            // The new screen goes at the end, so it becomes the topmost: first to be offered input
            // in Update and last to be drawn.
            screens.Add(screen);
        }

        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                // Content is unloaded only after initialization, and it is unloaded even if the
                // screen turns out not to be in the list.
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // Taking the screen out of the scratch list as well stops a screen removed during
            // Update from being updated later in the same frame.
            screensToUpdate.Remove(screen);
        }

        public GameScreen[] GetScreens()
        {
            // Returns a copy, so callers can add or remove screens while looping over the result.
            return screens.ToArray();
        }

        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            // The current viewport's size is used at (0,0), the same area as ViewPortRect.
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // With NonPremultiplied blending the alpha is applied as is: 0 leaves the frame
            // unchanged, 255 covers it with black, and 128 blends about half black over what is
            // already drawn.
            spriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color(0, 0, 0, alpha));

            spriteBatch.End();
        }

        /// <summary>
        /// Builds the park scene, coins, digit models and podiums from content, which LoadContent
        /// must set first; each call appends to the placement lists, so a second call would double
        /// every entry.
        /// </summary>
        public void LoadAssets()
        {
            //ticker tape
            TickerTape = new TickerTapeTextured(content.Load<Texture2D>("Assets\\splash\\ACD_logo"), new Vector2(1290, GraphicsDevice.Viewport.TitleSafeArea.Y + GraphicsDevice.Viewport.TitleSafeArea.Height));
            LoadFencePanels();

            RunAnimation = content.Load<CustomAvatarAnimationData>("Assets\\avataranimations\\Run");
            WalkAnimation = content.Load<CustomAvatarAnimationData>("Assets\\avataranimations\\Walk");
            
            Floor = new Object3D();
            Floor.Model = content.Load<Model>("Assets\\3DModels\\park\\acd_park_floor_v3");
            Floor.Position = new Vector3(0.0f, -0.225f, 6.4246182f);
            Floor.Scale = 2.0f;

            BackGround = new Object3D();
            BackGround.Model = content.Load<Model>("Assets\\3DModels\\park\\park_background_v2");
            BackGround.Position = new Vector3(0.6681913f, 5.783425f, -36.435524f);
            BackGround.Scale = 1.25f;

            Swings = new Object3D();
            Swings.Model = content.Load<Model>("Assets\\3DModels\\park\\swings");
            Swings.Position = new Vector3(-18.643763f, 1.139308f, -10.548773f);
            Swings.Scale = .125f;

            Roundabout = new Object3D();
            Roundabout.Model = content.Load<Model>("Assets\\3DModels\\park\\roundabout");
            Roundabout.Position = new Vector3(16.921465f, 1.0168303f, -10.805156f);
            Roundabout.Scale = .125f;

            RoundAboutShadow = new Object3D();
            RoundAboutShadow.Model = content.Load<Model>("Assets\\3DModels\\park\\circular_shadow");
            RoundAboutShadow.Position = new Vector3(15.964588f, 0.0f, -8.793588f);
            RoundAboutShadow.Scale = .25f;

            Bin = new Object3D();
            Bin.Model = content.Load<Model>("Assets\\3DModels\\park\\bin");
            Bin.Position = new Vector3(-.5508284f, .9541242f, -16.070435f);
            Bin.Scale = 0.0625f;
            // The bin template's position repeats the first of the three bin positions listed
            // here.
            Vector3 position = new Vector3(-.5508284f, .9541242f, -16.070435f);
            BinPositions.Add(position);
            position = new Vector3(17.965658f, .9541242f, 3.6356452f);
            BinPositions.Add(position);
            position = new Vector3(.8712064f, .9541242f, 15.708947f);
            BinPositions.Add(position);


            Lamppost = new Object3D();
            Lamppost.Model = content.Load<Model>("Assets\\3DModels\\park\\lamp_post");
            Lamppost.Position = new Vector3(-9.926614f, 1.9184709f, -13.988709f);
            Lamppost.Scale = .125f;
            // Four lamps at one height, using two X values and two Z values, which places them at
            // the corners of a rectangle.
            Vector3 position1 = new Vector3(-9.926614f, 1.9184709f, -13.988709f);
            LampPositions.Add(position1);
            position1 = new Vector3(9.434516f, 1.9184709f, -13.988709f);
            LampPositions.Add(position1);
            position1 = new Vector3(9.434516f, 1.9184709f, 14.539306f);
            LampPositions.Add(position1);
            position1 = new Vector3(-9.926614f, 1.9184709f, 14.539306f);
            LampPositions.Add(position1);
            

            Bench = new Object3D();
            Bench.Model = content.Load<Model>("Assets\\3DModels\\park\\park_bench");
            Bench.Position = new Vector3(18.179373f, .43821162f, -1.1040875f);
            Bench.Scale = .125f;
            //a shadow for the bench (unlike other decorative objects, for some reason the shadow bleeds out here
            BenchShadow = new Object3D();
            BenchShadow.Model = content.Load<Model>("Assets\\3DModels\\park\\oblong_shadow");
            BenchShadow.Position = new Vector3(18.179373f, .43821162f, -1.1040875f);
            BenchShadow.Scale = .075f;

            // The first two benches sit at X 18.18 turned -90 degrees, and the last two sit at Z
            // 15.27 turned 180 degrees; each position is added with its rotation so the lists stay
            // index-matched.
            Vector3 position2 = new Vector3(18.179373f, .43821162f, -1.1040875f);
            BenchPositions.Add(position2);
            BenchYRotations.Add(MathHelper.ToRadians(-90));
            position2 = new Vector3(18.179373f, .43821162f, 1.4117361f);
            BenchPositions.Add(position2);
            BenchYRotations.Add(MathHelper.ToRadians(-90));
            position2 = new Vector3(-3.2874422f, .43821162f, 15.266544f);
            BenchPositions.Add(position2);
            BenchYRotations.Add(MathHelper.ToRadians(180));
            position2 = new Vector3(-.9513287f, .43821162f, 15.266544f);
            BenchPositions.Add(position2);
            BenchYRotations.Add(MathHelper.ToRadians(180));

            LoadTrees();

            Coin = content.Load<Model>("Assets\\3DModels\\coins\\gold_coin");
            RCoin = content.Load<Model>("Assets\\3DModels\\coins\\red_coin");
            // Loads assets "0" to "9", so Numbers[7] is the model for digit 7 and a digit value
            // can index the list directly.
            for (int i = 0; i < 10; i++)
            {
                Numbers.Add(content.Load<Model>("Assets\\3DModels\\numbers\\" + i)); //load the numbers 0 to 9 as separate models
            }

            //The Podiums
            Pedestal1 = new Object3D();
            Pedestal1.Model = content.Load<Model>("Assets\\3DModels\\podiums\\podium_2");
            Pedestal1.Scale = 0.25f;
            Pedestal1.Position = new Vector3(-6.5f, -2.5133057f, 0f);

            Pedestal2 = new Object3D();
            Pedestal2.Model = content.Load<Model>("Assets\\3DModels\\podiums\\podium_2");
            Pedestal2.Scale = 0.25f;
            Pedestal2.Position = new Vector3(-2f, -2.5133057f, 0f);

            Pedestal3 = new Object3D();
            Pedestal3.Model = content.Load<Model>("Assets\\3DModels\\podiums\\podium_2");
            Pedestal3.Scale = 0.25f;
            Pedestal3.Position = new Vector3(2f, -2.5133057f, 0f);

            Pedestal4 = new Object3D();
            Pedestal4.Model = content.Load<Model>("Assets\\3DModels\\podiums\\podium_2");
            Pedestal4.Scale = 0.25f;
            Pedestal4.Position = new Vector3(6.5f, -2.5133057f, 0f);
        }

        /// <summary>
        /// Sets up three tree templates, each with three listed positions at the same height, and
        /// then the random clusters and the far-back cluster positions.
        /// </summary>
        private void LoadTrees()
        {
            Tree1 = new Object3D();
            Tree1.Model = content.Load<Model>("Assets\\3DModels\\park\\tree_1");
            Tree1.Position = new Vector3(-20.621134f, .9541242f, -17.825478f);
            Tree1.Scale = .3f;

            Vector3 position3 = new Vector3(-20.621134f, .9541242f, -17.825478f);
            Tree1Positions.Add(position3);
            position3 = new Vector3(-23.730745f, .9541242f, -3.0001707f);
            Tree1Positions.Add(position3);
            position3 = new Vector3(24.313774f, .9541242f, -16.070435f);
            Tree1Positions.Add(position3);

            Tree2 = new Object3D();
            Tree2.Model = content.Load<Model>("Assets\\3DModels\\park\\tree_2");
            Tree2.Position = new Vector3(-24.39435f, .9541242f, -11.473579f);
            Tree2.Scale = .3f;
            
            Vector3 position4 = new Vector3(-24.39435f, .9541242f, -11.473579f);
            Tree2Positions.Add(position4);
            position4 = new Vector3(24.355986f, .9541242f, -6.297367f);
            Tree2Positions.Add(position4);
            position4 = new Vector3(6.7120724f , .9541242f, -16.59273f);
            Tree2Positions.Add(position4);

            Tree3 = new Object3D();
            Tree3.Model = content.Load<Model>("Assets\\3DModels\\park\\tree_3");
            Tree3.Position = new Vector3(-12.177666f, .9541242f, -17.275894f);
            Tree3.Scale = .3f;

            Vector3 position5 = new Vector3(-12.177666f, .9541242f, -17.275894f);
            Tree3Positions.Add(position5);
            position5 = new Vector3(-2.3698347f, .9541242f, -17.753126f);
            Tree3Positions.Add(position5);
            position5 = new Vector3(15.31709f, .9541242f, -16.949486f);
            Tree3Positions.Add(position5);

            TreeCluster cluster = new TreeCluster();
            cluster = new TreeCluster();
            cluster.Position = new Vector3(1.664278f, .9541242f, -2.82216f);
            // random.Next(3) returns 0, 1 or 2, drawn again each time LoadTrees runs, so the
            // cluster contents can change from run to run.
            cluster.Tree = random.Next(3);
            TreeCluster1Positions.Add(cluster);

            cluster = new TreeCluster();
            cluster.Position = new Vector3(-3.457202f, .9541242f, 6.218663f);
            cluster.Tree = random.Next(3);
            TreeCluster1Positions.Add(cluster);

            cluster = new TreeCluster();
            cluster.Position = new Vector3(4.891438f, .9541242f, 1.212517f);
            cluster.Tree = random.Next(3);
            TreeCluster1Positions.Add(cluster);

            cluster = new TreeCluster();
            cluster.Position = new Vector3(2.977573f, .9541242f, 3.456122f);
            cluster.Tree = random.Next(3);
            TreeCluster1Positions.Add(cluster);

            cluster = new TreeCluster();
            cluster.Position = new Vector3(0.0f, .9541242f, -5.198168f);
            cluster.Tree = random.Next(3);
            TreeCluster1Positions.Add(cluster);

            //Tree clusters
            TreeClusters.Add(new Vector3(-23.49931f, .0f, -25.94019f));
            TreeClusters.Add(new Vector3(-6.050838f, .0f, -27.688196f));
            TreeClusters.Add(new Vector3(7.611887f, .0f, -29.14082f));
            TreeClusters.Add(new Vector3(21.80856f, .0f, -26.40414f));

        }

        /// <summary>
        /// Appends 31 fence panels to FencePanels; every panel sits at height 1 with scale 0.125
        /// and differs from the others only in position and rotation.
        /// </summary>
        private void LoadFencePanels()
        {
            // Loaded once and assigned to every panel, so each Object3D carries only its own
            // placement.
            Model fenceModel = content.Load<Model>("Assets\\3DModels\\park\\park_fence");
            Object3D parkFence;

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(15.07003f, 1f, 0.4000002f);
            parkFence.Rotation = -1.570795f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);
            
            
            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-14.78004f, 1f, -1.799998f);
            parkFence.Rotation = -1.658062f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);
         
            
            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-14.29004f, 1f, -4.730014f);
            parkFence.Rotation = -1.832595f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);
         

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-13.03002f, 1f, -7.340032f);
            parkFence.Rotation = -2.181661f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-11.28002f, 1f, -9.630038f);
            parkFence.Rotation = -2.268928f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-9.100005f, 1f, -11.67004f);
            parkFence.Rotation = -2.530727f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);
            
            
            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-6.359991f, 1f, -13.26004f);
            parkFence.Rotation = -2.70526f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);
         

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-3.309989f, 1f, -14.25004f);
            parkFence.Rotation = -2.967059f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-0.1700009f, 1f, -14.55004f);
            parkFence.Rotation = -3.141593f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(2.279999f, 1f, -14.44004f);
            parkFence.Rotation = -3.228859f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(5.150002f, 1f, -13.75003f);
            parkFence.Rotation = -3.577924f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);
            
            
            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(7.750011f, 1f, -12.35003f);
            parkFence.Rotation = -3.752458f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);
            

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(10.00002f, 1f, -10.46002f);
            parkFence.Rotation = -3.926991f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(11.95003f, 1f, -8.250013f);
            parkFence.Rotation = -4.101524f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(13.59003f, 1f, -5.420002f);
            parkFence.Rotation = -4.276056f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);
            
            
            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(14.64004f, 1f, -2.659999f);
            parkFence.Rotation = -4.450589f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);
         

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(14.66005f, 1f, 3.309997f);
            parkFence.Rotation = -4.974188f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(13.54004f, 1f, 6.120018f);
            parkFence.Rotation = -5.148721f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(12.10003f, 1f, 8.720019f);
            parkFence.Rotation = -5.323254f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(10.20002f, 1f, 11.02003f);
            parkFence.Rotation = -5.497787f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            
            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(7.820009f, 1f, 12.69003f);
            parkFence.Rotation = -5.846852f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);
            

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(4.900001f, 1f, 13.75003f);
            parkFence.Rotation = -6.021386f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(1.899999f, 1f, 14.45004f);
            parkFence.Rotation = -6.108652f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-0.95f, 1f, 14.45004f);
            parkFence.Rotation = -.1745329f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-3.899997f, 1f, 13.85003f);
            parkFence.Rotation = -.1745329f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);
            
            
            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-6.750016f, 1f, 12.94002f);
            parkFence.Rotation = -.4363322f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);
            

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-9.270028f, 1f, 11.32002f);
            parkFence.Rotation = -.6981316f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-11.33003f, 1f, 9.230013f);
            parkFence.Rotation = -.8726645f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-13.04004f, 1f, 6.709997f);
            parkFence.Rotation = -1.047198f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);
            
            
            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-14.19004f, 1f, 4.059982f);
            parkFence.Rotation = -1.308996f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);
         

            parkFence = new Object3D();
            parkFence.Model = fenceModel;
            parkFence.Position = new Vector3(-14.78005f, 1f, 1.15f);
            parkFence.Rotation = -1.483529f;
            parkFence.Scale = .125f;
            FencePanels.Add(parkFence);

        }

        /// <summary>
        /// X and Z are whole numbers from -10 to 9, since Random.Next excludes MAXX and MAXZ, and Y
        /// stays at 0.48031944.
        /// </summary>
        Vector3 RandomVector3()
        {
            return new Vector3(random.Next(MINX, MAXX), 0.48031944f, random.Next(MINZ, MAXZ));
        }

        /// <summary>
        /// Only the Y component varies, taking a whole number from -10 to 9.
        /// </summary>
        Vector3 RandomRotation()
        {
            return new Vector3(0, random.Next(MINROT, MAXROT), 0);
        }
    }
}
