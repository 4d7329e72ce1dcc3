/*
 * Plays a timed intro sequence that Update advances one step per frame. First a studio logo fades
 * in while its tagline slides up from below the screen, then a thud cue and a meaty cue play, then
 * a short pause follows. Next a second logo fades in with a scribble cue and credit text and holds
 * briefly, and finally the game logo fades in with a cash register cue. Draw picks the stage to
 * show from the bbqDone and prisarenDone flags and blinks a press-to-continue prompt. Pressing
 * Start on any of the four gamepads leaves through the loading screen at any stage.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarCashDash
{
    class SplashScreen : GameScreen
    {
        #region Constants

        /// <summary>
        /// Seconds that each on or off phase of the blinking prompt lasts.
        /// </summary>
        private const float SWITCHTIME = 0.5f;
        private const string TEETH = "Games you can get your teeth into...";
        /// <summary>
        /// Seconds to wait after the meaty cue has stopped before the second stage begins.
        /// </summary>
        private const float BBQPAUSE = 2f;
        private const string GRAPHICSDESIGN = "Graphics design by";
        private const string RAESITE = "www.artstudio.example";
        /// <summary>
        /// Seconds to hold once the second logo is fully opaque.
        /// </summary>
        private const float RAEPAUSE = 0.5f;
        #endregion

        #region Fields

        private ContentManager content;
        private SpriteFont smallFont;
        private SpriteFont mediumFont;
        private bool textOn = true;
        /// <summary>
        /// Seconds since the prompt last toggled; it returns to zero on each toggle.
        /// </summary>
        private float elapsed;
        // Studio logo vars
        private Texture2D bbqLogo;
        /// <summary>
        /// Opacity of the studio logo and tagline. It rises by one per active update and stops at
        /// 255, so a full fade takes 255 updates.
        /// </summary>
        private byte bbqAlpha;
        /// <summary>
        /// Top-left of the tagline. It starts centred horizontally at 1.5 times the viewport
        /// height, below the bottom edge, and climbs from there.
        /// </summary>
        private Vector2 currentTextPos;
        /// <summary>
        /// Cues are fetched once in LoadContent. Play is only called while a cue reports
        /// IsPrepared, so Update can test them every frame without restarting a sound.
        /// </summary>
        private Cue thudCue;
        private Cue meatyCue;
        private Cue scribbleCue;
        private Cue acdCue;
        /// <summary>
        /// Set when the pause after the meaty cue runs out; it ends the first stage and starts the
        /// second.
        /// </summary>
        private bool bbqDone;
        private float bbqPauseElapsed;
        // PRISAREN vars
        private Texture2D prisarenLogo;
        private byte prisarenAlpha;
        private bool prisarenDone;
        private float prisarenPauseElapsed;
        private byte splashAlpha;
        #endregion

        #region Initialization

        public SplashScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            smallFont = content.Load<SpriteFont>("Assets\\fonts\\1979-28");
            mediumFont = content.Load<SpriteFont>("Assets\\fonts\\1979-30");
            bbqLogo = content.Load<Texture2D>("Assets\\Splash\\bbq_logo");
            prisarenLogo = content.Load<Texture2D>("Assets\\Splash\\prisaren_logo");
            thudCue = ScreenManager.SoundBank.GetCue("thud");
            meatyCue = ScreenManager.SoundBank.GetCue("meaty");
            scribbleCue = ScreenManager.SoundBank.GetCue("scribble");
            acdCue = ScreenManager.SoundBank.GetCue("cashRegister");
            // The viewport width is halved with integer division. Example: width 1280 and a
            // tagline 600 wide give X = 640 - 300 = 340, and height 720 gives Y = 1080.
            currentTextPos = new Vector2(ScreenManager.ViewPort.Width / 2 - mediumFont.MeasureString(TEETH).X / 2, ScreenManager.ViewPort.Height * 1.5f);
            // This stops the time spent loading these assets from arriving as one large elapsed
            // step, which would jump the blink and pause timers.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            content.Unload();
        }
        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
            {
                // Blink text (click to continue)
                elapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;

                // At 1/60 second per update, about 30 updates accumulate the 0.5 seconds needed to
                // flip the prompt.
                if (elapsed >= SWITCHTIME)
                {
                    elapsed = 0.0f;

                    if (textOn == true)
                    {
                        textOn = false;
                    }
                    else
                    {
                        textOn = true;
                    }
                }

                // Fade in studio logo
                if (bbqAlpha < 255)
                {
                    bbqAlpha++;
                }

                // slide in text
                float center = (ScreenManager.ViewPort.Height / 2 + bbqLogo.Height / 2);
                // Center is the bottom edge of the centred logo. Example: height 720 and a logo
                // 200 tall give 460, so a tagline starting at 1080 moves 5 pixels per update for
                // 124 updates before the thud cue can play.
                if (currentTextPos.Y > center)
				{
					currentTextPos.Y -= 5;
				}
                else if (thudCue.IsPrepared == true)
                {
                    thudCue.Play();
                }

                // Wait for end of thud, then start meaty
                if (thudCue.IsStopped == true)
                {
                    // This runs once the thud cue has stopped. The first pass plays meaty, and
                    // later passes, after meaty has also stopped, count down the pause.
                    if (meatyCue.IsPrepared == true)
                    {
                        meatyCue.Play();
                    }
                    else if (meatyCue.IsStopped == true)
                    {
                        bbqPauseElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (bbqPauseElapsed >= BBQPAUSE)
                        {
                            bbqDone = true;
                        }
                    }
                }

                // When done with the studio logo, start with PRISAREN
                if (bbqDone == true)
                {
					// Start scribble
                    if (scribbleCue.IsPrepared == true)
                    {
                        scribbleCue.Play();
                    }

                    // Fade in PRISAREN logo
                    if (prisarenAlpha < 255)
                    {
                        // The second logo fades at the same one-step-per-update rate, and the hold
                        // timer only starts once it reaches 255.
                        prisarenAlpha++;
                    }
                    else
                    {
                        // Wait at end
                        prisarenPauseElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (prisarenPauseElapsed >= RAEPAUSE)
                        {
                            prisarenDone = true;
                        }
                    }
                    
                }

                // When both done, fade splash screen in
                if ((bbqDone == true) && (prisarenDone == true))
                {
					// Cash register sounds
                    if (acdCue.IsPrepared == true)
                    {
                        // The cash register cue plays on the first update after both earlier
                        // stages are done.
                        acdCue.Play();
                    }

                    // Fade in splash screen
                    if (splashAlpha < 255)
                    {
                        // Splash opacity rises to 255 and stays there; nothing in this screen
                        // moves on after that without a Start press.
                        splashAlpha++;
                    }
                }
            }
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // Look for the Start button to advance
            if (input == null)
                throw new ArgumentNullException("input");

            // Pressing Start on any player's gamepad advances the game
            for (int i = 0; i < 4; i++)
            {
                if (input.CurrentGamePadStates[i].IsButtonDown(Buttons.Start))
                {
                    // This can fire at any stage of the sequence, not only after the game logo has
                    // appeared.
                    LoadingScreen.Load(ScreenManager, true, null, new BackgroundScreen(), new MenuScreen());
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Only one stage is drawn: the studio logo until bbqDone, then the second logo until
            // prisarenDone, then the game logo.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Studio logo
            if (bbqDone == false)
            {
                // Logo
                spriteBatch.Draw(bbqLogo, new Vector2(ScreenManager.ViewPort.Width / 2 - bbqLogo.Width / 2, ScreenManager.ViewPort.Height / 2 - bbqLogo.Height / 2), new Color(Color.White.R, Color.White.G, Color.White.B, bbqAlpha));
                // Tagline
                spriteBatch.DrawString(mediumFont, TEETH, currentTextPos, new Color(Color.Silver.R, Color.Silver.G, Color.Silver.B, bbqAlpha));
            }
            else if (prisarenDone == false)
            {
                // PRISAREN
                spriteBatch.Draw(prisarenLogo, new Vector2(ScreenManager.ViewPort.Width / 2 - prisarenLogo.Width / 2, ScreenManager.ViewPort.Height / 2 - prisarenLogo.Height / 2), new Color(Color.White.R, Color.White.G, Color.White.B, prisarenAlpha));
                // Design by
                spriteBatch.DrawString(mediumFont, GRAPHICSDESIGN, new Vector2(ScreenManager.ViewPort.Width / 2 - mediumFont.MeasureString(GRAPHICSDESIGN).X / 2, ScreenManager.ViewPort.Height / 2 - prisarenLogo.Height / 2 - mediumFont.MeasureString(GRAPHICSDESIGN).Y), new Color(Color.Silver.R, Color.Silver.G, Color.Silver.B, prisarenAlpha));
                // Site
                spriteBatch.DrawString(mediumFont, RAESITE, new Vector2(ScreenManager.ViewPort.Width / 2 - mediumFont.MeasureString(RAESITE).X / 2, ScreenManager.ViewPort.Height / 2 + prisarenLogo.Height / 2 + mediumFont.MeasureString(RAESITE).Y), new Color(Color.Silver.R, Color.Silver.G, Color.Silver.B, prisarenAlpha));
            }
            else if ((bbqDone == true) && (prisarenDone == true))
            {
                // Splash screen
                spriteBatch.Draw(ScreenManager.ACDLogo, new Vector2(ScreenManager.ViewPort.Width / 2 - ScreenManager.ACDLogo.Width / 2, ScreenManager.ViewPort.Height / 2 - ScreenManager.ACDLogo.Height / 2), new Color(Color.White.R, Color.White.G, Color.White.B, splashAlpha));
            }
            
            // Click text if needed
            if (textOn == true)
            {
                // The pipe put into the resource string marks where DrawText places the Start
                // button image instead of a character.
                string text = string.Format(Resources.PressToContinue, "|");

                // The width includes the button image at a quarter of its size. Example: viewport
                // 1280, text 400 wide and an image 128 wide give X = 640 - (400 + 32) / 2 = 424.
                Vector2 position = new Vector2(ScreenManager.ViewPort.Width / 2 - (smallFont.MeasureString(text).X + ScreenManager.SmallStart.Width / 4) / 2, ScreenManager.ViewPort.TitleSafeArea.Y);

                DrawText(text, position, ref spriteBatch);
            }

            spriteBatch.End();

            // While transitioning, the back buffer is darkened by the inverse of TransitionAlpha.
            if (TransitionPosition > 0)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
        }

        #endregion

        #region Misc

        /// <summary>
        /// Draws the text one character at a time, advancing X by each glyph's measured width. Each
        /// pipe becomes the SmallStart image at quarter size, and every other character is drawn in
        /// red. Position is a struct copy, so the caller's vector is not moved.
        /// </summary>
        private void DrawText(string text, Vector2 position, ref SpriteBatch spriteBatch)
        {
            // Break string into an array of individual chars
            string[] chars = new string[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                chars[i] = text.Substring(i, 1);
            }

            foreach (string str in chars)
            {
                switch (str)
                {
                    case "|":
                        spriteBatch.Draw(ScreenManager.SmallStart, new Rectangle((int)position.X, (int)position.Y, ScreenManager.SmallStart.Width / 4, ScreenManager.SmallStart.Height / 4), Color.White);
                        position.X += ScreenManager.SmallStart.Width / 4;
                        break;
                    default:
                        spriteBatch.DrawString(smallFont, str, position, Color.Red);
                        position.X += smallFont.MeasureString(str).X;
                        break;
                }
            }
        }
        #endregion
    }
}
