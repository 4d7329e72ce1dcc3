/*
 * String helpers count and slice newline-separated text, and vector helpers step a position toward
 * a target by one unit per call.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;

namespace AvatarCashDash
{
    public static class Extensions
    {

        public static int LineCount(this string theString)
        {
            // Only '\n' splits, so empty segments, including the one after a trailing newline, are
            // not counted, while a segment holding just '\r' is.
            string[] lines = theString.Split('\n');
            int real = 0;
            foreach (string line in lines)
            {
                if (line.Length>0) real++;
            }
            return real;
        }

        public static string GetString(this string theString, int startLine, int numLines)
        {
            string[] lines = theString.Split('\n');
            string result ="";
            for (int i=0; i<numLines; i++)
            {
                // Stops at the first index outside the array, so a negative startLine gives an
                // empty string; e.g. "a\nb\nc" with startLine 1 and numLines 5 gives "b\nc\n".
                if ((i+startLine)>=lines.Length || (i+startLine)<0) break;
                result += lines[i+startLine]+"\n";
            }

            //strips non-ASCII characters to prevent errors resulting from
            //attempting to print unsupported chars
            result = Regex.Replace(result, @"[^\u0000-\u007F]", string.Empty);

            return result;
        }

        public static Vector3 SmoothMove(this Vector3 currentPosition, Vector3 targetPosition)
        {
            Vector3 direction = targetPosition - currentPosition;
            // Within one unit the target itself is returned; otherwise the step is a unit vector,
            // e.g. from (0,0,0) toward (3,4,0) the result is (0.6,0.8,0).
            if (direction.Length() <= 1f) return targetPosition;
            direction.Normalize();
            return currentPosition += direction;
        }

        public static Vector2 SmoothMove(this Vector2 currentPosition, Vector2 targetPosition)
        {
            Vector2 direction = targetPosition - currentPosition;
            if (direction.Length() <= 1f) return targetPosition;
            direction.Normalize();
            return currentPosition += direction;
        }
    }
}
