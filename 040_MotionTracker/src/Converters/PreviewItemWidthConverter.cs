/*
 * Returns previewHeight × naturalWidth / previewWidth, scaling the natural width by the same
 * height-to-width factor that the height converter uses.
 */
using System;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class PreviewItemWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double previewWidth = (double)values[0];
                double previewHeight = (double)values[1];
                double naturalWidth = (double)values[2];

                // Preview 400×300 and natural width 80 give 60. A failed cast or a short values
                // array returns null.
                double ratio = previewHeight * naturalWidth / previewWidth;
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
