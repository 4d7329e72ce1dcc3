using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

namespace AvatarCashDash.Tests
{
    public class CrashScreenTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static void Press(Game game, VirtualPad pad, PadButton button)
        {
            pad.Set(button, true);
            for (int i = 0; i < 3; i++) game.RunOneFrame();
            pad.Set(button, false);
            for (int i = 0; i < 3; i++) game.RunOneFrame();
        }

        [Fact]
        public void ACannotSendFromALocalProfileAndBExits()
        {
            Exception error;
            try { throw new InvalidOperationException("forced"); }
            catch (Exception e) { error = e; }

            using (ExceptionHandler handler = new ExceptionHandler(error))
            {
                VirtualPad pad = new VirtualPad();
                handler.RunOneFrame();
                FieldInfo showCannotSend = typeof(ExceptionHandler).GetField("showCannotSend", Private);
                Assert.False((bool)showCannotSend.GetValue(handler));

                // No gamer here may send messages (none signed in, or a local profile not on LIVE).
                Press(handler, pad, PadButton.A);
                Assert.True((bool)showCannotSend.GetValue(handler));

                // Game.Exit under RunOneFrame only tells the platform to leave its run loop.
                Assert.False(GameDriver.ExitRequested(handler));
                Press(handler, pad, PadButton.B);
                Assert.True(GameDriver.ExitRequested(handler));
            }
        }
    }
}
