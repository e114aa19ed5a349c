using System;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Library.Converters
{
    /// <summary>
    /// Adds the parameter to the value (both as numbers, e.g. a margin to an element's size);
    /// back, it subtracts it. A missing parameter adds nothing.
    /// </summary>
    public class AddConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ToDouble(value) + ToDouble(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ToDouble(value) - ToDouble(parameter);
        }

        private static double ToDouble(object value)
        {
            return value == null ? 0.0 : System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
