/*
 * Shows an element only when a bound integer count is positive, e.g. 2 gives Visible while 0 or a
 * negative count gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CalmeVan.Converters.LogicConverter
{
    public class CallingProgramsCountToExportToOtherAppVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return false;
            }

            // The value is unboxed as int, so the binding must supply an int; any other type
            // throws InvalidCastException.
            return ((int)value) > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
