/*
 * Bridges from the current screens to the next ones. Load tells every existing screen to exit and
 * adds this screen. Draw notices when this screen is the only one left and is active, and the next
 * Update removes this screen, adds the queued screens and resets elapsed time. When loading is
 * marked slow, a background thread runs during that Update: it redraws the spinning coin and the
 * loading text about 30 times a second and updates the network session, and Update signals and
 * joins it before returning. The coin's Rotation and the GraphicsDevice are used from both
 * threads.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using System.Threading;

namespace AvatarCashDash
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself. Normally one screen will transition off at the same time as
    /// the next screen is transitioning on, but for larger transitions that can
    /// take a longer time to load their data, we want the menu system to be entirely
    /// gone before we start loading the game. This is done as follows:
    /// 
    /// - Tell all the existing screens to transition off.
    /// - Activate a loading screen, which will transition on at the same time.
    /// - The loading screen watches the state of the previous screens.
    /// - When it sees they have finished transitioning off, it activates the real
    ///   next screen, which may take a long time to load its data. The loading
    ///   screen will be the only thing displayed while this load is taking place.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        /// <summary>
        /// Chosen in Load. It decides whether the thread and its handles are created and whether
        /// Draw shows anything at all.
        /// </summary>
        private bool loadingIsSlow;
        /// <summary>
        /// Draw sets this and Update reads it, so the hand-over happens on the Update after the
        /// first frame in which this screen is alone and active.
        /// </summary>
        private bool otherScreensAreGone;

        /// <summary>
        /// May contain nulls, which Update skips.
        /// </summary>
        private GameScreen[] screensToLoad;

        /// <summary>
        /// Stays null unless loadingIsSlow is true, and every use checks for that first.
        /// </summary>
        private Thread backgroundThread;
        /// <summary>
        /// A ManualResetEvent: once set it stays set, so the worker's next wait returns true and
        /// its loop ends.
        /// </summary>
        private EventWaitHandle backgroundThreadExit;
        /// <summary>
        /// Copied only for a slow load. DrawModel takes the aspect ratio from it, and
        /// DrawLoadAnimation sets it to null after a drawing failure so the worker stops drawing.
        /// </summary>
        private GraphicsDevice graphicsDevice;
        /// <summary>
        /// Fetched from game services and may be null; UpdateNetworkSession drops it after a failed
        /// update.
        /// </summary>
        private NetworkSession networkSession;
        private IMessageDisplay messageDisplay;
        /// <summary>
        /// The Update GameTime taken when the worker starts; GetGameTime adds each measured delta
        /// to its totals.
        /// </summary>
        private GameTime loadStartTime;
        /// <summary>
        /// Builds up elapsed time across Draw calls to drive the number of dots.
        /// </summary>
        private TimeSpan loadAnimationTimer;

        #region Initialization

        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);

            // Everything the worker needs is gathered here, on the calling thread, before the
            // worker starts.
            if (loadingIsSlow)
            {
                // Created but not started; Update starts it only after the previous screens have
                // gone.
                backgroundThread = new Thread(BackgroundWorkerThread);
                backgroundThreadExit = new ManualResetEvent(false);

                graphicsDevice = screenManager.GraphicsDevice;

                IServiceProvider services = screenManager.Game.Services;
                networkSession = (NetworkSession)services.GetService(typeof(NetworkSession));
                messageDisplay = (IMessageDisplay)services.GetService(typeof(IMessageDisplay));
            }
        }


        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer,
                                params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow,
                                                            screensToLoad);

            // The loading screen is added after the exit calls, so it is not one of the screens
            // told to exit. The exiting screens stay in the list while they fade, which is why
            // Draw waits for the count to reach one.
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone)
            {
                // Start the background thread that will draw the loading animation.
                if (backgroundThread != null)
                {
                    // Stored before Start, so the worker reads a value that is already set.
                    loadStartTime = gameTime;

                    backgroundThread.Start();
                }

                // Removed before the new screens are added, but this object stays in use by the
                // worker until the Join below.
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                    {
                        // Each queued screen gets the same controlling player as this loading
                        // screen.
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // Stop and wait for the background thread to exit.
                if (backgroundThread != null)
                {
                    // The worker finishes its current frame, sees the event at its next wait and
                    // returns. Join blocks until then, so no background drawing overlaps the
                    // frames after this Update.
                    backgroundThreadExit.Set();
                    backgroundThread.Join();
                }

                // Make sure the Gameplay screen doesn't see the time spent loading as
                // one big update, which would cause the game to run a few seconds in fast-forward.
                ScreenManager.Game.ResetElapsedTime();
            }
        }


        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // There's not much too actually draw here, because we switch to the
            // gameplay screen as soon as the load finishes. But if something slow
            // happens and the load does not immediately complete, it is important
            // that we draw the loading screen both before and after the game screen.

            if ((ScreenState == ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                // Only this screen remains, and it has finished transitioning on.
                otherScreensAreGone = true;
            }

            // A fast load draws nothing; the screen only waits for the others to go.
            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;
                string message = Resources.Loading;

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

                Vector2 textSize = font.MeasureString(message);
                Vector2 textPosition = (viewportSize - textSize) / 2;

                // Green text that fades in with this screen's transition alpha.
                Color color = new Color(Color.Green.R, Color.Green.G,
                                        Color.Green.B, TransitionAlpha);

                // Animate the loading dots so we know something is happening.
                loadAnimationTimer += gameTime.ElapsedGameTime;

                // Five steps per second, wrapping every two seconds. Example: at 1.3 s, (int)6.5 %
                // 10 = 6, so six dots follow the text.
                int loadingAnimationPhase = ((int)(loadAnimationTimer.TotalSeconds * 5) % 10);

                message += new string('.', loadingAnimationPhase);

                // The coin is drawn before the sprite batch begins, so the text lies on top of it.
                ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
                ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;
                DrawModel(ScreenManager.CoinModel);

                spriteBatch.Begin(SpriteSortMode.Deferred,
                                                              BlendState.NonPremultiplied);

                spriteBatch.DrawString(font, message, textPosition, color);

                spriteBatch.End();
            }
        }

        /// <summary>
        /// Draws the coin model from the content pipeline
        /// </summary>
        /// <param name="theObject"></param>
        private void DrawModel(Object3D theObject)
        {
            // Create the matrix array for the new loaded model
            Matrix[] transforms = new Matrix[theObject.Model.Bones.Count];

            // Apply the matrix to the non-targeted bones
            theObject.Model.CopyAbsoluteBoneTransformsTo(transforms);

            // Process each mesh in the model and draw it
            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                // Apply the effect to the mesh
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // Enable default lighting
                    effect.EnableDefaultLighting();

                    // Set the world matrix to each mesh that needs drawing, together
                    // with its absolute transformation matrix.
                    effect.World =
                        transforms[mesh.ParentBone.Index] *
                        Matrix.CreateScale(theObject.Scale) *
                        Matrix.CreateRotationY(theObject.Rotation) *
                        Matrix.CreateTranslation(theObject.Position);

                    // A fixed camera 10 units out on +Z looks at the origin, with a 45-degree
                    // field of view and near and far planes at 1 and 10000. Nothing from the
                    // game's own camera is used.
                    effect.View = Matrix.CreateLookAt(new Vector3(0, 0, 10), Vector3.Zero, Vector3.Up);
                    effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45), graphicsDevice.Viewport.AspectRatio, 1, 10000);
                }

                // Draw the mesh, using the effects set above.
                mesh.Draw();
            }
        }

        /// <summary>
        /// Sets up the loading thread which checks the synchronization of the notification of the loading screen, and draws
        /// the load animation regularly
        /// </summary>
        void BackgroundWorkerThread()
        {
            // Uses Stopwatch timestamps, because the game clock does not advance while the main
            // thread is blocked in Update.
            long lastTime = Stopwatch.GetTimestamp();

            const int idealFrameRate = 30;

            // WaitOne with a 33 ms timeout (1000 / 30 in integer division) is both the frame delay
            // and the exit check. It returns false on timeout, so another frame runs, and true
            // once the event is set.
            while (!backgroundThreadExit.WaitOne(1000 / idealFrameRate, false))
            {
                // Each frame's delta is the time since the previous iteration: about 33 ms plus
                // however long the last frame took to draw.
                GameTime gameTime = GetGameTime(ref lastTime);

                // Update the loading animation
                ScreenManager.CoinModel.Rotation += (float)gameTime.ElapsedGameTime.TotalSeconds * 0.5f;

                // Draws from this thread while the main thread is inside Update, so the game's own
                // Draw is not running.
                DrawLoadAnimation(gameTime);

                // Updated every frame, so the session keeps being updated while the main loop is
                // blocked.
                UpdateNetworkSession();
            }
        }

        /// <summary>
        /// Method to return the GameTime object to the loading thread
        /// </summary>
        /// <param name="lastTime"></param>
        /// <returns></returns>
        GameTime GetGameTime(ref long lastTime)
        {
            long now = Stopwatch.GetTimestamp();
            long timeDelta = now - lastTime;
            lastTime = now;

            // Converts Stopwatch units to TimeSpan ticks, multiplying before dividing so sub-unit
            // precision is kept. For example, with a 10 MHz Stopwatch a delta of 333,333 gives
            // 333,333 ticks, about 33 ms.
            TimeSpan elapsedTime = TimeSpan.FromTicks(timeDelta * TimeSpan.TicksPerSecond / Stopwatch.Frequency);

            // The totals are loadStartTime's totals plus this one frame's delta, not a running
            // sum. The coin rotation and the dot timer use only the elapsed values.
            return new GameTime(loadStartTime.TotalGameTime + elapsedTime,
                                elapsedTime);
        }

        /// <summary>
        /// Method the load animation in the LoadingScreen class calls while loading
        /// </summary>
        /// <param name="gameTime"></param>
        void DrawLoadAnimation(GameTime gameTime)
        {
            // Once a failure has set the device to null, or the device is disposed, every later
            // frame returns here without drawing.
            if (graphicsDevice == null || graphicsDevice.IsDisposed)
                return;

            try
            {
                // Clears, draws and presents by hand, because the game's own Draw and Present do
                // not run while Update is blocked.
                graphicsDevice.Clear(Color.Black);

                // Draw the loading screen.
                Draw(gameTime);

                // If there is a system message being displayed, 
                // make sure it still updates while we are loading.
                if (messageDisplay != null)
                {
                    // Updated and drawn after the loading screen, so any system message appears on
                    // top of it.
                    messageDisplay.Update(gameTime);
                    messageDisplay.Draw(gameTime);
                }

                graphicsDevice.Present();
            }
            catch
            {
                // If anything goes wrong while we are drawing on the 
                // background thread, we need to exit immediately,
                // because we are no longer able to use the GraphicsDevice.
                graphicsDevice = null;
            }
        }

        /// <summary>
        /// Method to update the network session till loading has completed (this is for LIVE session only since it listens
        /// for the end of a session)
        /// </summary>
        void UpdateNetworkSession()
        {
            // Update the network session.
            if (networkSession == null || networkSession.SessionState == NetworkSessionState.Ended)
                return;

            // Any failure drops the reference, and the null check above then skips every later
            // update.
            try
            {
                networkSession.Update();
            }
            catch
            {
                // If anything goes wrong, break our connection to 
                // the NetworkSession, which is probably in an invalid state.
                networkSession = null;
            }
        }


        #endregion
    }
}
