/*
 * An event payload that pairs a PlayerIndex with one bool. Both values are set only by the
 * constructor and read through getter-only properties, so they cannot change after the event is
 * raised.
 */
using System;

using Microsoft.Xna.Framework;

namespace AvatarCashDash
{
    /// <summary>
    /// A custom PlayerIndexEventArgs class which builds on the base class by allowing the use of a bool to
    /// be sent in addition to the Microsoft.Xna.Framework.PlayerIndex to
    /// whichever screen is subscribed to this event
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        /// <summary>
        /// Private PlayerIndex variable
        /// </summary>
        private PlayerIndex playerIndex;

        /// <summary>
        /// Public access of Microsoft.Xna.Framework.PlayerIndex
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        /// <summary>
        /// Private bool variable
        /// </summary>
        private bool boolean;

        /// <summary>
        /// Public access of accompanying bool
        /// </summary>
        public bool Boolean
        {
            get { return boolean; }
        }

        /// <summary>
        /// Constructor to create a new instance of the EventArgs class
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="boolean"></param>
        public PlayerIndexEventArgs(PlayerIndex playerIndex, bool boolean)
        {
            // Both values are fixed here, so every handler subscribed to one raise reads the same
            // player and flag, whatever order the handlers run in.
            this.playerIndex = playerIndex;
            this.boolean = boolean;
        }
    }
}
