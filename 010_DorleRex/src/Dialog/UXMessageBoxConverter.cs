namespace DorleRex.Dialog
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Converts the value created from BBCode declaration to visual element(s) for displaying.
    /// </summary>
    [ValueConversion(typeof(object), typeof(object))]
    public class BbcodeConverter : IValueConverter
    {
        /// <summary>
        /// Converts the value created from BBCode declaration to visual element(s) for displaying.
        /// </summary>
        /// <param name="value">
        /// The value created from BBCode declaration produced by the binding source.
        /// </param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// Visual element(s) for displaying to be used by the binding target, or
        /// <see literal="null"/> if value is not a string.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and any non-string value give null, so the ContentControl shows nothing.
            if (!(value is string))
            {
                return null;
            }

            // A new TextBlock is built per conversion. Wrapping keeps it inside the 420-pixel
            // MaxWidth of its parent panel.
            var text = new TextBlock();
            text.TextWrapping = TextWrapping.Wrap;
            return text;
        }

        /// <summary>
        /// Converts visual element(s) for displaying back to the value created from BBCode declaration.
        /// </summary>
        /// <remarks>Not Implemented yet.</remarks>
        /// <param name="value">
        /// The visual element(s) for displaying that is produced by the binding target.
        /// </param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>The value created from BBCode declaration to be used by the binding source.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Converts the value to a <see cref="Boolean"/> value that indicates whether it exists.
    /// </summary>
    [ValueConversion(typeof(object), typeof(bool))]
    public class ObjectExistsConverter : IValueConverter
    {
        /// <summary>
        /// Converts the value to a <see cref="Boolean"/> value that indicates whether it exists.
        /// </summary>
        /// <param name="value">The object produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// <c>true</c> if the <paramref name="value"/> is not <c>null</c>;
        /// <c>false</c> otherwise.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only null counts as missing. An empty string or zero still gives true.
            return value != null;
        }

        /// <summary>
        /// Converts a <see cref="Boolean"/> value for state.
        /// </summary>
        /// <remarks>Not Implemented yet.</remarks>
        /// <param name="value">
        /// A <see cref="Boolean"/> value indicating whether something exists.
        /// </param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>The value to be used by the binding source.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
