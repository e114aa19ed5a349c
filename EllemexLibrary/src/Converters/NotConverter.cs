using System;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Library.Converters
{
    /// <summary>
    /// Negates a bool, both ways. A value that is no bool counts as false.
    /// </summary>
    public class NotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
