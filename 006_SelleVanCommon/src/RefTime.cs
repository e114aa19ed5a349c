using System;

namespace SelleVan.Common
{
    /// <summary>
    /// Reference time: 100 ns units, 10,000,000 per second (the same units as DorleRex.Helper.RefTime).
    /// </summary>
    public static class RefTime
    {
        public const long Units = 10000000;

        /// <summary>
        /// Rounded to the nearest frame.
        /// </summary>
        public static long DurationToFrameCount(long duration, double frameRate)
        {
            return (long)Math.Round(duration * frameRate / Units);
        }

        public static long FrameCountToDuration(long framecount, double frameRate)
        {
            return (long)(framecount / frameRate * Units);
        }
    }
}
