/*
 * Scales a natural height by previewHeight / previewWidth for a text edit item, and uses 10 when
 * the natural height is zero or negative.
 */
using System;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class TextEditItemHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double previewWidth = (double)values[0];
                double previewHeight = (double)values[1];
                double naturalHeight = (double)values[2];

                // The floor of 10 gives an empty item a nonzero size: preview 400×300 with height
                // 0 gives 10 × 0.75 = 7.5 instead of 0. A failed cast returns null.
                if (naturalHeight <= 0)
                {
                    naturalHeight = 10;
                }
                double ration = previewHeight * naturalHeight / previewWidth;

                return ration;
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
