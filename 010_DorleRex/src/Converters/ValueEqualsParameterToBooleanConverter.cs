using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Globalization;

namespace DorleRex.Converters
{
    /// <summary>
    /// Convert enum type to bool type.
    /// </summary>
    public class ValueEqualsParameterToBooleanConverter : IValueConverter
    {
        public object DefaultValue
        {
            get;
            set;
        }

        /// <summary>
        /// Convert the value if it equals to parameter.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A string parameter from XAML is compared with the value's text, so an enum value
            // Left matches "Left".
            if (parameter is string && value != null)
            {
                return Equals(value.ToString(), parameter);
            }

            return Equals(value, parameter);
        }

        /// <summary>
        /// Convert the value back to the parameter.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a true check returns the parameter; false, null or a non-bool gives
            // DefaultValue, which is null unless set.
            bool? bValue = value as bool?;
            if (bValue.HasValue && bValue.Value)
            {
                return parameter;
            }

            return DefaultValue;
        }
    }
}
