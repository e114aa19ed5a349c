using System;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Framework.Burn.ViewModel
{
    /// <summary>
    /// Convertor that converts a double with range 0.0 - 1.0 to a value that can
    /// later be used for calculating widths of progress bars and their childs.
    /// </summary>
    public class ProgressConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value with value range 0.0 - 1.0.
        /// </summary>
        /// <param name="value">The value with range 0.0 - 1.0.</param>
        /// <param name="targetType">The to be converted value type.</param>
        /// <param name="parameter">Optional parameter. Used scaling factor. Optional, defaults to 100.</param>
        /// <param name="culture">The used culture of the conversion.</param>
        /// <returns>Value to be used for calculating widths.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value with range 0.0 - 1.0.
            var dValue = (double)value;

            // Default scaling factor.
            var scaleFactor = 100;

            // Use parameter if not null.
            if (parameter != null)
            {
                // The parameter is converted with Convert.ToInt32, so a fractional scale such as
                // "0.5" rounds to an integer and a non-numeric string throws. Example: value 0.42
                // with parameter "200" gives 84.0.
                scaleFactor = System.Convert.ToInt32(parameter);
            }

            // Target value.
            dValue *= scaleFactor;

            // Return result.
            return(dValue);
        }

        /// <summary>
        /// Conversion back is not supported.
        /// </summary>
        /// <param name="value">Nothing.</param>
        /// <param name="targetType">Nothing.</param>
        /// <param name="parameter">Nothing.</param>
        /// <param name="culture">Nothing.</param>
        /// <returns>Nothing.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported; a TwoWay binding on this converter throws when
            // the target changes.
            throw new NotSupportedException();
        }
    }
}
