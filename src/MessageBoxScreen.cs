/*
 * Shows a message in a framed popup with up to two answer buttons and, in trial mode, a third that
 * offers to buy the game. The constructor fixes the button set and labels. HandleInput turns
 * select, cancel or X presses into the Accepted or Cancelled event or a marketplace visit before
 * exiting. Draw sizes the frame from the measured message and lays the button icons along its
 * bottom. IncludeOk and IncludeCancel decide which buttons exist for both input and drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarCashDash
{
  class MessageBoxScreen : GameScreen
  {
    /// <summary>
    /// Pixel margin that insets the button icons from the frame's left and bottom edges.
    /// </summary>
    const int BUTTONADJUST = 10;

    /// <summary>
    /// Yes and Ok give only an accept button, No and Cancel give only a cancel button, and YesNo
    /// and OkCancel give both. The Ok family gets Ok/Cancel labels and the Yes family gets Yes/No
    /// labels.
    /// </summary>
    public enum MsgBoxButtons
    {
      Yes,
      No,
      YesNo,
      Ok,
      Cancel,
      OkCancel
    }

    string message;
    string okButtonText;
    string cancelButtonText;
    Texture2D gradientTexture;
    MsgBoxButtons buttons;

    #region Events

    /// <summary>
    /// Event raised when the user selects ok.
    /// </summary>
    public event EventHandler<PlayerIndexEventArgs> Accepted;


    /// <summary>
    /// Event raised when the user cancels the message box.
    /// </summary>
    public event EventHandler<PlayerIndexEventArgs> Cancelled;

    #endregion

    public MessageBoxScreen(string message, MsgBoxButtons buttons)
        : this(message, true, buttons)
    {

    }

    public MessageBoxScreen(string message, bool includeUsageText, MsgBoxButtons buttons)
    {
      // The four blank lines make the measured text taller, and since the frame is sized from that
      // measurement they leave an empty band at its bottom where the buttons are drawn.
      this.message = message + "\n\n\n\n";
      this.buttons = buttons;

      if (buttons == MsgBoxButtons.Ok || buttons == MsgBoxButtons.Cancel || buttons == MsgBoxButtons.OkCancel)
      {
        okButtonText = Resources.Ok;
        cancelButtonText = Resources.Cancel;
      }
      else
      {
        okButtonText = Resources.Yes;
        cancelButtonText = Resources.No;
      }

      IsPopup = true;
      TransitionOnTime = TimeSpan.FromSeconds(0.2);
      TransitionOffTime = TimeSpan.FromSeconds(0.2);

    }


    /// <summary>
    /// Loads graphics content for this screen. This uses the shared ContentManager
    /// provided by the Game class, so the content will remain loaded forever.
    /// Whenever a subsequent MessageBoxScreen tries to load this same content,
    /// it will just get back another reference to the already loaded data.
    /// </summary>
    public override void LoadContent()
    {
      ContentManager content = ScreenManager.Game.Content;
      gradientTexture = content.Load<Texture2D>("Assets\\textures\\textbox");
    }


    /// <summary>
    /// Responds to user input, accepting or cancelling the message box.
    /// </summary>
    public override void HandleInput(InputState input, GameTime gameTime)
    {
      PlayerIndex playerIndex;

      // We pass in our ControllingPlayer, which may either be null (to
      // accept input from any player) or a specific index. If we pass a null
      // controlling player, the InputState helper returns to us which player
      // actually provided the input. We pass that through to our Accepted and
      // Cancelled events, so they can tell which player triggered them.
      if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
      {
        // Select input is ignored when the box has no accept button, so a Cancel or No box stays
        // open until it is cancelled; likewise cancel input does nothing for an Ok or Yes box.
        if (IncludeOk())
        {
          // Raise the accepted event, then exit the message box.
          if (Accepted != null)
            Accepted(this, new PlayerIndexEventArgs(playerIndex, false));

          ExitScreen();
        }
      }
      else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
      {
        if (IncludeCancel())
        {
          // Raise the cancelled event, then exit the message box.
          if (Cancelled != null)
            Cancelled(this, new PlayerIndexEventArgs(playerIndex, false));

          ExitScreen();
        }
      }
      else
        if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
          if (Guide.IsTrialMode)
          {
            // X acts only in trial mode. A player for whom PlayerCanBuy returns true is sent to
            // the marketplace and the box closes. Otherwise the sign-in guide opens with one pane
            // limited to online profiles, and the box stays up.
            if (playerIndex.PlayerCanBuy())
            {
              Guide.ShowMarketplace(playerIndex);
              ExitScreen();
            }
            else
              Guide.ShowSignIn(1, true);
          }
    }


    /// <summary>
    /// Draws the message box.
    /// </summary>
    public override void Draw(GameTime gameTime)
    {
      SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
      SpriteFont font = ScreenManager.Font;

      // Darken down any other screens that were drawn beneath the popup.
      ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

      // Center the message text in the viewport.
      Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
      Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
      Vector2 textSize = font.MeasureString(message);
      // Centers the padded text: a 1280x720 viewport and a 400x200 message give a top-left corner
      // of (440, 260). The frame then extends 32 px past the text on each side and 16 px above and
      // below.
      Vector2 textPosition = (viewportSize - textSize) / 2;

      // The background includes a border somewhat larger than the text itself.
      Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - 32,
                                                    (int)textPosition.Y - 16,
                                                    (int)textSize.X + 64,
                                                    (int)textSize.Y +32);

      // Alpha follows the screen's transition, so frame and message fade in and out together. The
      // button icons and labels drawn below use full white and do not fade.
      Color color = new Color(255, 255, 255, (int)TransitionAlpha);

      //start sprite batch, draw and stop
      spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

      //  Draws the dialog box itself
      spriteBatch.Draw(gradientTexture, backgroundRectangle, color);

      //Draws the message
      spriteBatch.DrawString(font, message, textPosition, color);

      //Draws ok button
      Vector2 okButtonPosition = new Vector2(backgroundRectangle.X + BUTTONADJUST + BUTTONADJUST, backgroundRectangle.Y + backgroundRectangle.Height - ScreenManager.SmallA.Height - BUTTONADJUST);
      // The accept icon sits two margins in from the frame's left edge, with its bottom one margin
      // above the frame's bottom. Its label is drawn to its right, centered on its height.
      if (IncludeOk())
        ButtonHelper.Draw(ScreenManager.SmallA, okButtonText, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, okButtonPosition, ScreenManager.Font, Color.White);

      //Draws cancel button
      Vector2 cancelButtonPosition = new Vector2(backgroundRectangle.X + backgroundRectangle.Width - ScreenManager.SmallB.Width - ScreenManager.Font.MeasureString(Resources.No).X + 10, backgroundRectangle.Y + backgroundRectangle.Height - ScreenManager.SmallB.Height - BUTTONADJUST);
      // The cancel icon is placed in from the right edge, leaving room for a label measured from
      // the No text. Its label is drawn to its left.
      if (IncludeCancel())
        ButtonHelper.Draw(ScreenManager.SmallB, cancelButtonText, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Left, cancelButtonPosition, ScreenManager.Font, Color.White);

      //Draws buy game button
      if (Guide.IsTrialMode)
      {
        // The buy icon is centered horizontally on the frame, on the row set by the cancel icon's
        // height, with its label above it. It appears only in trial mode, matching when
        // HandleInput reacts to X.
        Vector2 pauseFullgameButtonPosition = new Vector2(backgroundRectangle.X + backgroundRectangle.Width / 2 - ScreenManager.SmallX.Width / 2, backgroundRectangle.Y + backgroundRectangle.Height - ScreenManager.SmallB.Height - BUTTONADJUST);
        ButtonHelper.Draw(ScreenManager.SmallX, Resources.Buy, spriteBatch, ButtonHelper.TextAlignment.MiddleTop, ButtonHelper.TextPosition.Top, pauseFullgameButtonPosition, ScreenManager.Font, Color.White);
      }
      

      spriteBatch.End();
    }

    /// <summary>
    /// True for Cancel, OkCancel, No and YesNo; a new enum value gets a cancel button only if it is
    /// listed here.
    /// </summary>
    bool IncludeCancel()
    {
      if (buttons == MsgBoxButtons.Cancel || buttons == MsgBoxButtons.OkCancel || buttons == MsgBoxButtons.No || buttons == MsgBoxButtons.YesNo)
        return true;
      else
        return false;
    }

    /// <summary>
    /// Accept counterpart of IncludeCancel: true for Ok, OkCancel, Yes and YesNo.
    /// </summary>
    bool IncludeOk()
    {
      if (buttons == MsgBoxButtons.Ok || buttons == MsgBoxButtons.OkCancel || buttons == MsgBoxButtons.Yes || buttons == MsgBoxButtons.YesNo)
        return true;
      else
        return false;
    }
  }
}
