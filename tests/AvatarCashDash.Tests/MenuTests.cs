/*
 * Drives the game through its menus with a virtual controller and checks which screens, titles,
 * messages and animations each input sequence produces. MenuDriving supplies extension steps on
 * GameDriver that the trial tests also use: a start at the main menu, trigger pulls, stick tilts,
 * reading non-public fields by reflection, counting back-buffer pixels and stepping until a
 * condition holds. Each test opens its own driver in a using block from StartAtMainMenu, so it
 * begins with Start already pressed on the splash screen. Tests that switch Guide.IsTrialMode off
 * restore it to true in finally, because the other tests expect the trial.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace AvatarCashDash.Tests
{
    /// <summary>
    /// Small steps shared by the menu and trial tests.
    /// </summary>
    static class MenuDriving
    {
        /// <summary>
        /// Presses Start on the splash screen and waits for the menu; the caller owns the returned
        /// driver and disposes it.
        /// </summary>
        public static GameDriver StartAtMainMenu()
        {
            GameDriver driver = new GameDriver();
            driver.WaitFor<SplashScreen>();
            driver.Press(PadButton.Start);
            driver.WaitFor<MenuScreen>();
            return driver;
        }

        /// <summary>
        /// Holds the trigger fully for three steps, then releases it for three more, so the pad is
        /// back at rest before the next input.
        /// </summary>
        public static void Pull(this GameDriver driver, PadAxis trigger)
        {
            driver.Pad.Set(trigger, 1);
            driver.Step(3);
            driver.Pad.Set(trigger, 0);
            driver.Step(3);
        }

        /// <summary>
        /// Pushes the left stick down (1) or up (-1) and lets it go.
        /// </summary>
        public static void Tilt(this GameDriver driver, float y)
        {
            // Same hold-then-release pattern as Pull, so the next tilt or press starts with the
            // stick centred.
            driver.Pad.Set(PadAxis.LeftY, y);
            driver.Step(3);
            driver.Pad.Set(PadAxis.LeftY, 0);
            driver.Step(3);
        }

        /// <summary>
        /// The last entry of GetScreens is taken as the topmost screen; Last throws if there are no
        /// screens.
        /// </summary>
        public static GameScreen Top(this GameDriver driver)
        {
            return driver.Screens.GetScreens().Last();
        }

        /// <summary>
        /// Reads a non-public instance field of the owner's runtime type; GetField returns null for
        /// an unknown name, so GetValue then throws a NullReferenceException, and a wrong T fails
        /// the cast.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static string MenuTitle(this GameDriver driver)
        {
            // Waits for a MenuScreen and returns the title of its private menu field, such as
            // "Main Menu" or "Play".
            return Field<Menu>(driver.WaitFor<MenuScreen>(), "menu").MenuTitle;
        }

        public static string Message(this GameDriver driver)
        {
            // Trimmed so the text compares equal to the resource strings without surrounding
            // whitespace.
            return Field<string>(driver.WaitFor<MessageBoxScreen>(), "message").Trim();
        }

        /// <summary>
        /// Counts the pixels of the last drawn frame inside area that match.
        /// </summary>
        public static int Pixels(this GameDriver driver, Rectangle area, Func<Color, bool> match)
        {
            // One Color per pixel of area: the 400 by 100 area in the loading test reads 40000
            // pixels.
            Color[] data = new Color[area.Width * area.Height];
            driver.Game.GraphicsDevice.GetBackBufferData(area, data, 0, data.Length);
            return data.Count(match);
        }

        /// <summary>
        /// done is checked before every step, so the loop stops as soon as it holds; after at most
        /// maxFrames steps the Assert calls done once more and fails the test if it is still false.
        /// </summary>
        public static void StepUntil(this GameDriver driver, Func<bool> done, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
                driver.Step();
            Assert.True(done());
        }
    }

    public class MenuTests
    {
        [Fact]
        public void MainMenuTriggersExitBAndCredits()
        {
            using (GameDriver driver = MenuDriving.StartAtMainMenu())
            {
                // The running avatar is captured once so its animation can be read after each
                // trigger pull.
                AvatarDude dude = driver.Screens.RunningDude;
                driver.Pull(PadAxis.RightTrigger);
                Assert.Equal(AnimationType.Faint, dude.CurrentType);
                // The right trigger makes the avatar faint and the left one makes it laugh; each
                // time the test waits for the run animation to return before the next pull.
                driver.StepUntil(() => dude.CurrentType == AnimationType.Run);
                driver.Pull(PadAxis.LeftTrigger);
                Assert.Equal(AnimationType.Laugh, dude.CurrentType);
                driver.StepUntil(() => dude.CurrentType == AnimationType.Run);

                // Exit is the third item; it and B both ask to confirm.
                driver.Press(PadButton.DPadDown);
                // DPadDown and a stick tilt each move the selection one item, so together they go
                // from the first item to the third.
                driver.Tilt(1);
                driver.Press(PadButton.A);
                Assert.Equal(Resources.ConfirmExit, driver.Message());
                // B on the confirmation box cancels it back to the main menu, while B on the main
                // menu itself opens the same confirmation.
                driver.Press(PadButton.B);
                Assert.Equal("Main Menu", driver.MenuTitle());
                driver.Press(PadButton.B);
                Assert.Equal(Resources.ConfirmExit, driver.Message());
                driver.Press(PadButton.B);

                // The selection is still on Exit, so one tilt up lands on the second item, which
                // opens the credits.
                driver.Tilt(-1);
                driver.Press(PadButton.A);
                driver.WaitFor<CreditScreen>();
            }
        }

        [Fact]
        public void GamePickerReachesTheLobbyAndUpnDownIsNotInTheTrial()
        {
            using (GameDriver driver = MenuDriving.StartAtMainMenu())
            {
                // A on Play, then A on the first game, reaches the lobby with GoldRush chosen,
                // read from the lobby's private selectedGame field.
                driver.Press(PadButton.A);
                Assert.Equal("Play", driver.MenuTitle());
                driver.Press(PadButton.A);
                LoginScreen lobby = driver.WaitFor<LoginScreen>();
                Assert.Equal(LoginScreen.GameType.GoldRush, MenuDriving.Field<LoginScreen.GameType>(lobby, "selectedGame"));

                driver.Press(PadButton.B);
                driver.WaitFor<MenuScreen>();
                driver.Press(PadButton.A);
                // One step down from the first game picks RareCoins.
                driver.Press(PadButton.DPadDown);
                driver.Press(PadButton.A);
                lobby = driver.WaitFor<LoginScreen>();
                Assert.Equal(LoginScreen.GameType.RareCoins, MenuDriving.Field<LoginScreen.GameType>(lobby, "selectedGame"));

                driver.Press(PadButton.B);
                driver.WaitFor<MenuScreen>();
                driver.Press(PadButton.A);
                // Up from the starting item reaches UpnDown, as the paid-game test also shows, and
                // in the trial this yields a message box instead of the lobby.
                driver.Press(PadButton.DPadUp);
                driver.Press(PadButton.A);
                Assert.Equal(Resources.NotAvailableInTrial, driver.Message());
                driver.Press(PadButton.B);       // an OK box is not cancelled
                Assert.IsType<MessageBoxScreen>(driver.Top());
                // Only A closes the OK box, returning to the Play menu; B there then goes back to
                // the main menu.
                driver.Press(PadButton.A);
                Assert.Equal("Play", driver.MenuTitle());
                driver.Press(PadButton.B);
                Assert.Equal("Main Menu", driver.MenuTitle());
            }
        }

        [Fact]
        public void CreditsScrollFasterWhileDownIsHeldAndBGoesBack()
        {
            using (GameDriver driver = MenuDriving.StartAtMainMenu())
            {
                driver.Press(PadButton.DPadDown);
                driver.Press(PadButton.A);
                // The first credit line is taken from the credit screen's private creditBlock so
                // its position can be followed.
                CreditLine first = MenuDriving.Field<CreditBlock>(driver.WaitFor<CreditScreen>(), "creditBlock").Lines[0];
                // Runs ten updates of 1/60 s each directly on the screen manager, with a fixed
                // elapsed time, and returns how far the line moved up; a positive result means Y
                // shrank, so the credits scrolled upward.
                Func<float> scrolled = () =>
                {
                    float y = first.Position.Y;
                    for (int i = 0; i < 10; i++)
                        driver.Screens.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0)));
                    return y - first.Position.Y;
                };
                float slow = scrolled();
                driver.Pad.Set(PadButton.DPadDown, true);
                // The first measurement with Down held is discarded, so the fast value comes from
                // ten updates in which the button was already held throughout.
                scrolled();
                float fast = scrolled();
                driver.Pad.Set(PadButton.DPadDown, false);
                // The message shows both distances if the check fails.
                Assert.True(slow > 0 && fast > slow, slow + " then " + fast);

                driver.Press(PadButton.B);
                driver.WaitFor<MenuScreen>();
            }
        }

        [Fact]
        public void TheLoadingScreenShowsLoadingOnlyOnSlowLoads()
        {
            using (GameDriver driver = MenuDriving.StartAtMainMenu())
            {
                // A 400 by 100 area centred on 640, 360 where loading text would show, and a test
                // for strongly green pixels.
                Rectangle middle = new Rectangle(440, 310, 400, 100);
                Func<Color, bool> green = c => c.G > 60 && c.R < 30 && c.B < 30;
                // True only when the loading screen is the single screen left and its state is
                // Active.
                Func<bool> loadingAlone = () => driver.Screens.GetScreens().Length == 1 &&
                    driver.Top() is LoadingScreen && driver.Top().ScreenState == ScreenState.Active;

                // Credits load fast: the loading screen draws nothing.
                driver.Press(PadButton.DPadDown);
                // A is held rather than pressed, so StepUntil can catch the frame where the
                // loading screen stands alone before the button is released.
                driver.Pad.Set(PadButton.A, true);
                driver.StepUntil(loadingAlone);
                // Zero green pixels means the fast credits load drew no loading text.
                Assert.Equal(0, driver.Pixels(middle, green));
                driver.Pad.Set(PadButton.A, false);
                driver.WaitFor<CreditScreen>();

                driver.Press(PadButton.B);
                driver.WaitFor<MenuScreen>();
                // B on the main menu asks to confirm exit; in the trial, accepting loads the
                // trial-over screen slowly enough that more than 50 green pixels appear.
                driver.Press(PadButton.B);
                driver.WaitFor<MessageBoxScreen>();
                driver.Pad.Set(PadButton.A, true);
                driver.StepUntil(loadingAlone);
                Assert.True(driver.Pixels(middle, green) > 50);
                driver.Pad.Set(PadButton.A, false);
                driver.WaitFor<TrialOverScreen>();
            }
        }

        [Fact]
        public void PaidGameOpensUpnDownAndYesExits()
        {
            // Turns the trial off for this test only; finally restores it so later tests run as
            // trial.
            Guide.IsTrialMode = false;
            try
            {
                using (GameDriver driver = MenuDriving.StartAtMainMenu())
                {
                    driver.Press(PadButton.A);
                    // Without the trial, up from the starting item opens the UpnDown lobby instead
                    // of the trial message.
                    driver.Press(PadButton.DPadUp);
                    driver.Press(PadButton.A);
                    LoginScreen lobby = driver.WaitFor<LoginScreen>();
                    Assert.Equal(LoginScreen.GameType.UpnDown, MenuDriving.Field<LoginScreen.GameType>(lobby, "selectedGame"));

                    driver.Press(PadButton.B);
                    driver.WaitFor<MenuScreen>();
                    driver.Press(PadButton.B);
                    driver.WaitFor<MessageBoxScreen>();
                    // Accepting the exit confirmation in the paid game requests exit directly,
                    // with no loading or trial-over screen in between.
                    driver.Press(PadButton.A);
                    Assert.True(GameDriver.ExitRequested(driver.Game));
                    Assert.DoesNotContain(driver.Screens.GetScreens(), s => s is LoadingScreen || s is TrialOverScreen);
                }
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }
    }
}
