using System;
using System.Windows.Data;
using System.Windows.Markup;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace CalmeVan.Converters
{
    /// <summary>
    /// Represents a series of IValueConverters.
    /// </summary>
    [ContentProperty("Converters")]
    public class CompositeConverter
        : IValueConverter
    {
        /// <summary>
        /// The only storage; Converters hands out wrappers over this same list.
        /// </summary>
        private readonly IList<IValueConverter> converters = new List<IValueConverter>();

        /// <summary>
        /// Gets a collection of IValueConverters.  These can be
        /// executed in order by calling Convert or in reverse
        /// order by calling ConvertBack.
        /// </summary>
        public Collection<IValueConverter> Converters
        {
            // A new Collection wraps the list without copying it, so additions through the wrapper
            // reach the chain.
            get { return new Collection<IValueConverter>(converters); }
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Order matters: each converter gets the previous one's output.
            foreach (IValueConverter converter in this.Converters)
            {
                value = converter.Convert(value, targetType, parameter, culture);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Runs the chain backwards so that ConvertBack undoes Convert step by step.
            foreach (IValueConverter converter in this.Converters.Reverse())
            {
                value = converter.ConvertBack(value, targetType, parameter, culture);
            }
            return value;
        }

        #endregion IValueConverter Members
    }
}
