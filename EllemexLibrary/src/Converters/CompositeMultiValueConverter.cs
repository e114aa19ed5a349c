using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Ellemex.Library.Converters
{
    /// <summary>
    /// Combines the values with <see cref="MultiValueConverter"/>, then runs the result through
    /// <see cref="Converters"/> in order. Without a multi-value converter the result is null.
    /// </summary>
    [ContentProperty("Converters")]
    public class CompositeMultiValueConverter : IMultiValueConverter
    {
        private readonly CompositeConverter chain = new CompositeConverter();

        public IMultiValueConverter MultiValueConverter { get; set; }

        public Collection<IValueConverter> Converters
        {
            get { return chain.Converters; }
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (MultiValueConverter == null)
            {
                return null;
            }
            return chain.Convert(MultiValueConverter.Convert(values, targetType, parameter, culture), targetType, parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
