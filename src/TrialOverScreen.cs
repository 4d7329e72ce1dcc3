/*
 * Shows the end-of-trial screen: a faded background and logo, two centred lines of text, Buy Game
 * and Exit Game button prompts, and a crowd of celebrating avatars drawn in 3D before a fixed
 * camera. LoadContent lays out the crowd avatars held by the screen manager, Update animates them
 * each frame and loads the splash screen as soon as the game is no longer in trial mode, and
 * HandleInput lets the player buy, sign in, quit, or trigger a reaction from the screen manager's
 * running avatar.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarCashDash
{
    class TrialOverScreen : GameScreen
    {
        ContentManager content;

        float aspectRatio;

        Random random = new Random();
        Camera3D currentCamera = new Camera3D();

        public TrialOverScreen()
        {
            // Half-second fades in and out; Draw applies the fade through TransitionAlpha.
            TransitionOnTime = TimeSpan.FromSeconds(.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);
        }

        public override void LoadContent()
        {
            // The content manager is created only once, so reloading the screen reuses it.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            aspectRatio = this.ScreenManager.GraphicsDevice.Viewport.AspectRatio;

            currentCamera = new Camera3D();
            currentCamera.Name = "Main Camera";
            // The camera sits 15 units in front of the origin looking straight at it; Update
            // passes this camera to every crowd avatar.
            currentCamera.Target = new Vector3(0, 0, 0);
            currentCamera.Position = new Vector3(0, 0, 15);

            InitCrowd();
        }

        private void InitCrowd()
        {
            // Indices 0 to 4 get fixed spots with positive X and negative Y, and avatars past the
            // fifth are placed at the origin; every avatar gets the same rotation.
            for (int i = 0; i < ScreenManager.CrowdDudes.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(5.9538217f, -3.7870896f, 0f);
                                break;
                    case 1:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(7.3235292f, -4.1790032f, 0f);
                                    break;
                    case 2:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(5.155523f, -4.3966837f, 0f);
                                    break;
                    case 3:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(3.3709822f, -3.0798714f, 0f);
                                    break;
                    case 4:
                        ScreenManager.CrowdDudes[i].Position = new Vector3(6.731818f, -2.792887f, 0f);
                                    break;
                    default:
                        ScreenManager.CrowdDudes[i].Position = Vector3.Zero;
                        break;
                }
                ScreenManager.CrowdDudes[i].Rotation = new Vector3(0, 3, 0f);
                // The first three get different celebration animations, the next two wave, and any
                // further avatar keeps whatever animation it already had.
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

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Once trial mode ends, for example after a purchase, the background and splash
            // screens are loaded through LoadingScreen; the crowd is animated only while still in
            // trial.
            if (!Guide.IsTrialMode)
            {
                LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new SplashScreen());
            }
            else
            {
                foreach (AvatarDude dude in ScreenManager.CrowdDudes)
                {
                    // Each avatar's face is turned by the same fixed input before its animation
                    // advances with this screen's camera and aspect ratio.
                    dude.UpdateAvatarMovementFace(gameTime, new Vector2(-0.15f, -0.5f));
                    dude.Update(gameTime, currentCamera, aspectRatio, false);
                }
            }

            // false is passed for coveredByOtherScreen whatever the caller reported.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;
            // The triggers act only while the running avatar is in its run animation, so after a
            // faint or laugh further presses do nothing until it runs again.
            if (input.IsNewButtonPress(Buttons.RightTrigger, null, out playerIndex))
            {
                if (ScreenManager.RunningDude.CurrentType == AnimationType.Run)
                {
                    ScreenManager.SoundBank.PlayCue("singleShot");
                    ScreenManager.RunningDude.CurrentType = AnimationType.Faint;
                }
            }
            if (input.IsNewButtonPress(Buttons.LeftTrigger, null, out playerIndex))
            {
                if (ScreenManager.RunningDude.CurrentType == AnimationType.Run)
                {
                    ScreenManager.SoundBank.PlayCue("fart");
                    ScreenManager.RunningDude.CurrentType = AnimationType.Laugh;
                }
            }

            // X quits at once, with no confirmation box.
            if (input.IsNewButtonPress(Buttons.X, null, out playerIndex))
            {
                ScreenManager.Game.Exit();
            }

            if (input.IsNewButtonPress(Buttons.A, null, out playerIndex)
            && Guide.IsTrialMode)
            {
                // A opens the marketplace only for a player signed in to Live with purchase
                // rights; otherwise it opens the sign-in guide for one player, limited to online
                // profiles.
                if (playerIndex.PlayerCanBuy())
                {
                    Guide.ShowMarketplace(playerIndex);
                }
                else
                {
                    Guide.ShowSignIn(1, true);
                }
            }



            base.HandleInput(input, gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            byte fade = TransitionAlpha;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // Background and logo are tinted with the transition alpha so they fade with the
            // screen.
            spriteBatch.Draw(ScreenManager.ScrollingBackgroundTex, fullscreen, new Color(255, 255, 255, (int)fade));

            float scale = .5f;
            // The logo is drawn at half size, so its half width is scaled too when centring it
            // horizontally at the top of the title-safe area.
            Vector2 position = new Vector2((ScreenManager.ViewPort.Width / 2) - (ScreenManager.ACDLogo.Width / 2) * scale, ScreenManager.ViewPort.TitleSafeArea.Y);
            spriteBatch.Draw(ScreenManager.ACDLogo, position, null, new Color(255, 255, 255, (int)fade), 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);

            String trialOver = "Thanks for playing, but your trial period of 5 minutes is now over.";
            position.X = (ScreenManager.ViewPort.Width / 2) - (ScreenManager.Font.MeasureString(trialOver).X / 2);
            position.Y += ScreenManager.ACDLogo.Height * scale;
            TextHelper.Draw3DText(ref spriteBatch, ScreenManager.Font, trialOver, position, 1.0f);

            // The second line goes two thirds of the first line's height below it.
            position.Y += ScreenManager.Font.MeasureString(trialOver).Y / 1.5f;

            trialOver = "Please buy the game to remove all trial restrictions.";
            position.X = (ScreenManager.ViewPort.Width / 2) - (ScreenManager.Font.MeasureString(trialOver).X / 2);
            TextHelper.Draw3DText(ref spriteBatch, ScreenManager.Font, trialOver, position, 1.0f);

            scale = 1.0f;
            string text = "Buy Game";

            // Buy Game is right-aligned in the title-safe area: its X is the right edge minus the
            // icon width and the text width; both buttons take their Y from the X icon's height,
            // placing them on the bottom edge.
            position.X = ScreenManager.ViewPort.TitleSafeArea.X + ScreenManager.ViewPort.TitleSafeArea.Width - (ScreenManager.SmallA.Width * scale) - ScreenManager.Font.MeasureString(text).X;
            position.Y = ScreenManager.ViewPort.TitleSafeArea.Y + ScreenManager.ViewPort.TitleSafeArea.Height - ScreenManager.SmallX.Height * scale;
            ButtonHelper.Draw(ScreenManager.SmallA, text, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, position, ScreenManager.Font, Color.Yellow, scale);

            text = "Exit Game";

            position.X = ScreenManager.ViewPort.TitleSafeArea.X;
            position.Y = ScreenManager.ViewPort.TitleSafeArea.Y + ScreenManager.ViewPort.TitleSafeArea.Height - ScreenManager.SmallX.Height * scale;
            ButtonHelper.Draw(ScreenManager.SmallX, text, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, position, ScreenManager.Font, Color.Yellow, scale);

            spriteBatch.End();

            // The crowd is drawn once the sprite batch has ended, after all the 2D elements.
            DrawCrowd(gameTime);
        }

        private void DrawCrowd(GameTime gameTime)
        {
            foreach (AvatarDude dude in ScreenManager.CrowdDudes)
            {
                dude.Draw(gameTime, false);
            }
        }

        void ConfirmExit()
        {
            // Only the Accepted event is handled, and it exits the game.
            MessageBoxScreen screen = new MessageBoxScreen(Resources.ConfirmExit, MessageBoxScreen.MsgBoxButtons.YesNo);

            screen.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(screen, ControllingPlayer);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }
    }
}
