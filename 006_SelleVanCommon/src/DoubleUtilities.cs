using System;

namespace SelleVan.Common
{
    /// <summary>
    /// Comparisons of doubles that tolerate rounding. AreClose allows only floating-point noise
    /// (relative to the size of the values); AreMoreClose allows 1e-5 and AreVeryClose 1e-3, which
    /// lets rates such as 30000/1001 match 29.97.
    /// </summary>
    public static class DoubleUtilities
    {
        internal const double DBL_EPSILON = 2.2204460492503131e-016;

        public static bool AreClose(double value1, double value2)
        {
            if (value1 == value2)
                return true;

            double eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * DBL_EPSILON;
            double delta = value1 - value2;
            return (-eps < delta) && (eps > delta);
        }

        public static bool AreMoreClose(this double value1, double value2)
        {
            return Math.Abs(value1 - value2) < 1e-5;
        }

        public static bool AreVeryClose(double value1, double value2)
        {
            return Math.Abs(value1 - value2) < 1e-3;
        }

        public static bool LessThan(double value1, double value2)
        {
            return (value1 < value2) && !AreClose(value1, value2);
        }

        public static bool LessThanOrClose(double value1, double value2)
        {
            return (value1 < value2) || AreClose(value1, value2);
        }

        /// <summary>
        /// Rounds half away from zero.
        /// </summary>
        public static int DoubleToInt32(double value)
        {
            return (0 < value) ? (int)(value + 0.5) : (int)(value - 0.5);
        }
    }
}
