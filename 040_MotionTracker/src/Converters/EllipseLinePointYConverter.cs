/*
 * Scales a single line length by naturalScale, which is the same base value that the start and end
 * X converters shift left and right.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace MotionTracker.Converters
{
    public class EllipseLinePointYConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double naturalScale = (double)values[0];
                double lineLength = (double)values[1];

                // Scale 1.5 and length 40 give 60. A non-double value or fewer than two values
                // gives UnsetValue.
                return naturalScale*lineLength;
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
