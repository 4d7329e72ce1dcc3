/*
 * Runs the animated main menu: each frame it advances a shared runner animation, scrolls two
 * copies of a background texture while that animation is in its run state, drops a fixed pool of
 * spinning 3D coins, and passes controller input to a Menu whose items raise select and cancel
 * events. Those events land in handlers that branch on currentMenu, so the same handler opens the
 * game menu from Main but starts a game from NewGame. LoadContent must run before Update,
 * HandleInput or Draw, since it creates the menu, camera, coins and background positions. Draw
 * layers the 2D background, runner, ticker tape, 3D coins and finally the menu.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarCashDash
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MenuScreen : GameScreen
    {
        #region Fields

        //Speed for the background to move
        //constant for the background move speed
        const float SCROLLSPEED = 2;
        /// <summary>
        /// Number of coins created once in LoadContent; Update recycles coins in place instead of
        /// adding, so the list stays at this size.
        /// </summary>
        const int MAXDROPPINGCOINS = 125;
        /// <summary>
        /// Applied first in each coin's world matrix, before the spin and the move to its position.
        /// </summary>
        const float COINSCALE = 0.005f;
        /// <summary>
        /// Used as a constant fall speed in units per second, not as an acceleration: Update
        /// subtracts GRAVITY times elapsed seconds from Y with no velocity. A coin spawned at Y=9
        /// reaches the respawn line at -2 after about 11.2 seconds.
        /// </summary>
        const float GRAVITY = 0.981f;

        /// <summary>
        /// Names the menu now held in menu; the shared select handlers branch on it, so it must
        /// change whenever menu is rebuilt.
        /// </summary>
        Menus currentMenu;
        /// <summary>
        /// Replaced wholesale by NewMainMenu and NewGameMenu; null until LoadContent has run.
        /// </summary>
        Menu menu;
        ContentManager content;
        /// <summary>
        /// Replaced in LoadContent; Back and Start then nudge its Z position.
        /// </summary>
        Camera3D currentCamera = new Camera3D();
        List<DroppingCoin> droppingCoins = new List<DroppingCoin>();
        Random random = new Random();

        //Two positions for the two copies of background image so that it can scroll continuously
        Vector2 bg1Position;
        /// <summary>
        /// Starts one texture width to the right of bg1Position so the two copies sit edge to edge.
        /// </summary>
        Vector2 bg2Position;

        /// <summary>
        /// Read once in LoadContent and reused for the runner update and the coin projection, so a
        /// later viewport change is not picked up.
        /// </summary>
        float aspectRatio;
        #endregion
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen()
        {
            // Half-second fades in and out, which drive TransitionAlpha in Draw.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Called when the screen is activated.
        /// </summary>
        public override void LoadContent()
        {
            // The content manager is created only once, so a second LoadContent call reuses it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            currentCamera = new Camera3D();
            currentCamera.Name = "";
            currentCamera.Target = new Vector3(0, 0.75f, 0.3f);
            // The camera sits 2.5 units along X from the target at the same height and depth, so
            // it looks back along negative X toward the coins.
            currentCamera.Position = new Vector3(2.5f, 0.75f, 0.3f);
            aspectRatio = ScreenManager.GraphicsDevice.Viewport.AspectRatio;

            // Fills the coin pool with the same spawn rule Update uses when it respawns a coin.
            for (int o = 0; o < MAXDROPPINGCOINS; o++)
            {
                DroppingCoin tempCoin = new DroppingCoin();
                // Next(1, 5) gives a spin of 1 to 4 radians per second.
                tempCoin.RotateSpeed = random.Next(1, 5);
                // range is -2 to 2 and scales two separate values in [0,1), so X and Z share a
                // sign and lie within (-2,2); range 0 puts the coin on the X=Z=0 line. For
                // example, range -2 with draws 0.5 and 0.25 gives X=-1 and Z=-0.5, and Y is a
                // whole number from 4 to 9.
                int range = random.Next(-2, 3);
                tempCoin.Position =
                    new Vector3((float)random.NextDouble() * range,
                                random.Next(4, 10),
                                (float)random.NextDouble() * range);
                droppingCoins.Add(tempCoin);
            }

            bg1Position = Vector2.Zero;
            // The positions advance by texture width while Draw stretches each copy to the
            // viewport size.
            bg2Position = new Vector2(ScreenManager.ScrollingBackgroundTex.Width, 0);

            // Builds the first menu and sets currentMenu to Main.
            NewMainMenu();
        }

        /// <summary>
        /// Called when the screen is unloaded.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of the background screen.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            

            // The runner is updated every frame, whatever state the menu is in.
            ScreenManager.RunningDude.Update(gameTime, currentCamera, aspectRatio, true);

            // Scrolling pauses whenever the right or left trigger has switched the runner to its
            // faint or laugh animation.
            if (ScreenManager.RunningDude.CurrentType == AnimationType.Run)
            {
                //Simple Scrolling Algorithm
                //Keep moving the two copies of background images at the same speed.
                //If one of them reaches beyond the screen width then place the
                //that one at twice the screen width away from the other.
                //say one is at -w and other is at w ( w = screenwidth) then 
                //place the first one at 3w and other one even by moving both
                //of them to left by 2 * SCROLLSPEED the first one will go out of 
                //the screen and still we do not have a gap.
                UpdateBackground(ref bg1Position, ref bg2Position);
                // The second call sees bg1Position after this frame's move or wrap, so the order
                // of the two calls decides which copy wraps against an already-moved neighbour.
                UpdateBackground(ref bg2Position, ref bg1Position);
            }

            for (int i = 0; i < droppingCoins.Count; i++)
            {
                // A coin that has fallen below Y=-2 is replaced by a fresh object in the same
                // slot, so the pool keeps its size.
                if (droppingCoins[i].Position.Y < -2)
                {
                    droppingCoins[i] = new DroppingCoin();
                    droppingCoins[i].RotateSpeed = random.Next(1, 5);
                    int range = random.Next(-2, 3);
                    droppingCoins[i].Position =
                        new Vector3((float)random.NextDouble() * range,
                                    random.Next(4, 10),
                                    (float)random.NextDouble() * range);
                }

                // Spin and fall both scale with elapsed seconds, so their speed does not depend on
                // the frame rate.
                droppingCoins[i].Rotation.Y +=
                    droppingCoins[i].RotateSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                droppingCoins[i].Position.Y -=
                    GRAVITY * (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            menu.Update(gameTime);
            ScreenManager.TickerTape.Update(gameTime);
            // false is passed as coveredByOtherScreen, so this screen keeps its uncovered
            // transition state even under a message box.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        /// <summary>
        /// Moves a copy left by SCROLLSPEED pixels per call, not scaled by time. Once it is wholly
        /// off the left edge it is put just right of the other copy, 5 pixels short of a full
        /// width, so the two overlap instead of leaving a seam. With width 1280, bg1 at -1280 and
        /// bg2 at 0, bg1 moves to -1282 and wraps to 1275; bg2 then moves to -2, leaving a 3-pixel
        /// overlap.
        /// </summary>
        void UpdateBackground(ref Vector2 position, ref Vector2 otherPos)
        {
            position.X -= SCROLLSPEED;
            if (position.X < -ScreenManager.ScrollingBackgroundTex.Width)
                position.X =
                    otherPos.X + ScreenManager.ScrollingBackgroundTex.Width - 5;


            
        }

        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // A null controlling player is passed on every check, so a press on any controller
            // counts.
            PlayerIndex player;
            // Each trigger works only while the runner is running: it plays a sound and switches
            // to the faint or laugh animation, which also stops the scroll until the runner is
            // back in the run state.
            if (input.IsNewButtonPress(Buttons.RightTrigger,
                null, out player))
            {
                if (ScreenManager.RunningDude.CurrentType == AnimationType.Run)
                {
                    ScreenManager.SoundBank.PlayCue("singleShot");
                    ScreenManager.RunningDude.CurrentType = AnimationType.Faint;
                }
            }
            if (input.IsNewButtonPress(Buttons.LeftTrigger,
                null, out player))
            {
                if (ScreenManager.RunningDude.CurrentType == AnimationType.Run)
                {
                    ScreenManager.SoundBank.PlayCue("fart");
                    ScreenManager.RunningDude.CurrentType = AnimationType.Laugh;
                }
            }
            // The || stops at the first true check, so pressing the D-pad and the stick together
            // still moves the selection only once.
            if (input.IsNewButtonPress(Buttons.DPadDown,
                null, out player) ||
                input.IsNewButtonPress(Buttons.LeftThumbstickDown,
                null, out player))
            {
                ScreenManager.SoundBank.PlayCue("swoosh");
                menu.NextMenuItem();
            }

            if (input.IsNewButtonPress(Buttons.DPadUp,
                null, out player) ||
                input.IsNewButtonPress(Buttons.LeftThumbstickUp,
                null, out player))
            {
                ScreenManager.SoundBank.PlayCue("swoosh");
                menu.PreviousMenuItem();
            }

            // A raises the selected item's OnSelect handlers, wired in NewMainMenu and
            // NewGameMenu; B raises its OnCancel handlers.
            if (input.IsNewButtonPress(Buttons.A,
                null, out player))
            {
                ScreenManager.SoundBank.PlayCue("metalscrape");
                menu.SelectMenuItem();
            }

            if (input.IsNewButtonPress(Buttons.B,
                null, out player))
            {
                ScreenManager.SoundBank.PlayCue("metalscrape");
                menu.CancelMenuItem();
            }

            // Back and Start move the camera 0.1 along Z, shifting the view of the coins; they do
            // not navigate the menu.
            if (input.IsBack(null, out player))
            {
                currentCamera.Position.Z += 0.1f;
            }

            if (input.IsStart(null, out player))
            {
                currentCamera.Position.Z -= 0.1f;
            }

            base.HandleInput(input, gameTime);
        }
        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // Fade the popup alpha during transitions.
            byte fade = TransitionAlpha;

            // Every layer in this batch uses TransitionAlpha, so the blank fill, both scrolling
            // copies and the overlay fade together; NonPremultiplied matches colors built with
            // straight alpha.
            spriteBatch.Begin(SpriteSortMode.Deferred,
                                BlendState.NonPremultiplied);
            spriteBatch.Draw(ScreenManager.BlankTexture, fullscreen,
                                new Color(Color.White.R, Color.White.G,
                                            Color.White.B, fade));
            spriteBatch.Draw(ScreenManager.ScrollingBackgroundTex,
                            new Rectangle((int)bg1Position.X,
                                            (int)bg1Position.Y,
                                            ScreenManager.ViewPort.Width,
                                            ScreenManager.ViewPort.Height),
                            new Color(Color.White.R, Color.White.G,
                                        Color.White.B, fade));
            spriteBatch.Draw(ScreenManager.ScrollingBackgroundTex,
                            new Rectangle((int)bg2Position.X,
                                            (int)bg2Position.Y,
                                            ScreenManager.ViewPort.Width,
                                            ScreenManager.ViewPort.Height),
                            new Color(Color.White.R, Color.White.G,
                                        Color.White.B, fade));
            // The full-screen overlay is drawn after the scrolling copies, so it sits on top of
            // them.
            spriteBatch.Draw(ScreenManager.BackgroundTexture, fullscreen,
                                new Color(Color.White.R, Color.White.G,
                                            Color.White.B, fade));
            spriteBatch.End();

            // The runner is drawn between the two sprite batches.
            ScreenManager.RunningDude.Draw(gameTime, false);
            spriteBatch.Begin(SpriteSortMode.Deferred,
                                BlendState.NonPremultiplied);

            ScreenManager.TickerTape.Draw(gameTime,ref spriteBatch);
            spriteBatch.End();

            // SpriteBatch leaves depth testing off and blending changed, so depth and opaque
            // blending are restored before the 3D coins or they would not hide one another
            // correctly.
            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;
            foreach (DroppingCoin dc in droppingCoins)
                DrawCoin(dc);

            // The menu is drawn last so it appears over the background, runner, ticker tape and
            // coins.
            menu.Draw(gameTime,
                        ref spriteBatch,
                        ref ScreenManager.SelectedTex,
                        ref ScreenManager.NotSelectedTex);

        }

        void DrawCoin(DroppingCoin coin)
        {
            // The bone array is allocated again for every coin on every frame.
            Matrix[] bones = new Matrix[ScreenManager.MenuCoinModel.Bones.Count];

            ScreenManager.MenuCoinModel.CopyAbsoluteBoneTransformsTo(bones);

            // Draw the model. A model can have multiple meshes, so loop
            foreach (ModelMesh mesh in ScreenManager.MenuCoinModel.Meshes)
            {
                // Enable lighting on the models
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();

                    // Matrix order scales and spins the model about its own origin, then moves it
                    // to the coin's position.
                    effect.World = bones[mesh.ParentBone.Index] *
                                    Matrix.CreateScale(COINSCALE) *
                                    Matrix.CreateRotationY(coin.Rotation.Y) *
                                    Matrix.CreateTranslation(
                                                            coin.Position);

                    // View and projection are the same for every coin and are rebuilt for each
                    // effect on each call.
                    effect.View = Matrix.CreateLookAt(currentCamera.Position,
                                                      currentCamera.Target,
                                                      Vector3.Up);

                    // A 45-degree view with a near plane at 1, so any coin within 1 unit of the
                    // camera is clipped.
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(
                        MathHelper.ToRadians(45.0f), aspectRatio,
                        1.0f, 10000.0f);
                }

                mesh.Draw();
            }
        }

        void NewMainMenu()
        {
            currentMenu = Menus.Main;

            // A new Menu replaces the old one, dropping the previous items and their handlers.
            menu = new Menu("Main Menu", ScreenManager.Font70);

            // Set position of top left corner of Menu
            Vector2 menuPosition = new Vector2(
                    ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X,
                    ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y);

            // Items are indented 50 pixels from the title-safe corner and spaced by 0.3 of the
            // selected-item texture height.
            MenuItem menuItem = new MenuItem(menuPosition + 
                new Vector2(50,0));
            menuItem.Text = "Play";
            menuItem.Description = "Play a new game.";
            // Play goes to x_OnSelect1, which from Main opens the game menu.
            menuItem.OnSelect += new MenuItem.EventHandler(x_OnSelect1);
            menuItem.OnCancel += new MenuItem.EventHandler(x_OnCancel);
            menu.AddMenuItem(menuItem);

            menuItem = new MenuItem(menuPosition +
                new Vector2(50,
                    (ScreenManager.SelectedTex.Height * 0.3f) * 1));
            menuItem.Text = "Credits";
            menuItem.Description = "See who made this game.";
            // Credits goes to x_OnSelect3, which from Main loads the credits screen.
            menuItem.OnSelect += new MenuItem.EventHandler(x_OnSelect3);
            menuItem.OnCancel += new MenuItem.EventHandler(x_OnCancel);
            menu.AddMenuItem(menuItem);
         
            menuItem = new MenuItem(menuPosition + 
                new Vector2(50,
                    (ScreenManager.SelectedTex.Height * 0.3f) * 2));
            menuItem.Text = "Exit";
            menuItem.Description = "I've played enough and it really " +
                                    "is time I went to sleep now.";
            // Exit uses x_OnCancel for select as well, so choosing it shows the same exit prompt
            // as pressing B on the main menu.
            menuItem.OnSelect += new MenuItem.EventHandler(x_OnCancel);
            menuItem.OnCancel += new MenuItem.EventHandler(x_OnCancel);
            menu.AddMenuItem(menuItem);

        }

        void NewGameMenu()
        {
            // currentMenu is read when an event fires, not when handlers are attached, so the
            // shared handlers below act as the game-menu versions.
            currentMenu = Menus.NewGame;

            menu = new Menu("Play", ScreenManager.Font70);

            // Set position of top left corner of Menu
            Vector2 menuPosition = new Vector2(
                    ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X,
                    ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y);

            MenuItem menuItem = new MenuItem(menuPosition +
                new Vector2(50, 0));
            menuItem.Text = "Gold Rush";
            menuItem.Description = "Collect as many gold coins as you can " + 
                                   "in the time available.";
            // Gold Rush shares x_OnSelect1 with Play; the NewGame branch there starts this mode.
            menuItem.OnSelect += new MenuItem.EventHandler(x_OnSelect1);
            menuItem.OnCancel += new MenuItem.EventHandler(x_OnCancel);
            menu.AddMenuItem(menuItem);

            menuItem = new MenuItem(menuPosition +
                new Vector2(50,
                    (ScreenManager.SelectedTex.Height * 0.3f)));
            menuItem.Text = "Rare Coins";
            menuItem.Description = "Collect the gold coins as they appear " +
                                    "in the park.";
            // Rare Coins is handled only by x_OnSelect2.
            menuItem.OnSelect += new MenuItem.EventHandler(x_OnSelect2);
            menuItem.OnCancel += new MenuItem.EventHandler(x_OnCancel);
            menu.AddMenuItem(menuItem);
            
            menuItem = new MenuItem(menuPosition +
                new Vector2(50,
                    (ScreenManager.SelectedTex.Height * 0.3f) * 2));
            menuItem.Text = "Up'n'down";
            menuItem.Description = "Collect the gold coins, but avoid the " +
                                    "red one's.";
            // Up'n'down shares x_OnSelect3 with Credits, where the NewGame branch checks for trial
            // mode.
            menuItem.OnSelect += new MenuItem.EventHandler(x_OnSelect3);
            menuItem.OnCancel += new MenuItem.EventHandler(x_OnCancel);
            menu.AddMenuItem(menuItem);


        }

        /// <summary>
        /// Shared by Play and Gold Rush and told apart by currentMenu.
        /// </summary>
        void x_OnSelect1(object sender, SelectEventArgs e)
        {
            if (currentMenu == Menus.Main)
            {
                NewGameMenu();
                // Required: NewGameMenu has just set currentMenu to NewGame, so without this
                // return the same press would also start Gold Rush.
                return;
            }

            if (currentMenu == Menus.NewGame)
            {
                // The menu is made inactive before the game's login screen is loaded through
                // LoadingScreen.
                menu.IsActive = false;
                LoadingScreen.Load(ScreenManager, false, null,
                        new LoginScreen(LoginScreen.GameType.GoldRush));
            }

        }

        void x_OnSelect2(object sender, SelectEventArgs e)
        {
            if (currentMenu == Menus.NewGame)
            {
                menu.IsActive = false;
                LoadingScreen.Load(ScreenManager, false, null,
                        new LoginScreen(LoginScreen.GameType.RareCoins));
            }
            

        }

        /// <summary>
        /// Shared by Credits and Up'n'down; the return keeps the Main branch from reaching the
        /// NewGame check.
        /// </summary>
        void x_OnSelect3(object sender, SelectEventArgs e)
        {
            if (currentMenu == Menus.Main)
            {
                menu.IsActive = false;
                LoadingScreen.Load(ScreenManager, false, null,
                        new CreditScreen());
                return;
            }

            if (currentMenu == Menus.NewGame)
            {
                // In trial mode this mode is blocked and a message box is shown instead of loading
                // the game.
                if (Guide.IsTrialMode == false)
                {
                    menu.IsActive = false;
                    LoadingScreen.Load(ScreenManager, false, null,
                            new LoginScreen(LoginScreen.GameType.UpnDown));
                }
                else
                {
                    MessageBoxScreen messageBox = new MessageBoxScreen(
                                Resources.NotAvailableInTrial,
                                MessageBoxScreen.MsgBoxButtons.Ok);

                    // The accept handler does nothing, so OK only closes the box and leaves the
                    // game menu in place.
                    messageBox.Accepted += NotAvailableMessageBoxAccepted;

                    ScreenManager.AddScreen(messageBox, ControllingPlayer);
                }
            }
           
        }

        /// <summary>
        /// From the main menu this closes this screen; from any other menu it does nothing.
        /// </summary>
        void x_OnSelect4(object sender, SelectEventArgs e)
        {
            if (currentMenu == Menus.Main)
            {
                ExitScreen();
                return;
            }

        }

        /// <summary>
        /// On the main menu, cancel asks for confirmation before leaving; from the game menu it
        /// rebuilds the main menu.
        /// </summary>
        void x_OnCancel(object sender, SelectEventArgs e)
        {
            if (currentMenu == Menus.Main)
            {
                MessageBoxScreen confirmExitMessageBox =
                        new MessageBoxScreen(Resources.ConfirmExit,
                                            MessageBoxScreen.MsgBoxButtons.YesNo);

                confirmExitMessageBox.Accepted +=
                        new EventHandler<PlayerIndexEventArgs>
                            (ConfirmExitMessageBoxAccepted);

                ScreenManager.AddScreen(confirmExitMessageBox, ControllingPlayer);
                return;
            }

            currentMenu = Menus.Main;
            NewMainMenu();
        }

        /// <summary>
        /// The first confirmed exit does not quit: it sets TrialOver, sets ElapsedTrialTime to 300
        /// and loads the trial-over screen. Only when TrialOver is already true does the game exit.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            if (ScreenManager.TrialOver == false)
            {
                ScreenManager.TrialOver = true;
                ScreenManager.ElapsedTrialTime = 300f;
                LoadingScreen.Load(ScreenManager, true, null, new TrialOverScreen());
            }
            else
            {
                ScreenManager.Game.Exit();
            }
        }

        /// <summary>
        /// Left empty, so accepting the message box only dismisses it.
        /// </summary>
        private void NotAvailableMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            
        }
        #endregion

        /// <summary>
        /// Values held in currentMenu to tell the shared handlers which menu is showing.
        /// </summary>
        enum Menus
        {
            Main,
            NewGame,
            Options,
            Credits
        };
    }
}
