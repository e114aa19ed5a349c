/*
 * Fits a box of the given aspect ratio (values[2]) inside the available width and height
 * (values[0], values[1]) and returns the fitted height; AspectRatioWidthConverter returns the
 * matching width from the same inputs.
 */
using System;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class AspectRatioHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double availableWidth = (double)values[0];
                double availableHeight = (double)values[1];
                double aspectRatio = (double)values[2];

                // If the space is narrower than the ratio, the width limits the height. For
                // 400×300 at 16/9, 1.33 < 1.78, so the result is 400 / 1.78 = 225.
                return availableWidth / availableHeight < aspectRatio ? availableWidth / aspectRatio : availableHeight;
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
