namespace Ellemex.Duplicate.Controls
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// A converter to convert a boolean value to visibility.
    /// </summary>
    public class VisiblityConverter : IValueConverter
    {
        /// <summary>
        /// Convert the value to visibility.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">target type.</param>
        /// <param name="parameter">parameter.</param>
        /// <param name="culture">culture.</param>
        /// <returns>Collapsed for false, otherwise Visible.</returns>
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // A null value counts as visible.
            if (value == null)
            {
                return Visibility.Visible;
            }

            string visblity = value.ToString();
            // The match is an exact "False" compare, so only a boolean false or the string "False"
            // collapses. Values such as "false" or 0 stay Visible.
            if (bool.FalseString == visblity)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture info.</param>
        /// <returns>Convert result.</returns>
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
