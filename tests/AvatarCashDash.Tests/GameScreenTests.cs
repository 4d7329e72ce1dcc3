/*
 * Checks screen transitions without a running game: each screen sits under a ScreenManager given
 * null and is stepped by direct Update calls with chosen elapsed times. Parallel test runs are
 * switched off for the whole assembly because the game-driving tests share static sign-in state.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AvatarCashDash.Tests
{
    public class GameScreenTests
    {
        static GameTime Elapsed(double seconds)
        {
            // Total and elapsed time are both the given span, so one call moves a transition on by
            // exactly that many seconds.
            return new GameTime(TimeSpan.FromSeconds(seconds), TimeSpan.FromSeconds(seconds));
        }

        [Fact]
        public void AnExitingScreenIsRemovedOnlyOnceItHasFadedOff()
        {
            ScreenManager manager = new ScreenManager(null);
            BackgroundScreen screen = new BackgroundScreen();
            manager.AddScreen(screen, null);

            // One second is more than the fade-in takes, so the screen starts out fully on.
            screen.Update(Elapsed(1), false, false);
            Assert.Equal(ScreenState.Active, screen.ScreenState);
            Assert.True(screen.IsActive);

            // BackgroundScreen fades off over half a second.
            screen.ExitScreen();
            screen.Update(Elapsed(0.25), false, false);
            Assert.Equal(ScreenState.TransitionOff, screen.ScreenState);
            Assert.Single(manager.GetScreens());

            screen.Update(Elapsed(0.25), false, false);
            Assert.Empty(manager.GetScreens());
        }

        [Fact]
        public void ACoveredScreenHidesAndComesBackWhenUncovered()
        {
            ScreenManager manager = new ScreenManager(null);
            MessageBoxScreen screen = new MessageBoxScreen("", MessageBoxScreen.MsgBoxButtons.Ok);
            manager.AddScreen(screen, null);

            // With the third argument true the screen counts as covered and goes Hidden; with the
            // second true instead, it comes back but stays inactive.
            screen.Update(Elapsed(1), false, true);
            Assert.Equal(ScreenState.Hidden, screen.ScreenState);

            screen.Update(Elapsed(0.1), true, false);
            Assert.Equal(ScreenState.TransitionOn, screen.ScreenState);
            Assert.False(screen.IsActive);

            screen.Update(Elapsed(0.1), false, false);
            Assert.Equal(ScreenState.Active, screen.ScreenState);
            Assert.Single(manager.GetScreens());
        }
    }
}
