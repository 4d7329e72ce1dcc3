/*
 * Wraps text to a pixel width by measuring each space-separated word with a SpriteFont and
 * inserting line breaks. It stops adding lines once their total height would reach a limit.
 */
using Microsoft.Xna.Framework.Graphics;
using System;
using Microsoft.Xna.Framework;
using System.Linq;
using System.Text;

namespace AvatarCashDash
{
  /// <summary>
  /// Used for splitting text into lines
  /// </summary>
  public static class WordHelper
  {
    const int asciiSpace = 32;
    const int minAsciiNoUpper = 65;

    const int maxAsciiNoUpper = 90;

    /// <summary>
    /// Splits a Text into lines of a given maxLineWidth.  
    /// rows beyond maxTextHeight will not be output.
    /// </summary>
    public static string WrapText(SpriteFont spriteFont, string text, float maxLineWidth, float maxTextHeight)
    {
      string[] words = text.Split(' ');
      StringBuilder sb = new StringBuilder();

      float lineWidth = 0f;

      //Total text height
      float textHeight = 0f;

      float spaceWidth = spriteFont.MeasureString(" ").X;

      textHeight = spriteFont.MeasureString(" ").Y;

      foreach (string word in words)
      {
        Vector2 size = spriteFont.MeasureString(word);

        // Strict comparison: a word that would end exactly at maxLineWidth moves to a new line,
        // unless it is the first on its line, which keeps it however wide it is.
        if (lineWidth + size.X < maxLineWidth || lineWidth == 0)
        {
          sb.Append(word + " ");
          lineWidth += size.X + spaceWidth;

          // A word holding an embedded newline already ends a line, so the width count restarts
          // from zero.
          if (word.Contains("\n"))
            lineWidth = 0;
        }
        else
        {
          // textHeight starts at one line's height, so the first line is counted. All words after
          // the last line that fits are dropped.
          if ((textHeight + size.Y) < maxTextHeight)
          {
            sb.Append("\n" + word + " ");
            lineWidth = size.X + spaceWidth;
            textHeight += size.Y;
          }
          else
            break;
        }
      }

      return sb.ToString();
    }
  }
}
