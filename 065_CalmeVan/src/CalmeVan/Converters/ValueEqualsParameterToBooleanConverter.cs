/*
 * Reports whether a bound value equals the converter parameter. When the parameter is a string,
 * the value's ToString() text is compared, so an enum Left matches "Left". Converting back returns
 * the parameter for true and DefaultValue otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CalmeVan.Converters
{
    public class ValueEqualsParameterToBooleanConverter : IValueConverter
    {
        public object DefaultValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is string && value != null)
            {
                return Equals(value.ToString(), parameter);
            }

            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A false, null or non-bool value yields DefaultValue.
            var isChecked = value as bool?;
            if (isChecked.HasValue && isChecked.Value)
            {
                return parameter;
            }
            
            return DefaultValue;
        }
    }
}
