/*
 * Returns the width of the largest box with the bound width-to-height ratio that fits the
 * available width and height, with values in the order width, height, ratio.
 */
using System;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class AspectRatioWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double availableWidth = (double)values[0];
                double availableHeight = (double)values[1];
                double aspectRatio = (double)values[2];

                // If the space is wider than the ratio, the height limits the width: 800×300 at
                // 16/9 gives 300 × 1.78 ≈ 533. A zero height makes the quotient infinite, so the
                // result is 0.
                return availableWidth / availableHeight > aspectRatio ? availableHeight * aspectRatio : availableWidth;
            }
            catch
            { }
            return 0.0;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
