/*
 * Static string helpers for on-screen text. They split text by character count or by measured
 * pixel width, center lines with spaces, and read a whole file. Several word wrappers count
 * characters while skipping over angle-bracket tags, and one method draws layered 3D text. None of
 * them keep state between calls; each works only on the string passed in.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using System.IO;

namespace AvatarCashDash
{
  public static class TextHelper
  {
    /// <summary>
    /// Splits a text on charcters rather than on words
    /// </summary>
    public static string SplitText(string theText, int charWidth)
    {
      string tempText = "";

      // Rounded up, so a shorter last row is kept: abcdefg with charWidth 3 gives abc, def and g,
      // each followed by a newline. A charWidth of 0 throws DivideByZeroException.
      int numRows = (theText.Length + charWidth - 1) / charWidth;

      int charCount = 0;

      //Loop for the height of the text
      for (int k = 0; k < numRows; k++)
      {
        //Chop text and add on a new line
        tempText += theText.Substring(charCount, Math.Min(charWidth, theText.Length - charCount)) + "\n";

        charCount += charWidth;
      }

      return tempText;
    }

    /// <summary>
    /// Splits text between spaces based off number of words that would fit on a line
    /// </summary>
    public static string SplitText(string theText, float textWidth, SpriteFont theFont)
    {
      string[] stringArray = theText.Split(' ');

      string parsedText = "", appendStr = theText;

      // Set to one more than the word count because the inner loop decrements before its first
      // use, so the first candidate line holds every remaining word.
      int wordAppendCount = stringArray.Length+1;

      //count of words remaining
      int wordCount = stringArray.Length;

      //offset in string array
      int wordOffset = 0;

      //if the split text size is too big, split it backwards from 
      //end of the array
      while (wordCount > 0)
      {
        // appendStr starts as the whole text, so this loop runs only when the text does not fit.
        // Each pass drops the last word of the candidate until the words from wordOffset fit, or
        // only one word is left, which then has a line to itself; a newline is added after them.
        while (theFont.MeasureString(appendStr).X > textWidth && wordAppendCount > 1)
        {
          wordAppendCount--;

          appendStr = GetWords(stringArray, wordAppendCount, wordOffset) + "\n";
        }

        parsedText += appendStr;

        //always reset our append string
        appendStr = theText;

        // If the text fit without splitting, wordAppendCount is still the word count plus one, so
        // wordCount drops below zero and the loop ends. Example: with words aa bb cc and room for
        // two, the first pass yields aa bb plus a newline, leaving one word at offset 2 for the
        // second pass.
        wordCount -= wordAppendCount;
        wordOffset += wordAppendCount;

        wordAppendCount = wordCount + 1;
      }

      return parsedText;
    }
    
    /// <summary>
    /// Returns the adds the specified number of words from the
    /// string array into one string with offset from the start of the array
    /// </summary>
    public static string GetWords(string[] words, int numWords, int offset)
    {
      // Each word is followed by a space, so the result keeps a trailing space. A count of zero or
      // less gives an empty string, and an offset plus count past the array end throws
      // IndexOutOfRangeException.
      string returnString = "";

      for (int i = 0; i < numWords; i++)
        returnString += words[i + offset] + " ";

      return returnString;
    }

    /// <summary>
    /// Centers text by padding the left of each line to the maximum length line
    /// </summary>
    public static string CenterText(string theText)
    {
      string tempText = "";

      string[] delArray = theText.Split('\n');

      int highest = 0;

      foreach (String txt in delArray)
      {
        if (txt.Length > highest)
        {
          highest = txt.Length;
        }
      }

      foreach (String txt in delArray)
      {
        if (txt.Length < highest)
        {
          int spot = 0;

          // spot is the total width after padding, so PadLeft adds half the difference rounded up.
          // With highest 10 and a 5-character line, spot = 10 - 5 / 2 = 8, which adds 3 spaces.
          spot = highest - ((highest - txt.Length) / 2);

          tempText += txt.PadLeft(spot, ' ') + "\n";
        }
        else
        {
          tempText += txt + "\n";
        }
      }
      // Every line, the last one included, ends with a newline.
      return tempText;
    }

    /// <summary>
    /// Returns a string of all text at the specified file path
    /// </summary>
    public static string LoadText(string filePath)
    {
      //Open file
      StreamReader streamReader = new StreamReader(filePath);

      //Read the whole file
      string theText = streamReader.ReadToEnd();

      //Close the file
      streamReader.Close();

      //Return the file contents
      return theText;
    }

    /// <summary>
    /// Takes a string and an max length, and creates a new
    /// string array of lines of that length.
    /// </summary>
    public static string[] Wrap(string text, int maxLength)
    {
      int i;

      // Line breaks and tabs become spaces, and a space is added after periods, greater-than
      // signs, commas and semicolons so they can end a word. The output therefore never keeps the
      // input's own line breaks.
      text = text.Replace("\n", " ");
      text = text.Replace("\r", " ");
      text = text.Replace(".", ". ");
      text = text.Replace(">", "> ");
      text = text.Replace("\t", " ");
      text = text.Replace(",", ", ");
      text = text.Replace(";", "; ");

      // handles formatting in XNA strings
      text = text.Replace("<br>", " ");
      text = text.Replace(" ", " ");

      // get each word in the paragraph
      string[] arString = text.Split(' ');
      // i is the visible length of the current line; tag words are appended without adding to it.
      i = 0;

      // now put the words back together
      System.Collections.ArrayList lines = new System.Collections.ArrayList(text.Length / maxLength);
      string tempString = "";

      // handle when xna formatting codes exceed line length

      bool escTag = false;

      foreach (string s in arString)
      {
        // skip nulls in the word array (from multiple spaces in a row)
        if (s.Length > 0)
        {
          // handle formatting tags in XNA spritebatch strings - don't include them in the string length
          // this could all be adapted to handle any HTML formatting codes that you would want to max out at a certain 
          // length for a line not including those formatting codes
          if (s.Substring(0, 1) == "<")
            escTag = true;

          // Once a word starts with a less-than sign, it and every following word up to one
          // containing a greater-than sign join the current line regardless of length.
          if (escTag == true)
          {
            // remove the period put in at the line split so we don't get it in the middle of our formatting strings
            if (tempString.EndsWith("."))
              tempString = tempString + s;
            else
              tempString = tempString + " " + s;

            // end the escape sequence when you hit the closing greater than bracket
            if (s.IndexOf(">") > -1)
              escTag = false;
          }
          // if a word doesn't exceed the max then add it to the line
          else if (i + s.Length + 1 < maxLength)
          {
            // A word is kept only while the line stays strictly under maxLength, counting its
            // leading space. With maxLength 10, hello makes i 6, and world would make 12, so world
            // starts the next line.
            tempString = tempString + " " + s;

            i += s.Length + 1;
          }
          // otherwise add the line and start the new one with the word
          else
          {
            // The first line begins with a space because words are joined with a leading one,
            // while later lines start directly with the word that overflowed.
            if (tempString != "")
              lines.Add(tempString);
            tempString = s;
            i = s.Length;
          }
        }

      }

      // add the tail end
      if (tempString != "")
        lines.Add(tempString);

      // finally tack the line array onto the end of a string array
      string[] arrLines = new string[lines.Count];
      lines.CopyTo(arrLines, 0);

      return arrLines;
    }

    /// <summary>
    /// more simple word wrapping
    /// </summary>
    public static string WrapText(string text, int maxLength)
    {
      string newText = "";
      int oldWordLength;

      // Breaks at the first space found at or after index maxLength and keeps that space on the
      // line, so a line is at least maxLength + 1 characters long rather than capped. Example: the
      // quick brown fox with maxLength 5 gives the quick, brown and fox, separated by
      // Environment.NewLine.
      while (text.Length > 0)
      {
        oldWordLength = 0;

        while (true)
        {
          //Always go to maxLength plus the extra white space at the character before we reached max length;
          if (text.Length > maxLength + oldWordLength)
          {
            //Space
            if (text.Substring(maxLength + oldWordLength, 1) == " ")
            {
              oldWordLength++;
              newText += text.Substring(0, maxLength + oldWordLength) + Environment.NewLine;
              text = text.Substring(maxLength + oldWordLength, text.Length - (maxLength + oldWordLength));

              break;
            }
            else
              oldWordLength++;
          }
          else
          {
            // No space remains past the limit, so the rest of the text, however long, becomes the
            // last line and ends the outer loop.
            newText += text;
            text = "";
            break;
          }
        }
      }

      return newText;
    }

    /// <summary>
    /// Draws a black copy at position, then 20 gray copies each shifted 0.1 px further up and left,
    /// then a yellow copy 2.1 px up and left on top, giving extruded lettering. The caller must
    /// already have begun the batch.
    /// </summary>
    public static void Draw3DText(ref SpriteBatch spriteBatch, SpriteFont font, String text, Vector2 position, float scale)
    {
      Vector2 newPostion = position;

      spriteBatch.DrawString(font, text, newPostion, Color.Black, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

      for (int i = 0; i < 20; i++)
      {
        newPostion -= new Vector2(.1f, .1f);

        spriteBatch.DrawString(font, text, newPostion, Color.Gray, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
      }

      newPostion -= new Vector2(.1f, .1f);

      spriteBatch.DrawString(font, text, newPostion, Color.Yellow, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
    }

    /// <summary>
    /// Same tag-aware wrapping as Wrap, but the lines are joined into one string with a newline
    /// between them and none after the last.
    /// </summary>
    public static string WrapUsingEsc(string text, int maxLength)
    {
      text = text.Replace("\n", " ");
      text = text.Replace("\r", " ");
      text = text.Replace(".", ". ");
      text = text.Replace(">", "> ");
      text = text.Replace("\t", " ");
      text = text.Replace(",", ", ");
      text = text.Replace(";", "; ");

      // handles formatting in XNA strings
      text = text.Replace("<br>", " ");
      text = text.Replace(" ", " ");

      // get each word in the paragraph
      string[] arString = text.Split(' ');
      int i = 0;

      // now put the words back together
      System.Collections.ArrayList lines = new System.Collections.ArrayList(text.Length / maxLength);
      string tempString = "";

      // handle when xna formatting codes exceed line length

      bool escTag = false;

      foreach (string s in arString)
      {
        // skip nulls in the word array (from multiple spaces in a row)
        if (s.Length > 0)
        {
          // handle formatting tags in XNA spritebatch strings - don't include them in the string length
          // this could all be adapted to handle any HTML formatting codes that you would want to max out at a certain 
          // length for a line not including those formatting codes
          if (s.Substring(0, 1) == "<")
            escTag = true;

          if (escTag == true)
          {
            // remove the period put in at the line split so we don't get it in the middle of our formatting strings
            if (tempString.EndsWith("."))
              tempString = tempString + s;
            else
              tempString = tempString + " " + s;

            // end the escape sequence when you hit the closing greater than bracket
            if (s.IndexOf(">") > -1)
              escTag = false;
          }
          // if a word doesn't exceed the max then add it to the line
          else if (i + s.Length + 1 < maxLength)
          {
            tempString = tempString + " " + s;

            i += s.Length + 1;
          }
          // otherwise add the line and start the new one with the word
          else
          {
            lines.Add(tempString);
            tempString = s;
            i = s.Length;
          }
        }

      }

      // add the tail end
      if (tempString != "")
        lines.Add(tempString);

      // finally tack the line array onto the end of a string
      string finalString = "";

      foreach (string line in lines)
      {
        // The first line is taken as is, so the result does not start with a newline; it keeps its
        // leading space from the word joining.
        if (finalString == "")
        {
          finalString = line;
        }
        else
        {
          finalString = finalString + "\n" + line;
        }
      }
      return finalString;
    }

    /// <summary>
    /// Same wrapping again, but lines are joined with a tilde and a space. The final Trim drops the
    /// first line's leading space and any outer whitespace.
    /// </summary>
    public static string WrapUsingTilde(string text, int maxLength)
    {
      text = text.Replace("\n", " ");
      text = text.Replace("\r", " ");
      text = text.Replace(".", ". ");
      text = text.Replace(">", "> ");
      text = text.Replace("\t", " ");
      text = text.Replace(",", ", ");
      text = text.Replace(";", "; ");
      text = text.Replace("<br>", " ");
      text = text.Replace(" ", " ");
      // get each word in the paragraph
      string[] arString = text.Split(' ');

      int i = 0;

      // now put the words back together
      System.Collections.ArrayList lines = new System.Collections.ArrayList(text.Length / maxLength);
      string tempString = "";

      // handle when xna formatting codes exceed line length

      bool escTag = false;

      foreach (string s in arString)
      {
        // skip nulls in the word array (from multiple spaces in a row)
        if (s.Length > 0)
        {
          // handle formatting tags in XNA spritebatch strings - don't include them in the string length
          // this could all be adapted to handle any HTML formatting codes that you would want to max out at a certain 
          // length for a line not including those formatting codes
          if (s.Substring(0, 1) == "<")
            escTag = true;

          if (escTag == true)
          {
            // remove the period put in at the line split so we don't get it in the middle of our formatting strings
            if (tempString.EndsWith("."))
              tempString = tempString + s;
            else
              tempString = tempString + " " + s;

            // end the escape sequence when you hit the closing greater than bracket
            if (s.IndexOf(">") > -1)
              escTag = false;
          }
          // if a word doesn't exceed the max then add it to the line
          else if (i + s.Length + 1 < maxLength)
          {
            tempString = tempString + " " + s;

            i += s.Length + 1;
          }
          // otherwise add the line and start the new one with the word
          else
          {
            lines.Add(tempString);
            tempString = s;
            i = s.Length;
          }
        }

      }

      // add the tail end
      if (tempString != "")
        lines.Add(tempString);

      // finally tack the line array onto the end of a string
      string finalString = "";

      foreach (string line in lines)
      {
        if (finalString == "")
        {
          finalString = line;
        }
        else
        {
          finalString = finalString + "~ " + line;
        }
      }
      return finalString.Trim();
    }
  }
}
