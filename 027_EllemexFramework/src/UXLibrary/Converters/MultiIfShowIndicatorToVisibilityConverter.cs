/*
 * Combines three bound boolean values into a Visibility. The element is visible when the first
 * value is true, or when the second and third are both true, and collapsed otherwise.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ellemex.Framework.UXLibrary.Converters
{
    public class MultiIfShowIndicatorToVisibilityConverter : System.Windows.Data.IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // check number of argument
            if (values.Count() != 3)
            {
                // Any count other than three gives the boolean false, not a Visibility value.
                return false;
            }

            // check arguments validity
            foreach (object o in values)
            {
                // If any binding has not produced a value yet, the result is also false.
                if (o == DependencyProperty.UnsetValue || o == Binding.DoNothing)
                {
                    return false;
                }
            }

            // For example, (false, true, true) gives Visible and (false, true, false) gives
            // Collapsed. Each value must be a boxed bool, or the cast throws.
            return ((bool)values.ElementAt(0) || ((bool)values.ElementAt(1) && (bool)values.ElementAt(2)))
                    ? Visibility.Visible
                    : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
