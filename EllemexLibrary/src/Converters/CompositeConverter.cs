/*
 * Each converter gets the previous converter's result, with the same target type, parameter and
 * culture, and an empty chain returns the value unchanged. ContentProperty lets the converters be
 * written as child elements in XAML.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace Ellemex.Library.Converters
{
    /// <summary>
    /// A chain of converters: Convert runs them in order, ConvertBack in reverse order.
    /// </summary>
    [ContentProperty("Converters")]
    public class CompositeConverter : IValueConverter
    {
        private readonly Collection<IValueConverter> converters = new Collection<IValueConverter>();

        public Collection<IValueConverter> Converters
        {
            get { return converters; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (IValueConverter converter in converters)
            {
                value = converter.Convert(value, targetType, parameter, culture);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // LINQ Reverse reads the collection backwards without changing it; with A then B,
            // ConvertBack runs B's then A's.
            foreach (IValueConverter converter in converters.Reverse())
            {
                value = converter.ConvertBack(value, targetType, parameter, culture);
            }
            return value;
        }
    }
}
