/*
 * Chains an IMultiValueConverter with a list of single-value converters. Convert first combines
 * the bound values through MultiValueConverter. It then passes that single result through each
 * converter in Converters in order, using the same target type, parameter and culture. Reverse
 * conversion throws.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace CalmeVan.Converters
{
    [ContentProperty("Converters")]
    public class CompositeMultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Collection&lt;T&gt; wraps the list it is given, so converters added in XAML through
        /// Converters go straight into this composite's list.
        /// </summary>
        private readonly CompositeConverter compositeConverter = new CompositeConverter();

        /// <summary>
        /// Gets or sets the IMultiValueConverter used in the chain.
        /// </summary>
        public IMultiValueConverter MultiValueConverter
        { get; set; }

        /// <summary>
        /// Gets the collection of IValueConverters to execute after the IMultiValueConverter.
        /// </summary>
        public Collection<IValueConverter> Converters
        {
            get { return compositeConverter.Converters; }
        }

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Trace.Assert reports a missing multi-value converter to the trace listeners; the
            // next line then returns null instead of letting the call throw.
            Trace.Assert(MultiValueConverter != null);
            if (MultiValueConverter == null) return null;

            return compositeConverter.Convert(
                MultiValueConverter.Convert(values, targetType,
                parameter, culture),
                targetType, parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IMultiValueConverter Members
    }
}
