/*
 * Hides an element when a bound bool is true and shows it when false; a value that is not a bool
 * throws on the cast.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SelleVan.Common
{
    public class CounterBoolToCollapsedVisibilityConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // true gives Collapsed and false gives Visible; the reverse conversion is not
            // supported.
            if ((bool) value)
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
