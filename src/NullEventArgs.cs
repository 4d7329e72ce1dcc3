/*
 * An event payload that carries one bool, set once in the constructor and exposed through a
 * getter-only property.
 */
using System;

namespace AvatarCashDash
{
    /// <summary>
    /// This class is used for sending back a single bool value (an EventArg) to the subscribed screen/s
    /// </summary>
    class NullEventArgs : EventArgs
    {
        /// <summary>
        /// Private boolean variable
        /// </summary>
        private bool boolean;

        /// <summary>
        /// Public access to the private bool variable
        /// </summary>
        public bool Boolean
        {
            get { return boolean; }
        }

        /// <summary>
        /// Constructor of the NullEventArgs class
        /// </summary>
        /// <param name="boolean">Boolean</param>
        public NullEventArgs(bool boolean)
        {
            // There is no setter, so every subscriber reads the value given here.
            this.boolean = boolean;
        }
    }
}
