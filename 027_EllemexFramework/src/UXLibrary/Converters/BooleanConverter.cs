/*
 * Maps a boolean binding value to one of two fixed values of any type, and maps back by checking
 * equality with the true value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Framework.UXLibrary.Converters
{
    /// <summary>
    /// Converts a <see cref="bool"/> to one of two values of <typeparamref name="T"/> and back.
    /// </summary>
    public class BooleanConverter<T> : IValueConverter
    {
        private readonly T trueValue;
        private readonly T falseValue;

        public BooleanConverter(T trueValue, T falseValue)
        {
            this.trueValue = trueValue;
            this.falseValue = falseValue;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a boxed true yields falseValue, including null and the string
            // "True".
            return value is bool && (bool)value ? trueValue : falseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns true only for a T equal to trueValue under the default comparer; null or a
            // value of another type gives false.
            return value is T && EqualityComparer<T>.Default.Equals((T)value, trueValue);
        }
    }
}
