/*
 * Treats DateTime.MinValue, the default value, as meaning no time was recorded.
 */
using System;

namespace Elnolin.Features.Playback
{
	internal static class DateTimeExtensions
	{
		public static bool IsSet(this DateTime time)
		{
			return time != DateTime.MinValue;
		}
	}
}
