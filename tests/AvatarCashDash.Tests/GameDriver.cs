// Test helper: runs the real game in-process, one frame at a time, with a virtual controller.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace AvatarCashDash.Tests
{
    public sealed class GameDriver : IDisposable
    {
        public readonly AvatarQuizGame Game;
        public readonly VirtualPad Pad;

        /// <summary>
        /// Extra controllers, for PlayerIndex.Two on.
        /// </summary>
        public readonly VirtualPad[] MorePads;

        /// <summary>
        /// Starts the game; extra controllers are attached before the first frame, the only time
        /// MonoGame reads SDL's device events.
        /// </summary>
        public GameDriver(int morePads = 0)
        {
            Game = new AvatarQuizGame();
            Pad = new VirtualPad();
            MorePads = Enumerable.Range(0, morePads).Select(i => new VirtualPad()).ToArray();
            Step();
        }

        public ScreenManager Screens
        {
            get { return Game.Components.OfType<ScreenManager>().Single(); }
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// Runs the screens' game time forward faster than real time, in steps of stepSeconds,
        /// drawing one real frame after each step.
        /// </summary>
        public void Advance(double seconds, double stepSeconds = 0.1)
        {
            TimeSpan step = TimeSpan.FromSeconds(stepSeconds);
            for (double done = 0; done < seconds; done += stepSeconds)
            {
                Screens.Update(new GameTime(TimeSpan.FromSeconds(done), step));
                Step();
            }
        }

        /// <summary>
        /// Holds the button down for a few frames, then lets go for a few (on pad one unless another is given).
        /// </summary>
        public void Press(PadButton button, VirtualPad pad = null)
        {
            pad = pad ?? Pad;
            pad.Set(button, true);
            Step(3);
            pad.Set(button, false);
            Step(3);
        }

        /// <summary>
        /// Steps until a screen of type T is on top and active; fails after maxFrames.
        /// </summary>
        public T WaitFor<T>(int maxFrames = 600) where T : GameScreen
        {
            for (int i = 0; i < maxFrames; i++)
            {
                GameScreen top = Screens.GetScreens().LastOrDefault();
                if (top is T && top.ScreenState == ScreenState.Active)
                    return (T)top;
                Step();
            }
            throw new TimeoutException(typeof(T).Name + " did not come up; screens: " +
                string.Join(", ", Screens.GetScreens().Select(s => s.GetType().Name + " " + s.ScreenState)));
        }

        public void Dispose()
        {
            Game.Dispose();
        }

        /// <summary>
        /// True once the game has called Game.Exit(): RunOneFrame runs no loop that could end, so
        /// the request is read from MonoGame's SDL platform.
        /// </summary>
        public static bool ExitRequested(Game game)
        {
            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            return (int)platform.GetType().GetField("_isExiting", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(platform) > 0;
        }

        /// <summary>
        /// Signs out the stand-in's profiles and drops the SignedIn/SignedOut handlers that screens of
        /// earlier games in this process left behind (their devices are gone), so a sign-in starts afresh.
        /// </summary>
        public static void ForgetEarlierGames()
        {
            ((IList)typeof(Gamer).GetField("signedInGamers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            typeof(SignedInGamer).GetField("SignedIn", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(SignedInGamer).GetField("SignedOut", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
