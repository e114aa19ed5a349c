/*
 * Binding converter that maps any value to a bool: true when the value is non-null, false when it
 * is null. Converting back is not supported and throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Ellemex.Duplicate.Controls
{
    public class ObjectExistsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
