/*
 * Scales a natural width by previewHeight / previewWidth and adds one, treating a zero or negative
 * width as 10.
 */
using System;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class TextEditItemWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double previewWidth = (double)values[0];
                double previewHeight = (double)values[1];
                double naturalWidth = (double)values[2];

                if (naturalWidth <= 0)
                {
                    naturalWidth = 10;
                }

                // Preview 400×300 and width 40 give 30 + 1 = 31. A width of -5 becomes 10, which
                // gives 8.5. A failed cast returns null.
                double ratio = previewHeight * naturalWidth / previewWidth + 1;
                return ratio;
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
