using System;

namespace BackItUp.Theme
{
    static class ThemeExtensions
    {
        /// <summary>
        /// Clamps the value between the minimum and maximum values.
        /// </summary>
        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            // Min is compared first, so if min exceeds max, a value below min still returns min.
            if (val.CompareTo(min) < 0) return min;
            if (val.CompareTo(max) > 0) return max;
            else return val;
        }
    }
}
