/*
 * Draws a button texture at a given spot with a text label beside it, placing the label in two
 * passes: a TextPosition puts it on one side of the texture, then a TextAlignment adjusts that
 * result. The scale overload does all the work, and the other forwards to it with a scale of 1.
 * Only the texture is scaled; the label is always drawn at its font size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarCashDash
{
  /// <summary>
  /// Text position in relation to button
  /// </summary>
  public static class ButtonHelper
  {
    /// <summary>
    /// Position of text in button
    /// </summary>
    public enum TextAlignment
    {
      Right,
      Left,
      Middle,
      MiddleTop
    }

    /// <summary>
    /// Position of the text relative to the side (left, right, top, bottom) of the button
    /// </summary>
    public enum TextPosition
    {
      Right,
      Left,
      Top,
      Bottom
    }

    /// <summary>
    /// Draws the button with specified properties
    /// </summary>
    public static void Draw(Texture2D buttonTexture, string buttonText, SpriteBatch spriteBatch, TextAlignment txtAlignment, TextPosition txtPosition, Vector2 drawPosition, SpriteFont spriteFont, Color textColor)
    {
      Draw(buttonTexture, buttonText, spriteBatch, txtAlignment, txtPosition, drawPosition, spriteFont, textColor, 1f);
    }

    /// <summary>
    /// Draws the button with specified properties and scale
    /// </summary>
    public static void Draw(Texture2D buttonTexture, string buttonText, SpriteBatch spriteBatch, TextAlignment txtAlignment, TextPosition txtPosition, Vector2 drawPosition, SpriteFont spriteFont, Color textColor, float scale)
    {
      //Measure button text size
      Vector2 txtSize = spriteFont.MeasureString(buttonText);

      //Text position
      Vector2 txtDrawPosition = drawPosition;
      // First pass, using the texture's scaled size: Right starts the label at the texture's right
      // edge, Left ends it at the left edge, Top lifts it by half the texture height plus half the
      // text height, and Bottom starts it below the texture.
      switch (txtPosition)
      {
        case TextPosition.Right:
          txtDrawPosition = new Vector2(drawPosition.X + (buttonTexture.Width * scale), drawPosition.Y);
          break;

        case TextPosition.Left:
          txtDrawPosition = new Vector2(drawPosition.X - (txtSize.X), drawPosition.Y);
          break;

        case TextPosition.Top:
          txtDrawPosition = new Vector2(drawPosition.X, drawPosition.Y - (buttonTexture.Height * scale) / 2f - (txtSize.Y) / 2f);
          break;

        case TextPosition.Bottom:
          txtDrawPosition = new Vector2(drawPosition.X, drawPosition.Y + (buttonTexture.Height * scale));
          break;
      }

      //Text alignment
      switch (txtAlignment)
      {
        // Runs on the first pass's result, so the Right and Left cases replace the X it chose and
        // keep only its Y. Right puts the label's right end one scaled texture width to the left
        // of the draw position.
        case TextAlignment.Right:
          txtDrawPosition = new Vector2(drawPosition.X - (buttonTexture.Width * scale) - (txtSize.X), txtDrawPosition.Y);
          break;

        case TextAlignment.Left:
          txtDrawPosition = new Vector2(drawPosition.X, txtDrawPosition.Y);
          break;

        case TextAlignment.Middle:
          // Middle centers the label vertically on the texture. With a 40 px high texture at scale
          // 1 and 20 px high text, Y grows by (40 - 20) / 2 = 10.
          txtDrawPosition = new Vector2(txtDrawPosition.X, txtDrawPosition.Y + ((buttonTexture.Height * scale) - txtSize.Y) / 2);
          break;

        case TextAlignment.MiddleTop:
          txtDrawPosition = new Vector2(txtDrawPosition.X - txtSize.X / 2 + (buttonTexture.Width * scale) / 2, txtDrawPosition.Y + ((buttonTexture.Height * scale) - txtSize.Y) / 2);
          break;
      }

      //Draw button texture background
      spriteBatch.Draw(buttonTexture, drawPosition, null, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

      //Draw button text
      spriteBatch.DrawString(spriteFont, buttonText, txtDrawPosition, textColor);
    }
  }
}
