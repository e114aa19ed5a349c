using System;

namespace CommonUI.Converters
{
    /// <summary>
    /// Stroke and radius of a progress ring, shared by the arc and stroke converters so the drawn
    /// stroke and the arc stay aligned.
    /// </summary>
    internal static class ProgressRingMetrics
    {
        /// <summary>
        /// Stroke used when no thickness is preferred, as a share of the ring's smaller side.
        /// </summary>
        private const double DefaultThicknessRatio = 0.1;
        private const double MinimumThickness = 1d;

        /// <summary>
        /// A positive preferred thickness is used, capped at half the size so the stroke fits;
        /// otherwise the thickness is a tenth of the size, at least 1. Example: size 40 gives 4.
        /// </summary>
        public static double ResolveStrokeThickness(double smallSize, double preferredThickness)
        {
            if (smallSize <= 0 || double.IsNaN(smallSize))
            {
                return 0d;
            }

            var thickness = preferredThickness > 0
                ? preferredThickness
                : Math.Max(MinimumThickness, smallSize * DefaultThicknessRatio);
            return Math.Min(thickness, smallSize / 2d);
        }

        /// <summary>
        /// Radius of the stroke's centre line, so the whole stroke stays inside the box. Example:
        /// size 40 with stroke 4 gives 18.
        /// </summary>
        public static double ResolveRadius(double smallSize, double strokeThickness)
        {
            return (smallSize - strokeThickness) / 2d;
        }
    }
}
