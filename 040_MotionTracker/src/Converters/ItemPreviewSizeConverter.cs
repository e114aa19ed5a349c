/*
 * Scales an original size by naturalScale and rounds the result to a whole number.
 */
using System;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class ItemPreviewSizeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double originalSize = (double)values[0];
                double naturalScale = (double)values[1];
                // Math.Round uses banker's rounding by default, so 101 × 0.5 = 50.5 becomes 50 and
                // 103 × 0.5 = 51.5 becomes 52. A failed cast returns null.
                return Math.Round(originalSize * naturalScale);
            }
            catch
            { }
            return null;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
