/*
 * Shows an element when the bound value is non-null, or, when IsInverse is set, when the value is
 * null.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace BackItUp.Infrastructure.Converters
{
    public class NullableToVisibilityConverter : IValueConverter
    {
        public bool IsInverse { get; set; }
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visible = Visibility.Visible;
            Visibility invisible = Visibility.Collapsed;

            // An unset binding value is always collapsed, whatever IsInverse or the parameter say,
            // because this check comes first.
            if (Equals(value, DependencyProperty.UnsetValue)) return invisible;

            // Override the visibility value when parameter is set to "Hidden"
            if (parameter != null && parameter.ToString() == "Hidden") invisible = Visibility.Hidden;

            // Normal mode hides the element on null, and inverse mode hides it on any non-null
            // value. The hidden state is Collapsed unless the parameter's text is "Hidden".
            if (!IsInverse)
            {
                visible = value == null ? invisible : Visibility.Visible;
            }
            else
            {
                visible = value == null ? Visibility.Visible : invisible;
            }

            return visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
