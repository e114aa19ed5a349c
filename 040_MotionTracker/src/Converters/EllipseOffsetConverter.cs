/*
 * Computes naturalScale × (originalValue − longAxis) − offsetValue / 2. It takes four bound
 * doubles in that order and returns UnsetValue if any cast fails.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace MotionTracker.Converters
{
    public class EllipseOffsetConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double naturalScale = (double)values[0];
                double originalValue = (double)values[1];
                double longAxis = (double)values[2];
                double offsetValue = (double)values[3];

                // Scale 2, original 100, long axis 30 and offset 10 give 200 − 60 − 5 = 135.
                return naturalScale * originalValue - naturalScale*longAxis - offsetValue / 2.0;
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
