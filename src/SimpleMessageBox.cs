/*
 * Wraps the Guide message box in a call that is polled every frame. The first call opens the box
 * and returns null, and later calls return null until a button is chosen. The next call then
 * returns that button index once and resets. A cancelled box clears Showing, so the following call
 * opens it again.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarCashDash
{
    public static class SimpleMessageBox
    {
        #region attributes

        public static bool Showing { get; set; }
        public static int? ShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon)
        {
            if (Guide.IsVisible)
            {
                return null;
            }

            // The return value is stored in our member variable.
            if (dialogResult != null)
            {
                int? tempResult = dialogResult;
                dialogResult = null;
                Showing = false;

                return tempResult;
            }

            if (Showing)
            {
                return null;
            }
            Showing = true;

            Guide.BeginShowMessageBox(title, text, buttons, focusButton, icon, MessageBoxEnd, null);

            return null;
        }

        #endregion

        /// <summary>
        /// Chosen button index, set by the callback and consumed by the next poll.
        /// </summary>
        static int? dialogResult = null;

        static void MessageBoxEnd(IAsyncResult result)
        {
            // The message box has ended, so store the result in our member variable.
            dialogResult = Guide.EndShowMessageBox(result);
            if (dialogResult == null)
            {
                dialogResult = null;
                Showing = false;
            }
        }
    }
}
