using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace Ellemex.Recode.Converters
{
    /// <summary>
    /// This class is an implementation of IValueConverter containing sub-converters.
    /// </summary>
    [ContentProperty("Converters")]
    public class CompositeConverter : IValueConverter
    {
        /// <summary>
        /// Gets the converters.
        /// </summary>
        /// <value>The converters.</value>
        public Collection<IValueConverter> Converters
        {
            // Returns a new copy each time, so adding to the returned collection does not change
            // the converters this instance runs.
            get
            {
                return new Collection<IValueConverter>(converters);
            }
        }

        #region IValueConverter Members

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Each converter gets the previous one's output, so order matters; with no converters
            // the value passes through unchanged.
            foreach (var converter in Converters)
            {
                // The same targetType and parameter go to every step, so inner steps see the final
                // target type.
                value = converter.Convert(value, targetType, parameter, culture);
            }
            return value;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Runs the chain in reverse so each ConvertBack undoes the matching Convert step.
            foreach (var converter in Converters.Reverse())
            {
                value = converter.ConvertBack(value, targetType, parameter, culture);
            }
            return value;
        }

        #endregion

        private readonly IList<IValueConverter> converters = new List<IValueConverter>();
    }
}
