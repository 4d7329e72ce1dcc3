using System;

namespace AvatarCashDash
{
    public class SelectEventArgs : EventArgs
    {
        private string name;

        /// <summary>
        /// A menu item select EventArgs
        /// </summary>
        /// <param name="name">Name of the selected menu item</param>
        public SelectEventArgs(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Gets the name of the menu item that called this event
        /// </summary>
        public string Name()
        {
            return this.name;
        }
    }
}
