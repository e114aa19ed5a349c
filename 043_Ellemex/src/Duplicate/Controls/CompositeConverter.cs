/*
 * Chains value converters. Convert passes the value through each converter in order, and
 * ConvertBack runs the chain backward through each converter's ConvertBack. For converters A then
 * B, the forward result is B(A(v)).
 */
namespace Ellemex.Duplicate.Controls
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Markup;

    [ContentProperty("Converters")]
    public class CompositeConverter : IValueConverter
    {
        #region Fields (1) 

        /// <summary>
        /// The chained converters.
        /// </summary>
        private readonly IList<IValueConverter> converters = new List<IValueConverter>();

        #endregion Fields 

        #region Properties (1) 

        /// <summary>
        /// Gets as collection.
        /// </summary>
        public Collection<IValueConverter> Converters
        {
            // Collection<T> wraps the list rather than copying it, so converters added from XAML
            // through this property land in the private list.
            get { return new Collection<IValueConverter>(this.converters); }
        }

        #endregion Properties 

        #region Methods (2) 

        /// <summary>
        /// The convert method.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            foreach (IValueConverter converter in this.Converters)
            {
                value = converter.Convert(value, targetType, parameter, culture);
            }

            return value;
        }

        /// <summary>
        /// Convert back.
        /// </summary>
        /// <param name="value">
        /// T
        /// </param>
        /// <param name="targetType">
        /// System.Type
        /// </param>
        /// <param name="parameter">
        /// Object
        /// </param>
        /// <param name="culture">
        /// CultureInfo
        /// </param>
        /// <returns>
        /// Object
        /// </returns>
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Reverse order undoes the forward chain: with A then B, B.ConvertBack runs first and
            // A.ConvertBack last. With no converters, both methods return the value unchanged.
            foreach (IValueConverter converter in this.Converters.Reverse())
            {
                value = converter.ConvertBack(value, targetType, parameter, culture);
            }

            return value;
        }

        #endregion Methods 
    }
}
