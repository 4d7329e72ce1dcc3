/*
 * Stand-in for the Xbox 360 console's Guide (the system UI for sign-in, marketplace, messages
 * and storage device selection): not a real implementation. Nothing is ever shown: sign-in signs
 * in a local profile on each connected controller that has none, the marketplace never buys,
 * message boxes and messages are written to the console and complete at once with the first
 * button, and the storage device selector completes at once with the one device. This copy is
 * always a trial; only the test assembly may set it to paid.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Stubs;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Warning
    }

    /// <summary>
    /// Never thrown by the stand-in, whose Guide is never visible.
    /// </summary>
    public class GuideAlreadyVisibleException : Exception
    {
    }

    public static class Guide
    {
        static readonly string[] gamertags = { "Player One", "Player Two", "Player Three", "Player Four" };
        static readonly StorageDevice storageDevice = new StorageDevice();

        static Guide()
        {
            IsTrialMode = true;
        }

        /// <summary>
        /// Always true: this copy is unpaid. The setter is for the test assembly only.
        /// </summary>
        public static bool IsTrialMode { get; internal set; }

        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Signs in a local profile, with a random avatar, on each connected controller that has
        /// none, at most paneCount of them, and raises SignedInGamer.SignedIn for each.
        /// onlineOnly is ignored.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            int signedIn = 0;
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four && signedIn < paneCount; index++)
            {
                if (Gamer.SignedInGamers[index] == null && GamePad.GetState(index).IsConnected)
                {
                    SignedInGamer gamer = new SignedInGamer(index, gamertags[(int)index], AvatarDescription.CreateRandom());
                    Gamer.AddSignedInGamer(gamer);
                    signedIn++;
                    SignedInGamer.OnSignedIn(gamer);
                }
            }
        }

        /// <summary>
        /// Never buys: the copy stays a trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Guide: the marketplace is not available.");
        }

        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            Console.WriteLine("Guide message from {0}: {1}", player, text);
        }

        /// <summary>
        /// Writes the box to the console and completes at once; the result is the first button.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine("Guide message box: {0}: {1} [{2}]", title, text,
                buttons == null ? "" : string.Join(", ", buttons));
            int? result = 0;
            return CompletedAsyncResult.Complete(result, callback, state);
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)CompletedAsyncResult.End(result);
        }

        /// <summary>
        /// Completes at once with the one storage device.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.Complete(storageDevice, callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)CompletedAsyncResult.End(result);
        }
    }
}
