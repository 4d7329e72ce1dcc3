/*
 * Shows short notification messages over the game for a few seconds each. Registers itself as
 * the IMessageDisplay service so that screens, the loading screen among them, can find it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarCashDash
{
    class MessageDisplayComponent : DrawableGameComponent, IMessageDisplay
    {
        /// <summary>
        /// How long each message stays on screen.
        /// </summary>
        static readonly TimeSpan MESSAGELIFETIME = TimeSpan.FromSeconds(3);

        class Message
        {
            public string Text;
            public TimeSpan Age;
        }

        SpriteBatch spriteBatch;
        SpriteFont font;

        // The loading screen updates and draws this from its own thread, so the list is locked.
        List<Message> messages = new List<Message>();

        public MessageDisplayComponent(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(IMessageDisplay), this);
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.Content.Load<SpriteFont>("Assets\\fonts\\calibri24");
        }

        public override void Update(GameTime gameTime)
        {
            lock (messages)
            {
                for (int i = messages.Count - 1; i >= 0; i--)
                {
                    messages[i].Age += gameTime.ElapsedGameTime;
                    if (messages[i].Age >= MESSAGELIFETIME)
                    {
                        messages.RemoveAt(i);
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            lock (messages)
            {
                if (messages.Count == 0)
                    return;

                Rectangle safeArea = GraphicsDevice.Viewport.TitleSafeArea;
                Vector2 position = new Vector2(safeArea.Right, safeArea.Top);

                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                foreach (Message message in messages)
                {
                    // Fade each message out over its last second.
                    float alpha = MathHelper.Clamp((float)(MESSAGELIFETIME - message.Age).TotalSeconds, 0, 1);
                    Vector2 size = font.MeasureString(message.Text);
                    position.Y += size.Y;
                    spriteBatch.DrawString(font, message.Text, position - new Vector2(size.X, 0), new Color(Color.White, alpha));
                }
                spriteBatch.End();
            }
        }

        public void ShowMessage(string message, params object[] parameters)
        {
            lock (messages)
            {
                messages.Add(new Message { Text = string.Format(message, parameters) });
            }
        }
    }
}
