/*
 * Adds an optional parameter to a numeric value and returns the sum as the height of a Size whose
 * width is unbounded.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Elnolin.Sdk.Converters
{
    public class NumberToSizeHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double number = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (parameter != null)
            {
                double parm = System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
                number += parm;
            }

            // Example: value 20 with parameter "4" gives Size(Infinity, 24).
            return new Size(Double.PositiveInfinity, number);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Returns the height as it is, so any parameter added in Convert stays in it.
            return ((Size)value).Height;
        }
    }
}
