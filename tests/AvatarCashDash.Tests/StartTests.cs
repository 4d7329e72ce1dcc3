/*
 * Checks that the virtual pad is reported as connected for player one on the splash screen and
 * that pressing Start there opens the main menu.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarCashDash.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOnTheSplashScreenLeadsToTheMainMenu()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.WaitFor<SplashScreen>();
                Assert.True(GamePad.GetState(Microsoft.Xna.Framework.PlayerIndex.One).IsConnected);
                driver.Press(PadButton.Start);
                driver.WaitFor<MenuScreen>();
            }
        }
    }
}
