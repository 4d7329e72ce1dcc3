/*
 * Pauses a game by stacking a two-item menu, Resume and Quit, over an animated scene. The scene
 * has two copies of a scrolling background, the shared running avatar, a ticker tape and 125
 * spinning 3D coins that fall and respawn. LoadContent switches the music to the theme and builds
 * the menu, whose items call back into this screen. Resume and cancel restore the in-game music
 * and exit, and Quit opens a yes/no box whose acceptance loads the main menu. Update animates
 * everything each frame, HandleInput routes buttons to the menu and avatar, and Draw layers
 * sprites, the avatar, the coins and finally the menu.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace AvatarCashDash
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    class PauseMenuScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Set to Pause when NewPauseMenu builds the menu.
        /// </summary>
        Menus currentMenu;
        Menu menu;
        ContentManager content;
        
        /// <summary>
        /// Two copies of the scrolling texture leapfrog each other; UpdateBackground moves both and
        /// Draw renders both.
        /// </summary>
        Vector2 bg1Position;
        Vector2 bg2Position;

        /// <summary>
        /// Pixels moved per Update rather than per second, so the scroll speed follows the frame
        /// rate.
        /// </summary>
        const float SCROLLSPEED = 2f;

        /// <summary>
        /// Replaced in LoadContent; its position and target drive the avatar update and the view
        /// matrix of every coin.
        /// </summary>
        Camera3D currentCamera = new Camera3D();

        /// <summary>
        /// Cached from the viewport in LoadContent and used for the avatar update and the coin
        /// projection.
        /// </summary>
        float aspectRatio;

        List<DroppingCoin> droppingCoins = new List<DroppingCoin>();

        Random random = new Random();
        const int MAXDROPPINGCOINS = 125;
        const float COINSCALE = 0.005f;

        /// <summary>
        /// Used as a fixed fall speed in units per second. Coins have no velocity, so they fall at
        /// a constant rate, about 0.016 units per frame at 60 frames per second.
        /// </summary>
        const float GRAVITY = 0.981f;

        #endregion

        #region Enum Types

        private enum Menus { Main, NewGame, Options, Credits, Pause };

        #endregion

        #region Properties

        #endregion

        #region Private Methods
        /// <summary>
        /// Places the two menu items at the top left of the title-safe area, shifted 50 pixels
        /// right. The second item sits lower by 30 percent of the selected-item texture height.
        /// </summary>
        private void NewPauseMenu()
        {
            currentMenu = Menus.Pause;
            menu = new Menu("Pause Menu", ScreenManager.Font70);
            MenuItem m;

            Vector2 menuPosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X, ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y);

            m = new MenuItem(menuPosition + new Vector2(50, 0));
            m.Text = "Resume";
            m.Description = "Resume the current game.";
            m.OnSelect+=new MenuItem.EventHandler(x_OnSelect1);
            // Both items wire cancel to the same handler, so B resumes the game whichever item is
            // highlighted.
            m.OnCancel+=new MenuItem.EventHandler(x_OnCancel);
            menu.AddMenuItem(m);

            m = new MenuItem(menuPosition + new Vector2(50, ScreenManager.SelectedTex.Height * 0.3f));
            m.Text = "Quit";
            m.Description = "I've had enough and want to quit the current game.";
            m.OnSelect+=new MenuItem.EventHandler(x_OnSelect2);
            m.OnCancel+=new MenuItem.EventHandler(x_OnCancel);
            menu.AddMenuItem(m);
        }

        void x_OnSelect1(object sender, SelectEventArgs e)
        {
              // Resume shares the cancel path, restoring music and closing this screen.
              x_OnCancel(sender, e);
        }
        void x_OnSelect2(object sender, SelectEventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(Resources.ConfirmQuitGame, MessageBoxScreen.MsgBoxButtons.YesNo);
            // Only Accepted is subscribed, so nothing in this screen runs for any other answer,
            // and the pause menu stays beneath the box.
            confirmQuitMessageBox.Accepted += new EventHandler<PlayerIndexEventArgs>(ConfirmQuitMessageBoxAccepted);
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }
        void x_OnCancel(object sender, SelectEventArgs e)
        {
            // Swaps back to the in-game music when nothing is playing or the theme started by
            // LoadContent is still playing; any other song is left alone.
            if (MediaPlayer.Queue.ActiveSong == null)
            {
                MediaPlayer.Play(ScreenManager.InGameMusic);
            }
            else
            {
                if (MediaPlayer.Queue.ActiveSong == ScreenManager.ThemeMusic)
                {
                    MediaPlayer.Play(ScreenManager.InGameMusic);
                }
            }
            ExitScreen();
        }
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Hands LoadingScreen a new background screen and main menu screen, with no
            // controlling player.
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MenuScreen());
        }
        #endregion

        #region Initialization


        public PauseMenuScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        public override void LoadContent()
        {

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");


            // The camera looks along negative X from X = 2.5 toward the origin at height 0.75, so
            // the coins spread around the origin are seen from the side.
            currentCamera = new Camera3D();
            currentCamera.Name = "";
            currentCamera.Target = new Vector3(0, 0.75f, 0.3f);
            currentCamera.Position = new Vector3(2.5f, 0.75f, 0.3f);

            aspectRatio = ScreenManager.GraphicsDevice.Viewport.AspectRatio;

            for (int i = 0; i < MAXDROPPINGCOINS; i++)
            {
                DroppingCoin coin;

                coin = new DroppingCoin();

                // Next(1, 5) returns 1 to 4, the spin speed in radians per second that Update
                // applies.
                coin.RotateSpeed = random.Next(1, 5);
                // range is -2 to 2 and scales a random fraction for both X and Z, so each coin
                // starts within 2 units of the origin. A range of 0 puts the coin on the axis, and
                // range -2 with a fraction of 0.5 gives -1. Y is a whole number from 4 to 9.
                int range = random.Next(-2, 3);
                coin.Position = new Vector3((float)random.NextDouble() * range, random.Next(4, 10), (float)random.NextDouble() * range);

                droppingCoins.Add(coin);
            }
            
            bg1Position = Vector2.Zero;
            // The second copy starts one texture width to the right, so the pair covers the screen
            // from the first frame.
            bg2Position = new Vector2(ScreenManager.ScrollingBackgroundTex.Width, 0);

            // Mirror of the cancel handler: starts the theme when nothing is playing or the
            // in-game music is playing.
            if (MediaPlayer.Queue.ActiveSong == null)
            {
                MediaPlayer.Play(ScreenManager.ThemeMusic);
            }
            else
            {
                if (MediaPlayer.Queue.ActiveSong == ScreenManager.InGameMusic)
                {
                    MediaPlayer.Play(ScreenManager.ThemeMusic);
                }
            }

            NewPauseMenu();
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The avatar is shared through ScreenManager, so it keeps animating here with this
            // screen's camera.
            ScreenManager.RunningDude.Update(gameTime, currentCamera, aspectRatio, true);
            // The background scrolls only while the avatar runs; the faint and laugh animations
            // set by X and Y freeze it.
            if (ScreenManager.RunningDude.CurrentType == AnimationType.Run)
            {
                // bg1 moves first, so when it wraps it is placed against bg2's position from
                // before this frame's move.
                UpdateBackground(ref bg1Position, ref bg2Position);
                UpdateBackground(ref bg2Position, ref bg1Position);
            }

            for (int i = 0; i < droppingCoins.Count; i++)
            {
                // A coin that has fallen below -2 is replaced by a fresh one with a new random
                // spin and position, keeping the count at 125.
                if (droppingCoins[i].Position.Y < -2)
                {
                    droppingCoins[i] = new DroppingCoin();
                    droppingCoins[i].RotateSpeed = random.Next(1, 5);
                    int range = random.Next(-2, 3);
                    droppingCoins[i].Position = new Vector3((float)random.NextDouble() * range, random.Next(4, 10), (float)random.NextDouble() * range);
                }
                // Both steps scale by elapsed seconds. A speed of 3 over a 1/60-second frame adds
                // 0.05 radians, and a coin falling from Y = 9 to -2 takes about 11 / 0.981 ≈ 11.2
                // seconds.
                droppingCoins[i].Rotation.Y += droppingCoins[i].RotateSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                droppingCoins[i].Position.Y -= GRAVITY * (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            menu.Update(gameTime);

            ScreenManager.TickerTape.Update(gameTime);

            // Passes false for the covered flag, so the base never treats this screen as covered,
            // even while the quit box is on top, and the scene keeps animating.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        void UpdateBackground(ref Vector2 position, ref Vector2 otherPos)
        {
            position.X -= SCROLLSPEED;

            // A copy fully off the left edge moves to just right of the other copy. With a
            // 1280-pixel texture it goes to the other's X plus 1275, so the two overlap by a few
            // pixels and no gap shows.
            if (position.X < -ScreenManager.ScrollingBackgroundTex.Width)
            {
                position.X = otherPos.X + ScreenManager.ScrollingBackgroundTex.Width-5;
            }
        }


        /// <summary>
        /// Responds to user input, allowing the player to cancel the dialog box.
        /// </summary>
        public override void HandleInput(InputState input, Microsoft.Xna.Framework.GameTime gameTime)
        {
            PlayerIndex playerIndex;

            // Passing null accepts the button from any player, not only the controlling one.
            if (input.IsNewButtonPress(Buttons.X, null, out playerIndex))
            {
                // Each gag starts only from the run animation, so pressing X or Y again
                // mid-animation does nothing.
                if (ScreenManager.RunningDude.CurrentType == AnimationType.Run)
                {
                    ScreenManager.SoundBank.PlayCue("singleShot");
                    ScreenManager.RunningDude.CurrentType = AnimationType.Faint;
                }
            }
            if (input.IsNewButtonPress(Buttons.Y, null, out playerIndex))
            {
                if (ScreenManager.RunningDude.CurrentType == AnimationType.Run)
                {
                    ScreenManager.SoundBank.PlayCue("fart");
                    ScreenManager.RunningDude.CurrentType = AnimationType.Laugh;
                }
            } 
            if (input.IsNewButtonPress(Buttons.DPadDown, null, out playerIndex) || input.IsNewButtonPress(Buttons.LeftThumbstickDown, null, out playerIndex))
            {
                ScreenManager.SoundBank.PlayCue("swoosh");
                menu.NextMenuItem();
            }
            if (input.IsNewButtonPress(Buttons.DPadUp, null, out playerIndex) || input.IsNewButtonPress(Buttons.LeftThumbstickUp, null, out playerIndex))
            {
                ScreenManager.SoundBank.PlayCue("swoosh");
                menu.PreviousMenuItem();
            }
            if (input.IsNewButtonPress(Buttons.A, null, out playerIndex))
            {
                ScreenManager.SoundBank.PlayCue("metalscrape");
                menu.SelectMenuItem();
            }
            if (input.IsNewButtonPress(Buttons.B, null, out playerIndex))
            {
                ScreenManager.SoundBank.PlayCue("metalscrape");
                menu.CancelMenuItem();
            }
           
            // Back and Start nudge the camera 0.1 units along Z while the target stays put,
            // turning the view of the coins.
            if (input.IsBack(null, out playerIndex))
            {
                currentCamera.Position.Z += 0.1f;
            }

            if (input.IsStart(null, out playerIndex))
            {
                currentCamera.Position.Z -= 0.1f;
            }

            // Runs after the menu has handled this frame's buttons.
            base.HandleInput(input, gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            byte fade = TransitionAlpha;
            
            // NonPremultiplied blending lets the alpha of each tint fade its sprite, so every
            // layer in this batch fades in with TransitionAlpha.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            //draw the blank texture first
            spriteBatch.Draw(ScreenManager.BlankTexture, fullscreen,
                                             new Color(Color.White.R, Color.White.G, Color.White.B, fade));

            //draw background
            spriteBatch.Draw(ScreenManager.ScrollingBackgroundTex, // Texture to display.
                         new Rectangle((int)bg1Position.X, (int)bg1Position.Y, // Position to start drawing.
                                        ScreenManager.ViewPort.Width, ScreenManager.ViewPort.Height), //Dimensions(Size) of area to draw.
                         new Color(Color.White.R, Color.White.G, Color.White.B, fade));

            //draw background
            spriteBatch.Draw(ScreenManager.ScrollingBackgroundTex, // Texture to display.
                         new Rectangle((int)bg2Position.X, (int)bg2Position.Y, // Position to start drawing.
                                          ScreenManager.ViewPort.Width, ScreenManager.ViewPort.Height), //Dimensions (Size) of area to draw.
                         new Color(Color.White.R, Color.White.G, Color.White.B, fade));

            // Drawn across the whole screen over the two scrolling copies.
            spriteBatch.Draw(ScreenManager.BackgroundTexture, fullscreen,
                                             new Color(Color.White.R, Color.White.G, Color.White.B, fade));

            spriteBatch.End();
            
            // Drawn after the first batch ends and before the ticker tape batch, so the avatar
            // appears over the backgrounds and under the ticker tape.
            ScreenManager.RunningDude.Draw(gameTime, false);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            ScreenManager.TickerTape.Draw(gameTime, ref spriteBatch);

            spriteBatch.End();

            // SpriteBatch leaves its own depth and blend states on the device; resetting them
            // turns depth testing back on and blending off so the coin meshes render correctly.
            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;
            foreach (DroppingCoin dc in droppingCoins)
            {
                DrawCoin(dc);
            }

            // Drawn last so the menu sits over the coins.
            menu.Draw(gameTime, ref spriteBatch, ref ScreenManager.SelectedTex, ref ScreenManager.NotSelectedTex);
        }

        private void DrawCoin(DroppingCoin coin)
        {
            // Each coin copies the model's bone transforms into a fresh array, giving each mesh
            // its absolute placement within the model.
            Matrix[] transforms = new Matrix[ScreenManager.MenuCoinModel.Bones.Count];
            ScreenManager.MenuCoinModel.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in ScreenManager.MenuCoinModel.Meshes)
            {        
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    // Applied left to right: the bone transform, a scale of 0.005, a spin about
                    // the coin's own Y axis, and finally a move to its position. Putting the
                    // translation before the rotation would swing the coin around the world origin
                    // instead.
                    effect.World =
                        transforms[mesh.ParentBone.Index] *
                        Matrix.CreateScale(COINSCALE) *
                        Matrix.CreateRotationY(coin.Rotation.Y) *
                        Matrix.CreateTranslation(coin.Position);

                    effect.View = Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target, Vector3.Up);

                    // A 45-degree field of view with a near plane of 1, so any part of a coin
                    // closer than one unit to the camera is clipped.
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45),
                        aspectRatio, 1, 10000); 

                }
                mesh.Draw();
            }
        }

        #endregion

    }
}
