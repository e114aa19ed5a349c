/*
 * Yields true only for a string holding at least one non-whitespace character. Null, non-string
 * values, and empty or whitespace-only strings give false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Elnolin.Sdk.Converters
{
    public class StringNotNullOrWhiteSpaceToBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
