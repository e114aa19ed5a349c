/*
 * Returns naturalScale × radius − offsetValue / 2, which is the scaled radius pulled back by half
 * of the third value.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace MotionTracker.Converters
{
    public class EllipseCenterOffsetConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double naturalScale = (double)values[0];
                double radius = (double)values[1];
                double offsetValue = (double)values[2];

                // For 1.5, 40 and 10 this is 60 − 5 = 55.
                return naturalScale * radius - offsetValue / 2.0;
            }
            catch
            { }
            // On failure UnsetValue is returned, so the binding uses its fallback value instead of
            // a number.
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
