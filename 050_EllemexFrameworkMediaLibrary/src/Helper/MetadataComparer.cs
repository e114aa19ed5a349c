using System;

namespace Ellemex.Framework.MediaLibrary.Helper
{
    /// <summary>
    /// Compares metadata values the way the library stores them.
    /// </summary>
    public static class MetadataComparer
    {
        /// <summary>
        /// True when two file times name the same moment as far as the database keeps it (to the
        /// millisecond).
        /// </summary>
        public static bool AreEqual(DateTime first, DateTime second)
        {
            return AreEqual(first, second, false);
        }

        /// <summary>
        /// With <paramref name="coarse"/>, times within two seconds (the resolution of FAT file
        /// systems) count as equal.
        /// </summary>
        public static bool AreEqual(DateTime first, DateTime second, bool coarse)
        {
            long tolerance = coarse ? 2 * TimeSpan.TicksPerSecond : TimeSpan.TicksPerMillisecond;
            return Math.Abs(first.Ticks - second.Ticks) < tolerance;
        }
    }
}
