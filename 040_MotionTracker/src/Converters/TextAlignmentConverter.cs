/*
 * Holds two one-way converters for text formatting. One maps SelleVan.Common.TextAlignment to WPF
 * TextAlignment, and the other turns a bound value into an int font size. Both return a default,
 * Center or 24, when the binding has no value.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace MotionTracker.Converters
{
    public class TextAlignmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // UnsetValue would fail the enum cast below, so it is answered with Center first.
            if( value == DependencyProperty.UnsetValue)
            {
                return TextAlignment.Center;
            }
            SelleVan.Common.TextAlignment alignment = (SelleVan.Common.TextAlignment)value;
            switch (alignment)
            {
                case SelleVan.Common.TextAlignment.Left:
                    return System.Windows.TextAlignment.Left;
                case SelleVan.Common.TextAlignment.Center:
                    return System.Windows.TextAlignment.Center;
                case SelleVan.Common.TextAlignment.Right:
                    return System.Windows.TextAlignment.Right;
                // Any enum value other than Left, Center and Right also falls back to Center.
                default:
                    return System.Windows.TextAlignment.Center;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new System.NotImplementedException("TextAlignmentConverter doesn't support convertback.");
        }
    }

    public class FontSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return 24;
            }

            // Convert.ToInt32 rounds a fractional double to the nearest even integer, so 12.5
            // gives 12 and 13.5 gives 14. A null gives 0, a non-numeric string throws, and nothing
            // catches it here.
            return System.Convert.ToInt32(value);

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new System.NotImplementedException("TextAlignmentConverter doesn't support convertback.");
        }
    }
}
