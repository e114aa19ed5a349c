/*
 * Chains value converters into one: Convert feeds each converter's output to the next in list
 * order, and ConvertBack walks the list in reverse. The ContentProperty attribute routes XAML
 * content into Converters.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// Chain multoiple converters together.
    /// </summary>
    [System.Windows.Markup.ContentProperty("Converters")]
    public class CompositeConverter : IValueConverter
    {
        private readonly IList<IValueConverter> converters = new List<IValueConverter>();

        public System.Collections.ObjectModel.Collection<IValueConverter> Converters
        {
            // A Collection<T> built over an IList wraps the list rather than copying it, so items
            // added here go into the private list.
            get { return new System.Collections.ObjectModel.Collection<IValueConverter>(converters); }
        }

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            foreach (var converter in Converters)
                value = converter.Convert(value, targetType, parameter, culture);
            return value;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            foreach (var converter in Converters.Reverse())
                value = converter.ConvertBack(value, targetType, parameter, culture);
            return value;
        }
    }
}
