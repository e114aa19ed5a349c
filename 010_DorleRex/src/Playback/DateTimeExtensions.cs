/*
 * Treats DateTime.MinValue, the default of an unassigned DateTime, as meaning not recorded.
 */
using System;

namespace DorleRex.Playback
{
    internal static class DateTimeExtensions
    {
        public static bool IsSet(this DateTime time)
        {
            return time != DateTime.MinValue;
        }
    }
}
