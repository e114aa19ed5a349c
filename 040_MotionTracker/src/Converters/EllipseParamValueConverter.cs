/*
 * Returns 2 × naturalScale × originalValue + longAxis, reading the three bound doubles in that
 * order and returning UnsetValue if a cast fails.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace MotionTracker.Converters
{
    public class EllipseParamValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double naturalScale = (double)values[0];
                double originalValue = (double)values[1];
                double longAxis = (double)values[2];
                // Only originalValue is multiplied by the scale: scale 2, original 10 and long
                // axis 30 give 40 + 30 = 70.
                return 2 *naturalScale * originalValue + longAxis;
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
