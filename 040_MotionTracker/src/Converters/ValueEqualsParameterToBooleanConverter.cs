/*
 * Converts to true when the bound value equals the converter parameter. Converting back gives the
 * parameter for true and DefaultValue otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class ValueEqualsParameterToBooleanConverter : IValueConverter
    {
        public object DefaultValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A string parameter is compared with the value's text form, so an enum value matches
            // its name given as the parameter.
            if (parameter is string && value != null)
                return Equals(value.ToString(), parameter);
            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = value as bool?;
            if (result.HasValue && result.Value)
                return parameter;
            return DefaultValue;
        }
    }
}
