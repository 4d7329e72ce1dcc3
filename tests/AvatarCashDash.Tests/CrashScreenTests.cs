using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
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

            GameDriver.ForgetEarlierGames();
            using (ExceptionHandler handler = new ExceptionHandler(error))
            {
                VirtualPad pad = new VirtualPad();
                handler.RunOneFrame();
                FieldInfo showCannotSend = typeof(ExceptionHandler).GetField("showCannotSend", Private);
                Assert.False((bool)showCannotSend.GetValue(handler));
                Guide.ShowSignIn(4, false);

                // A local profile is not on LIVE and may not send messages: each update with A held
                // also says so in a message box, which the stand-in answers with OK at once. The box
                // hands that answer over on the next call, or, if that call opened it again, the one after.
                Press(handler, pad, PadButton.A);
                Assert.True((bool)showCannotSend.GetValue(handler));
                Assert.Equal(0, SimpleMessageBox.ShowMessageBox("", "", new[] { "OK" }, 0, MessageBoxIcon.Warning) ??
                                SimpleMessageBox.ShowMessageBox("", "", new[] { "OK" }, 0, MessageBoxIcon.Warning));

                // Game.Exit under RunOneFrame only tells the platform to leave its run loop.
                Assert.False(GameDriver.ExitRequested(handler));
                Press(handler, pad, PadButton.B);
                Assert.True(GameDriver.ExitRequested(handler));
            }
        }
    }
}
