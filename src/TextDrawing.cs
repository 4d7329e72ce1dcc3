/*
 * Reveals a string one character at a time, typewriter style. Update only accumulates elapsed
 * seconds; Draw renders the revealed prefix and, once the pause has passed, shows one more
 * character. Because the index advances inside Draw, at most one character appears per drawn
 * frame, whatever the pause.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarCashDash
{
  public class TextDrawing
  {
    float pauseBetweenCharacters;
    /// <summary>
    /// Seconds since the last character was revealed; reset to zero on each reveal.
    /// </summary>
    float elapsedTime;
    string drawString;
    /// <summary>
    /// Number of characters shown, from 0 to the string length. Setting DrawString to a shorter
    /// string without lowering this value makes Draw throw ArgumentOutOfRangeException.
    /// </summary>
    int currentCharIndex;

    public float PauseBetweenCharacters
    {
      get
      {
        return pauseBetweenCharacters;
      }
      set
      {
        pauseBetweenCharacters = value;
      }
    }
    public int CurrentCharIndex
    {
      get
      {
        return currentCharIndex;
      }
      set
      {
        currentCharIndex = value;
      }
    }
    public string DrawString
    {
      get
      {
        return drawString;
      }
      set
      {
        drawString = value;
      }
    }

    public TextDrawing(string theString, float thePause)
    {
      pauseBetweenCharacters = thePause;

      elapsedTime = 0;

      drawString = theString;

      //Start at the 0th index
      currentCharIndex = 0;
    }

    public void Update(GameTime gameTime)
    {
      elapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
    }

    public void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont, Vector2 textPosition, Color textColor)
    {
      //Draw from the beginning to the current character
      //Second is bounded by the length of the string
      spriteBatch.DrawString(spriteFont,
                             drawString.Substring(0, currentCharIndex),
                             textPosition,
                             textColor);

      //Only add a character if it has been a time greater then specified
      //and we are able to successfully respect the bounds of the string
      if (elapsedTime >= pauseBetweenCharacters && currentCharIndex < drawString.Length)
      {
        //Reset the time
        elapsedTime = 0;

        //Add another character to our list
        //We don't respect the amount of text added with pause
        ++currentCharIndex;
      }
    }
  }
}
