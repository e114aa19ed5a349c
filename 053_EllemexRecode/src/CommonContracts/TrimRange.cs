using System;

namespace Ellemex.Recode.CommonContracts
{
    /// <summary>
    /// The part of an item that is kept: from Start to End. An End of zero or below (the trim view
    /// stores -1 for the item's end) means the item is not trimmed at its end.
    /// </summary>
    public class TrimRange
    {
        public TimeSpan Start { get; set; }

        public TimeSpan End { get; set; }

        public bool IsEmpty()
        {
            return Start == TimeSpan.Zero && End == TimeSpan.Zero;
        }

        /// <summary>
        /// The length that remains of an item of the given duration (in milliseconds, as items hold it) after trimming.
        /// </summary>
        public TimeSpan GetTrimmedDuration(long duration)
        {
            var full = TimeSpan.FromMilliseconds(duration);
            var end = (End <= TimeSpan.Zero || End > full) ? full : End;
            return end > Start ? end - Start : TimeSpan.Zero;
        }
    }
}
