/*
 * Helper for the stand-ins of the console's avatar animations and the custom avatar animation
 * player: both move their position through a clip the same way.
 */
using System;

namespace Stubs
{
    internal static class AnimationClock
    {
        /// <summary>
        /// Adds elapsed to position, wrapping past length when looping and otherwise stopping
        /// exactly at length; a clip of no length stays at zero.
        /// </summary>
        public static TimeSpan Advance(TimeSpan position, TimeSpan elapsed, TimeSpan length, bool loop)
        {
            position += elapsed;
            if (length <= TimeSpan.Zero)
            {
                return TimeSpan.Zero;
            }
            if (loop)
            {
                return TimeSpan.FromTicks(((position.Ticks % length.Ticks) + length.Ticks) % length.Ticks);
            }
            return position > length ? length : position;
        }
    }
}
