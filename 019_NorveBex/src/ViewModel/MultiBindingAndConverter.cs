/*
 * Combines the first two values of a WPF multi-binding with logical AND.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace NorveBex.ViewModel
{
    public class MultiBindingAndConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing throws if either value is null or not a bool; any extra values are ignored.
            return (bool)values[0] && (bool)values[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
