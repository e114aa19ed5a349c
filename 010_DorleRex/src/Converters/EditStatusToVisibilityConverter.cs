/*
 * Three one-way value converters for the text edit area. One maps an EditStatus to Visibility for
 * a named element, one limits text alignment to Left, Center or Right, and one turns a font size
 * into an int. Unset inputs give fixed defaults.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DorleRex.Timeline;

namespace DorleRex.Converters
{
    /// <summary>
    /// Visible only when status is Edit.
    /// </summary>
    [ValueConversion(typeof(EditStatus), typeof(bool))]
    public class EditStatusToVisibilityConverter : IValueConverter
    {
        public object Convert(object value,
            Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must be a string or null; null matches no case and so gives Hidden.
            string identifier = (string)parameter;
            var status = (EditStatus)value;
            // TextEditContainer shows for Ready or Open, and TextEditPanel only for Open; any
            // other identifier always gives Hidden.
            switch (identifier)
            {
                case "TextEditContainer":
                    if (status == EditStatus.Ready || status == EditStatus.Open)
                    {
                        return Visibility.Visible;
                    }
                    break;
                case "TextEditPanel":
                    if (status == EditStatus.Open)
                    {
                        return Visibility.Visible;
                    }
                    break;
            }

            // Hidden rather than Collapsed, so the element keeps its layout space while invisible.
            return Visibility.Hidden;
        }

        public object ConvertBack(object value,
            Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("EditStatusToVisibilityConverter only support one way binding.");
        }
    }

    public class TextAlignmentConverter : IValueConverter
    {
        public object Convert(object value,
           Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return TextAlignment.Center;
            }

            var status = (TextAlignment)value;
            switch (status)
            {
                case TextAlignment.Left:
                    return TextAlignment.Left;
                case TextAlignment.Center:
                    return TextAlignment.Center;
                case TextAlignment.Right:
                    return TextAlignment.Right;
                // Justify falls back to Center, the same result as an unset value.
                default:
                    return TextAlignment.Center;
            }
        }

        public object ConvertBack(object value,
            Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException("TextAlignmentConverter doesn't support convertback.");
        }
    }

    /// <summary>
    /// It need to add fontsize in normal subtitle.
    /// Color fontsize must use default 100%.
    /// </summary>
    public class FontSizeConverter : IValueConverter
    {
        public object Convert(object value,
           Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                // The unset default is the int 24.
                return 24;
            }

            // Convert.ToInt32 rounds halves to even, so 12.5 gives 12 and 13.5 gives 14; null
            // gives 0.
            return System.Convert.ToInt32(value);
        }

        public object ConvertBack(object value,
            Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException("TextAlignmentConverter doesn't support convertback.");
        }
    }
}
