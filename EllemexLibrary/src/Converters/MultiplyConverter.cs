using System;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Library.Converters
{
    /// <summary>
    /// Multiplies a bound number by the converter parameter (a number or its invariant text), e.g.
    /// 100 with 1.5 gives 150.0; a missing value or parameter gives 0.0.
    /// </summary>
    public class MultiplyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return 0.0;
            }

            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) * System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
