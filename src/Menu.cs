/*
 * Keeps an ordered list of menu items and a cursor index, and forwards each frame's work to them.
 * Update passes the frame to every item. Draw gives the item at the cursor the selected texture
 * and every other item the unselected one. The navigation actions move the cursor with wraparound,
 * or pass select and cancel to the item under it. IsActive gates updating, drawing, navigation and
 * selection alike, so Stop or TransitionOut freezes the menu until Start is called.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarCashDash
{
    class Menu
    {
        enum Transition
        {
            In,
            Out,
            None
        };

        public List<MenuItem> MenuItems;
        /// <summary>
        /// Index into MenuItems of the highlighted item; it starts at 0 and is kept in range by the
        /// wraparound in NextMenuItem and PreviousMenuItem.
        /// </summary>
        private int currentMenuItem;
        private SpriteFont font;

        public string MenuTitle;
        public bool IsActive = true;
        private Transition transitionMode;

        private Texture2D currentTexture;

        public Menu(string title, SpriteFont font)
        {
            this.MenuTitle = title;
            MenuItems = new List<MenuItem>();
            this.font = font;
        }

        public void Update(GameTime gameTime)
        {
            if (IsActive)
            {
                foreach (MenuItem mymenuitem in MenuItems)
                {
                    mymenuitem.Update(gameTime);
                }
            }
        }

        public void Draw(GameTime gameTime, ref SpriteBatch spriteBatch, ref Texture2D selectedTex, ref Texture2D notSelectedTex)
        {
            if (IsActive)
            {
                bool selected;
                for (int i = 0; i < MenuItems.Count; i++)
                {
                    selected = false;
                    if (i == currentMenuItem)
                    {
                        selected = true;
                        currentTexture = selectedTex;
                    }
                    else
                    { currentTexture = notSelectedTex; }

                    MenuItems[i].Draw(gameTime, ref spriteBatch, ref font, ref currentTexture, selected);
                }
            }
        }

        #region Actions
        public void Start()
        {
            IsActive = true;
        }

        public void Stop()
        {
            IsActive = false;
        }

        public void TransitionIn()
        {
            transitionMode = Transition.In;
        }

        public void TransitionOut()
        {
            IsActive = false;
            transitionMode = Transition.Out;
        }

        public void AddMenuItem(MenuItem item)
        {
            MenuItems.Add(item);
        }

        public void NextMenuItem()
        {
            if (IsActive)
            {
                currentMenuItem++;
                // Wraps past the last item to the first: with three items, index 2 becomes 3,
                // which exceeds 2 and resets to 0.
                if (currentMenuItem > (MenuItems.Count - 1))
                {
                    currentMenuItem = 0;
                }
            }
        }

        public void PreviousMenuItem()
        {
            if (IsActive)
            {
                currentMenuItem--;
                if (currentMenuItem < 0)
                {
                    // Wraps before the first item to the last: with three items, index 0 becomes
                    // -1 and is set to 2.
                    currentMenuItem = (MenuItems.Count - 1);
                }
            }
        }

        public void SelectMenuItem()
        {
            if (IsActive)
            {
                // The item raises its OnSelect event with its Text as the name; the menu does
                // nothing else on select.
                MenuItems[currentMenuItem].Select();
            }
        }

        public void CancelMenuItem()
        {
            if (IsActive)
            {
            MenuItems[currentMenuItem].Cancel();
            }
        }
        #endregion
    }
}
