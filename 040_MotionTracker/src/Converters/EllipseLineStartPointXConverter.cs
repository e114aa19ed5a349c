/*
 * Returns naturalScale × (lineLength − offsetValue), the mirror of the end-point converter, so the
 * two points sit the same distance either side of the scaled length.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace MotionTracker.Converters
{
    public class EllipseLineStartPointXConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double naturalScale = (double)values[0];
                double lineLength = (double)values[1];
                double offsetValue = (double)values[2];

                // Scale 2, length 50 and offset 5 give 100 − 10 = 90, against 110 for the end
                // point. A failed cast gives UnsetValue.
                return naturalScale * lineLength - offsetValue * naturalScale;
            }
            catch
            { }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
