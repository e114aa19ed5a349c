/*
 * Returns previewHeight × naturalHeight / previewWidth, the same scaling that
 * PreviewCornerHeightConverter applies before taking a third and its minimum.
 */
using System;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class PreviewItemHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double previewWidth = (double)values[0];
                double previewHeight = (double)values[1];
                double naturalHeight = (double)values[2];

                // Preview 400×300 and natural height 60 give 45. A zero previewWidth gives
                // infinity or NaN rather than an exception, and a bad cast gives null.
                double ratio = previewHeight * naturalHeight / previewWidth;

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
