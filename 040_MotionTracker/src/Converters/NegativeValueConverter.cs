/*
 * Flips the sign of a bound double in both directions, so it is its own inverse and a two-way
 * binding round-trips: 12.5 shows as -12.5, and -12.5 writes back as 12.5.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class NegativeValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // UnsetValue passes through untouched. Any other non-double value throws, because
            // nothing catches the cast.
            if (value == DependencyProperty.UnsetValue)
            {
                return value;
            }
            double originalValue = (double)value;

            return -originalValue * 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return value;
            }
            double originalValue = (double)value;

            return -originalValue * 1;
        }
    }
}
