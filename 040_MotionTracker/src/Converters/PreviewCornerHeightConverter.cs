/*
 * Scales a natural height by previewHeight / previewWidth, takes a third of the result and never
 * returns less than 12.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class PreviewCornerHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double previewWidth = (double)values[0];
                double previewHeight = (double)values[1];
                double naturalHeight = (double)values[2];

                double ratio = previewHeight * naturalHeight / previewWidth;
                // Preview 400×300 with natural height 60 gives 45 / 3 = 15. Natural height 30
                // gives 7.5, which is raised to 12. A failed cast returns null.
                return Math.Max(12, ratio / 3.0);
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
