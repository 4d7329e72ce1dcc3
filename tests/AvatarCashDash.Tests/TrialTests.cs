/*
 * Checks the trial's time limit, the trial-over screen and the buy and sign-in paths with trial
 * mode on and off. Three tests first call ForgetEarlierGames so earlier games do not carry over,
 * and tests that turn Guide.IsTrialMode off restore it to true in finally. A trial display is
 * detected by counting strongly red pixels in the top-right strip of the last drawn frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace AvatarCashDash.Tests
{
    public class TrialTests
    {
        /// <summary>
        /// A 380 by 50 strip at the top right; more than 50 red pixels in it count as the trial
        /// display being drawn.
        /// </summary>
        static readonly Rectangle TopRight = new Rectangle(900, 0, 380, 50);

        static bool Red(Color c)
        {
            return c.R > 150 && c.G < 60 && c.B < 60;
        }

        [Fact]
        public void TheTrialRunsOutIntoTheTrialOverScreenWhereASignsInAndXExits()
        {
            GameDriver.ForgetEarlierGames();
            using (GameDriver driver = MenuDriving.StartAtMainMenu())
            {
                Assert.True(driver.Pixels(TopRight, Red) > 50);
                // left is what remains of the trial, so advancing by left minus 30 should leave
                // the elapsed time between 30 and 1 short of the limit, still on the menu.
                float left = ScreenManager.TRIALTIME - driver.Screens.ElapsedTrialTime;
                driver.Advance(left - 30, 10);
                Assert.InRange(driver.Screens.ElapsedTrialTime, ScreenManager.TRIALTIME - 30, ScreenManager.TRIALTIME - 1);
                Assert.IsType<MenuScreen>(driver.Top());
                // Another 40 passes the limit, so the trial ends and the trial-over screen opens
                // from the menu.
                driver.Advance(40, 10);
                Assert.True(driver.Screens.TrialOver);
                driver.WaitFor<TrialOverScreen>();

                // The profile may not buy, so A opens the sign-in guide.
                driver.Press(PadButton.A);
                // A signed-in gamer for player one shows that A ran the sign-in guide.
                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
                // The avatar still faints on the right trigger here, and only X requests exit.
                driver.Pull(PadAxis.RightTrigger);
                Assert.Equal(AnimationType.Faint, driver.Screens.RunningDude.CurrentType);
                Assert.False(GameDriver.ExitRequested(driver.Game));
                driver.Press(PadButton.X);
                Assert.True(GameDriver.ExitRequested(driver.Game));
            }
        }

        [Fact]
        public void XOnAMessageBoxInTheTrialOffersToBuy()
        {
            GameDriver.ForgetEarlierGames();
            using (GameDriver driver = MenuDriving.StartAtMainMenu())
            {
                driver.Press(PadButton.B);
                MessageBoxScreen box = driver.WaitFor<MessageBoxScreen>();
                // X on the exit confirmation signs the player in while the same box stays on top.
                driver.Press(PadButton.X);
                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
                Assert.Same(box, driver.Top());
            }
        }

        [Fact]
        public void PaidGameHasNoTrialClockAndNoBuyButton()
        {
            GameDriver.ForgetEarlierGames();
            Guide.IsTrialMode = false;
            try
            {
                using (GameDriver driver = MenuDriving.StartAtMainMenu())
                {
                    // No red pixels without the trial, and running past the trial limit keeps the
                    // menu.
                    Assert.Equal(0, driver.Pixels(TopRight, Red));
                    driver.Advance(ScreenManager.TRIALTIME + 10, 10);
                    Assert.IsType<MenuScreen>(driver.Top());

                    driver.Press(PadButton.B);
                    MessageBoxScreen box = driver.WaitFor<MessageBoxScreen>();
                    driver.Press(PadButton.X);
                    // Without the trial, X signs nobody in and the box stays.
                    Assert.Null(Gamer.SignedInGamers[PlayerIndex.One]);
                    Assert.Same(box, driver.Top());
                }
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void BuyingWhileTheTrialIsOverGoesBackToTheStart()
        {
            using (GameDriver driver = MenuDriving.StartAtMainMenu())
            {
                // Accepting exit in the trial opens the trial-over screen; turning trial mode off
                // while it shows sends the game back to the splash screen.
                driver.Press(PadButton.B);
                driver.WaitFor<MessageBoxScreen>();
                driver.Press(PadButton.A);
                driver.WaitFor<TrialOverScreen>();
                Guide.IsTrialMode = false;
                try
                {
                    driver.WaitFor<SplashScreen>();
                }
                finally
                {
                    Guide.IsTrialMode = true;
                }
            }
        }
    }
}
