/*
 * Shows a full-screen error report after an exception: a red border around a black title-safe
 * panel, with yellow apology and instruction text followed by the exception message, stack trace
 * and inner exception. Update polls all four gamepads every frame. B on any pad exits, and A
 * stores that pad in pIndex, then runs the privilege check and message composition. CheckComms
 * sets showCannotSend, which Draw reads to show a red warning. SendMessage uses pIndex to choose
 * the signed-in gamer whose compose screen opens with a shortened error report.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarCashDash
{
    /// <summary>
    /// The exception is set once in the constructor, and Draw and SendMessage read it each time
    /// they run.
    /// </summary>
    public class ExceptionHandler : Game
    {
        private const int TEXTWRAP = 125;  // Width in pixels of wrapped comment text  
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D blank;
        PlayerIndex pIndex;
        bool showCannotSend;
        readonly Exception exception;

        public ExceptionHandler(Exception exception)
        {
            this.exception = exception;
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferMultiSampling = true;  // Turn on anti-aliasing
            // MonoGame asks for 32 samples, more than most devices have; the Xbox 360 used 4.
            graphics.PreparingDeviceSettings += AvatarQuizGame.graphics_PreparingDeviceSettings;
            // Applies the preferred 1280x720 size and multisampling before the game loop starts.
            graphics.ApplyChanges();
            Content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            font = Content.Load<SpriteFont>(@"Assets\fonts\Calibri10");
            blank = Content.Load<Texture2D>(@"Assets\textures\blank");
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }
 
        protected override void Update(GameTime gameTime)
        {
            // Each pad's B button is tested separately, so any one of the four players can close
            // the screen.
            if (GamePad.GetState(PlayerIndex.One).Buttons.B == ButtonState.Pressed)
            {
                Exit();
            }
            if (GamePad.GetState(PlayerIndex.Two).Buttons.B == ButtonState.Pressed)
            {
                Exit();
            }
            if (GamePad.GetState(PlayerIndex.Three).Buttons.B == ButtonState.Pressed)
            {
                Exit();
            }
            if (GamePad.GetState(PlayerIndex.Four).Buttons.B == ButtonState.Pressed)
            {
                Exit();
            }

            // These checks run every frame while A is held, in order One to Four. If several pads
            // hold A in the same frame, each runs in turn and pIndex ends as the last of them.
            if (GamePad.GetState(PlayerIndex.One).Buttons.A == ButtonState.Pressed)
            {
                pIndex = PlayerIndex.One;
                CheckComms();
                SendMessage();
            }
            if (GamePad.GetState(PlayerIndex.Two).Buttons.A == ButtonState.Pressed)
            {
                pIndex = PlayerIndex.Two;
                CheckComms();
                SendMessage();
            }
            if (GamePad.GetState(PlayerIndex.Three).Buttons.A == ButtonState.Pressed)
            {
                pIndex = PlayerIndex.Three;
                CheckComms();
                SendMessage();
            }
            if (GamePad.GetState(PlayerIndex.Four).Buttons.A == ButtonState.Pressed)
            {
                pIndex = PlayerIndex.Four;
                CheckComms();
                SendMessage();
            }
            
            

            base.Update(gameTime);
        }

        private void CheckComms()
        {
            // A blocked gamer sets the flag and returns without sending. Any other result clears
            // the flag, so the red warning goes away once a pad with messaging rights presses A.
            if (PlayerExtensionMethods.CommunicationsAllowed(pIndex) ==
                GamerPrivilegeSetting.Blocked)
            {
                showCannotSend = true;
                return;
            }
            else
            {
                showCannotSend = false;
                SendMessage();
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            spriteBatch.Draw(blank,
                new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height),
                Color.Red);
            // The black title-safe rectangle is drawn over the full-screen red one, leaving red
            // only in the margin outside the title-safe area.
            spriteBatch.Draw(blank,
                new Rectangle(graphics.GraphicsDevice.Viewport.TitleSafeArea.X, graphics.GraphicsDevice.Viewport.TitleSafeArea.Y,
                graphics.GraphicsDevice.Viewport.TitleSafeArea.Width, graphics.GraphicsDevice.Viewport.TitleSafeArea.Height),
                Color.Black);

            // Text starts 10 pixels in from the left edge of the title-safe area and at its top.
            Vector2 pos = new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.X + 10,
                graphics.GraphicsDevice.Viewport.TitleSafeArea.Y);
            Color color = Color.Yellow;

            // Measure how tall we entire string is so as we can leave a gap together with X
            String txt = "Oops - this isn't supposed to happen!!!!!\n\n";

            // TEXTWRAP is the limit passed to TextHelper.WrapUsingEsc for every wrapped block
            // below.
            txt += TextHelper.WrapUsingEsc("Whilst we at Sample Studio have tried our best to get rid of all the bugs in this game, one has obviously slipped through.\n\n", TEXTWRAP);

            txt += "Please help us by either:\n";

            txt += TextHelper.WrapUsingEsc("* Pressing A to compose a message and send it to either of the following gamer tags PlayerOne01 or PlayerTwo02 \n", TEXTWRAP);
            txt += "\n";

            txt += TextHelper.WrapUsingEsc("* Take a photo(s) of the error text on this screen and email us at bugs@samplestudio.example and attach the photo(s).  Please ensure that all text is readable.\n\n", TEXTWRAP);
            txt += "\n";

            spriteBatch.DrawString(font, txt, pos, color);
            // MeasureString covers every line of a string with embedded newlines, so pos moves
            // below the whole block just drawn.
            pos.Y += font.MeasureString(txt).Y;

            txt = "Press A to Compose a message";
            spriteBatch.DrawString(font, txt, pos, color);
            pos.Y += font.MeasureString(txt).Y;

            txt = "Press B to Exit\n";
            spriteBatch.DrawString(font, txt, pos, color);
            pos.Y += font.MeasureString(txt).Y;

            txt = TextHelper.WrapUsingEsc(String.Format("ACD Ex: {0}", exception.Message), TEXTWRAP);
            spriteBatch.DrawString(font, txt, pos, color);
            // Adding the height of "X" leaves one blank line's gap before the trace.
            pos.Y += font.MeasureString(txt).Y + font.MeasureString("X").Y;

            txt = TextHelper.WrapUsingEsc(String.Format("Trace:\n{0}",
                exception.StackTrace), TEXTWRAP);
            spriteBatch.DrawString(font, txt, pos, color);
            pos.Y += font.MeasureString(txt).Y + font.MeasureString("X").Y;

            // String.Format writes a null inner exception as an empty string, so only the heading
            // shows.
            txt = TextHelper.WrapUsingEsc(String.Format("Inner Exception:\n{0}",
                exception.InnerException), TEXTWRAP);
            spriteBatch.DrawString(font, txt, pos, color);

            if (showCannotSend)
            {
                // The warning is placed three times the height of the inner-exception block below
                // that block's start.
                pos.Y += font.MeasureString(txt).Y * 3;
                // This Gamer cannot send message.  Please use a gamer that is able to send messages
                txt = "This Gamer cannot send message.  Please use a gamer that is able to send messages";
                spriteBatch.DrawString(font, txt, pos, Color.Red);
            }
            pos.Y += font.MeasureString(txt).Y;

            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Only sends when a gamer is signed in on pIndex and the Guide is not already showing.
        /// That guard stops the compose screen from being requested again on later frames while A
        /// is still held.
        /// </summary>
        void SendMessage()
        {
            // Don't try to send a message when we've already gone back to the
            // avatar animation or guide UI, or if no one is signed in.
            if (Gamer.SignedInGamers[pIndex] != null && !Guide.IsVisible)
            {
                if (PlayerExtensionMethods.CommunicationsAllowed(pIndex) !=
                    GamerPrivilegeSetting.Blocked)
                {
                    // The report joins the message and stack trace as "ACD-{message} -- {trace} ".
                    String fulltext = String.Format("ACD-{0} -- {1} ",
                               exception.Message, exception.StackTrace);
                    // The text is capped at 200 characters. A 350-character report keeps its first
                    // 200, and a 120-character one is sent whole.
                    String texttosend = fulltext.Substring(0, 
                               Math.Min(200, fulltext.Length));

                    
                    Guide.ShowComposeMessage(pIndex, texttosend,
                            null);
                }
                else
                {
                    // When messaging is blocked, a warning message box with strings from Resources
                    // is shown to that player instead.
                    PlayerExtensionMethods.ShowMessage(pIndex, Resources.NotLoggedInToLive, Resources.NotLoggedInToLiveMessage,
                    MessageBoxIcon.Warning);
                }
            }
        }
    }
}
