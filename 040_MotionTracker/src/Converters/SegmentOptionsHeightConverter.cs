/*
 * Computes a height from three numeric bindings and an optional flag. When values[3] is true, the
 * height is what the parent has left after the transparent and label heights and a 10-unit gap,
 * never below zero. Otherwise a fixed 40 is used.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class SegmentOptionsHeightConverter : IMultiValueConverter
    {
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Until every source has resolved, null is returned instead of a height.
            if (values.Any(v => v == DependencyProperty.UnsetValue))
            {
                return null;
            }

            double parentHeight;
            double transparentHeight;
            double labelHeight;

            try
            {
                parentHeight = System.Convert.ToDouble(values[0]);
                transparentHeight = System.Convert.ToDouble(values[1]);
                labelHeight = System.Convert.ToDouble(values[2]);

                var isTrackObject = false;
                if (values.Length > 3 &&
                    values[3] is bool
                    && (isTrackObject = (bool)values[3]))
                {
                    // Example: parent 300, transparent 100 and label 20 give 300 - 100 - 20 - 10 =
                    // 170, while a parent of 120 gives -10, which is clamped to 0.
                    var h = parentHeight - transparentHeight - labelHeight - 10;
                    return Math.Max(0, h);
                }
                else
                {
                    return 40d;
                }

            }
            catch
            {
                return DependencyProperty.UnsetValue;
            }

        }

    }
}
