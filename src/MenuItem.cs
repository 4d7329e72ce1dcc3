/*
 * Draws one animated menu entry as a background sprite plus text that slides between its start
 * position and a spot 50 pixels to its right while highlighted. Draw sets the target from the
 * selection flag and renders at the current position, while Update moves the current position
 * toward that target, so a change of selection shows from the next Update. The item begins at the
 * origin and travels to its start position at the fast speed, then settles to the default speed.
 * Select and Cancel raise the item's events carrying its Text.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarCashDash
{
    class MenuItem
    {
        #region Constants
        const float DEFAULTSCALE = 0.5f;
        const float HIGHLIGHTEDSCALE = 1.0f;
        const float DEFAULTSPEED = 2.0f;
        const float FASTSPEED = 10.0f;
        const float CLOSEENOUGHTOTARGETDISTANCE = 5.0f;
        #endregion

        #region Event Handlers
        public delegate void EventHandler(Object sender, SelectEventArgs e);
        public event EventHandler OnSelect;
        public event EventHandler OnCancel;
        #endregion

        private Vector2 startPosition = Vector2.Zero;
        private Vector2 currentPosition = Vector2.Zero;
        private Vector2 targetPosition = Vector2.Zero;

        // Text to be displayed
        public string Text = "";
        public string Description = "";

        // Scale of the text
        public float Scale = DEFAULTSCALE;

        public float Speed = DEFAULTSPEED;

        /// <summary>
        /// Becomes true only once the item rests exactly on startPosition, which needs the target
        /// to be startPosition, that is, the item drawn unselected.
        /// </summary>
        private bool inStartPosition;

        public MenuItem(Vector2 startPosition)
        {
            this.startPosition = startPosition;
            targetPosition = startPosition;
        }

        public void Update(GameTime gameTime)
        {
            // Moves Speed pixels per call along the unit direction and snaps once within 5 pixels;
            // from (0,0) toward (100,200) at speed 10, the first step lands near (4.47, 8.94).
            if (Vector2.Distance(targetPosition, currentPosition) > CLOSEENOUGHTOTARGETDISTANCE)
            {
                Vector2 direction = targetPosition - currentPosition;
                if (direction != Vector2.Zero)
                { direction.Normalize(); }

                currentPosition = currentPosition + (direction * Speed);
            }
            else
            {
                currentPosition = targetPosition;
            }

            if (!inStartPosition)
            {
                if (currentPosition == startPosition)
                {
                    inStartPosition = true;
                    Speed = DEFAULTSPEED;
                }
                else
                {
                    Speed = FASTSPEED;
                }
            }
        }

        /// <summary>
        /// Draw a menu item
        /// </summary>
        /// <param name="gameTime">General game timing</param>
        /// <param name="spriteBatch">Sprite batch from main</param>
        /// <param name="font">Font to use</param>
        /// <param name="selected">Is this item selected?</param>
        public void Draw(GameTime gameTime, ref SpriteBatch spriteBatch, ref SpriteFont font, ref Texture2D bgTex, bool selected)
        {
            Color mycolor = Color.White;

            // Resets Scale on every draw, so a value set on the public field from outside is
            // replaced before the text is drawn.
            Scale = DEFAULTSCALE;

            if (selected)
            {
                mycolor = Color.Yellow;
                targetPosition = startPosition + new Vector2(50, 0);
            }
            else
            {
                targetPosition = startPosition;
            }

            // Each item begins and ends its own sprite batch, so the caller must not have the
            // batch already begun when calling Menu.Draw.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(bgTex, currentPosition, null, Color.White, 0, Vector2.Zero, 0.3f, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, Text, currentPosition + new Vector2(20, 0), mycolor, 0, Vector2.Zero , Scale, SpriteEffects.None, 0);

            if (selected)
            {
                TextHelper.Draw3DText(ref spriteBatch, font, TextHelper.WrapText(Description, 20), new Vector2(startPosition.X, 350), Scale);
            }

            spriteBatch.End();
        }

        public void Select()
        {
            OnSelect(this, new SelectEventArgs(Text));
        }

        public void Cancel()
        {
            OnCancel(this, new SelectEventArgs(Text));
        }
    }
}
