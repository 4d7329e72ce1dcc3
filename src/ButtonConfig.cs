/*
 * Records the order in which a player presses the four face buttons and maps each filled slot to
 * an on-screen position. Update fills slots front to back from new presses. Left Shoulder clears
 * the last filled slot and Start empties them all. GetButtonPosition finds a button's slot and
 * returns the position at the same index. Both arrays can be saved as text and restored through
 * the paired Encode and Set methods, which must agree on separators.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace AvatarCashDash
{
    public class ButtonConfig
    {
        // Buttons
        Buttons[] buttons = new Buttons[4];

        // Positions
        Vector2[] buttonPositions = new Vector2[4];


        /// <summary>
        /// initialize
        /// </summary>
        public void Initialize()
        {
            // The slots form a 2x2 grid 50 pixels apart: 0 top left, 1 top right, 2 bottom left
            // and 3 bottom right. With order B,A,Y,X, A is in slot 1 and is placed at (50, 0).
            buttonPositions[0] = new Vector2(0, 0);
            buttonPositions[1] = new Vector2(50, 0);
            buttonPositions[2] = new Vector2(0, 50);
            buttonPositions[3] = new Vector2(50, 50);
        }

        /// <summary>
        /// update
        /// </summary>
        public void Update(InputState input, PlayerIndex playerIndex, GameTime gameTime)
        {
            // Check for new buttons
            int numButtons = 0;
            // A value of 0 marks an empty slot; the count assumes slots are filled from the front,
            // which is how this method writes them.
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] != 0)
                {
                    numButtons++;
                }
            }

            PlayerIndex player;

            if (numButtons < buttons.Length)
            {
                if (input.IsNewButtonPress(Buttons.A, playerIndex, out player))
                {
                    if (CheckButton(Buttons.A) == false)
                    {
                        // Every new press this frame writes slot numButtons, so if several unused
                        // buttons are pressed together the one checked last (order A, B, X, Y)
                        // keeps the slot; CheckButton stops one button taking two slots.
                        buttons[numButtons] = Buttons.A;
                    }
                }

                if (input.IsNewButtonPress(Buttons.B, playerIndex, out player))
                {
                    if (CheckButton(Buttons.B) == false)
                    {
                        buttons[numButtons] = Buttons.B;
                    }
                }

                if (input.IsNewButtonPress(Buttons.X, playerIndex, out player))
                {
                    if (CheckButton(Buttons.X) == false)
                    {
                        buttons[numButtons] = Buttons.X;
                    }
                }

                if (input.IsNewButtonPress(Buttons.Y, playerIndex, out player))
                {
                    if (CheckButton(Buttons.Y) == false)
                    {
                        buttons[numButtons] = Buttons.Y;
                    }
                }
            }

            // Clear button
            if (input.IsNewButtonPress(Buttons.LeftShoulder, playerIndex, out player))
            {
                if (numButtons > 0)
                {
                    // numButtons was counted at the start of the call, so this clears the last
                    // slot that was filled before this frame.
                    buttons[numButtons - 1] = 0;
                }
            }

            // Reset all buttons
            if (input.IsNewButtonPress(Buttons.Start, playerIndex, out player))
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i] = 0;
                }
            }
        }

        /// <summary>
        /// Check to see if the button exists
        /// </summary>
        bool CheckButton(Buttons button)
        {
            // Check button exist
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] == button)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get buttons position
        /// </summary>
        public Vector2 GetButtonPosition(Buttons button)
        {
            // Check button exist
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] == button)
                {
                    // Positions are indexed by slot, so a button's position follows it when the
                    // order changes; an unassigned button gets Vector2.Zero.
                    return buttonPositions[i];
                }
            }
            return Vector2.Zero;
        }

        /// <summary>
        /// Sets the button order from a long string
        /// </summary>
        public void SetButtonOrder(string btn)
        {
            // Split the string
            string[] s = btn.Split(',');

            // Go through and assign buttons
            buttons[0] = StringToButton(s[0]);
            // The split must yield at least four comma-separated parts or the indexing throws; any
            // extra parts are ignored.
            buttons[1] = StringToButton(s[1]);
            buttons[2] = StringToButton(s[2]);
            buttons[3] = StringToButton(s[3]);
        }

        /// <summary>
        /// Encode buttons to string
        /// </summary>
        public string EncodeButtons()
        {
            // Writes enum names such as A,B,X,Y, which SetButtonOrder and StringToButton read
            // back.
            return string.Format("{0},{1},{2},{3}", buttons[0].ToString(), buttons[1].ToString(),
                                                    buttons[2].ToString(), buttons[3].ToString());
        }

        /// <summary>
        /// Converts a string to button
        /// </summary>
        Buttons StringToButton(string button)
        {
            switch (button)
            {
                case "A": return Buttons.A;
                case "B": return Buttons.B;
                case "X": return Buttons.X;
                case "Y": return Buttons.Y;
            }
            // Any other text, such as the None written for an empty slot, leaves the slot empty.
            return 0;
        }

        /// <summary>
        /// Sets button positions from string
        /// </summary>
        public void SetButtonPositions(string pos)
        {
            // Split the string up
            string[] positions = pos.Split('~');

            // pos needs at least four '~'-separated entries, each an x,y pair.
            buttonPositions[0] = StringToVector2(positions[0]);
            buttonPositions[1] = StringToVector2(positions[1]);
            buttonPositions[2] = StringToVector2(positions[2]);
            buttonPositions[3] = StringToVector2(positions[3]);
        }

        /// <summary>
        /// Returns the positions as a string
        /// </summary>
        public string EncodePositions()
        {
            // Writes x,y pairs joined by '~'; the defaults give 0,0~50,0~0,50~50,50, which
            // SetButtonPositions splits back apart.
            return string.Format("{0},{1}~{2},{3}~{4},{5}~{6},{7}", buttonPositions[0].X, buttonPositions[0].Y,
                                                                buttonPositions[1].X, buttonPositions[1].Y,
                                                                buttonPositions[2].X, buttonPositions[2].Y,
                                                                buttonPositions[3].X, buttonPositions[3].Y);
        }

        /// <summary>
        /// Turns string to vector2
        /// </summary>
        Vector2 StringToVector2(string position)
        {
            string[] s = position.Split(',');

            // float.Parse throws on non-numeric text, and each entry needs at least two
            // comma-separated values.
            return new Vector2(float.Parse(s[0]), float.Parse(s[1]));
        }
    }
}
