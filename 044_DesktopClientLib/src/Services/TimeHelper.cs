using System;

namespace DesktopClientLib.Services
{
    /// <summary>
    /// Converts the phone's time stamps (milliseconds since 1970-01-01 UTC).
    /// </summary>
    public static class TimeHelper
    {
        /// Local time, in ticks, of a phone time stamp.
        public static long UnixTimeToLocalTime(long unixTimeMilliseconds)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(unixTimeMilliseconds).LocalDateTime.Ticks;
        }
    }
}
