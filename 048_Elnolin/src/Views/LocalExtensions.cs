/*
 * Clamps numbers and vectors into ranges; the vector form clips each axis separately to a
 * symmetric band around zero, so (5, -7) with limits 3 and 4 gives (3, -4).
 */
using System;
using System.Windows;

namespace Elnolin.Views
{
    internal static class LocalExtensions
    {
        public static Vector Clip(this Vector value, double horizontalLimit, double verticalLimit)
        {
            value.X = Clip(value.X, horizontalLimit);
            value.Y = Clip(value.Y, verticalLimit);
            return value;
        }

        public static double Clip(this double value, double limit)
        {
            // A negative limit returns 0 rather than building an inverted range.
            if (limit < 0)
            {
                return 0;
            }

            return Clip(value, -limit, limit);
        }

        public static double Clip(this double value, double lowerLimit, double upperlimit)
        {
            return Math.Max(lowerLimit, Math.Min(upperlimit, value));
        }
    }
}
