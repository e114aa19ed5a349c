/*
 * Holds value converters for the text editing UI. One maps an EditStatus to a Visibility chosen by
 * the converter parameter. One maps Helper.TextAlignment to the WPF TextAlignment, and one turns a
 * font size into an int. Two read the Italic and Bold flags of a System.Drawing.FontStyle as a WPF
 * FontStyle and FontWeight. None of them converts values back.
 */
using CalmeVan.Helper;
using CalmeVan.ViewModels;
using System;
using System.Windows.Data;

namespace CalmeVan.Converters
{
    [ValueConversion(typeof(EditStatus), typeof(bool))]
    public class EditStatusToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// The value must be a boxed EditStatus, because the cast throws otherwise. The string
        /// parameter selects the rule, and a null or unknown parameter falls to the default and
        /// gives Hidden.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string text = (string)parameter;
            EditStatus status = (EditStatus)value;
            switch (text)
            {
                case "TextEditContainer":
                    {
                        // TextEditContainer is shown while the status is Ready or Open, and
                        // TextEditPanel only while it is Open. Hidden still reserves the element's
                        // layout space, unlike Collapsed.
                        if (status == EditStatus.Ready || status == EditStatus.Open)
                            return System.Windows.Visibility.Visible;
                        else
                            return System.Windows.Visibility.Hidden;
                    }
                case "TextEditPanel":
                    {
                        if (status == EditStatus.Open)
                            return System.Windows.Visibility.Visible;
                        else
                            return System.Windows.Visibility.Hidden;
                    }
                default:
                    break;
            }
            return System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Any attempt to write a Visibility back to the source throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("EditStatusToVisibilityConverter only support one way binding.");
        }
    }

    public class TextAlignmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The UnsetValue sentinel is not a Helper.TextAlignment, so it is mapped to Center
            // before the cast, which would otherwise throw.
            if (value == System.Windows.DependencyProperty.UnsetValue)
            {
                return System.Windows.TextAlignment.Center;
            }
            // Only Left, Center and Right are mapped by name; any other enum value falls to
            // Center.
            Helper.TextAlignment textAlignment = (Helper.TextAlignment)value;
            switch (textAlignment)
            {
                case Helper.TextAlignment.Left:
                    return System.Windows.TextAlignment.Left;
                case Helper.TextAlignment.Center:
                    return System.Windows.TextAlignment.Center;
                case Helper.TextAlignment.Right:
                    return System.Windows.TextAlignment.Right;
                default:
                    return System.Windows.TextAlignment.Center;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException("TextAlignmentConverter doesn't support convertback.");
        }
    }

    public class FontSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // UnsetValue gives a size of 24. Otherwise System.Convert.ToInt32 rounds doubles to
            // the nearest even integer on ties, so 10.5 gives 10 and 11.5 gives 12. A string must
            // hold an integer.
            if (value == System.Windows.DependencyProperty.UnsetValue)
            {
                return 24;
            }
            return System.Convert.ToInt32(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException("TextAlignmentConverter doesn't support convertback.");
        }
    }

    [ValueConversion(typeof(System.Drawing.FontStyle), typeof(System.Windows.FontStyle))]
    public class FontStyleDrawingToWindowConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed System.Drawing.FontStyle. Only the Italic flag is tested,
            // so Bold|Italic still gives Italic, and parsing "Italic" yields the WPF italic style.
            var fontStyle = (System.Drawing.FontStyle)value;
            if ((fontStyle & System.Drawing.FontStyle.Italic) != 0)
            {
                var coverter = new System.Windows.FontStyleConverter();
                return coverter.ConvertFromString("Italic");
            }
            else
            {
                return System.Windows.FontStyles.Normal;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException("FontStyleDrawingToWindowConverter doesn't support convertback.");
        }
    }

    [ValueConversion(typeof(System.Drawing.FontStyle), typeof(System.Windows.FontWeight))]
    public class FontStyleToFontWeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the Bold flag is tested: Bold or Bold|Italic gives the Bold weight, and any
            // other combination, including Underline alone, gives Normal.
            var fontStyle = (System.Drawing.FontStyle)value;
            if ((fontStyle & System.Drawing.FontStyle.Bold) != 0)
            {
                var coverter = new System.Windows.FontWeightConverter();
                return coverter.ConvertFromString("Bold");
            }
            else
            {
                return System.Windows.FontWeights.Normal;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException("FontStyleToFontWeightConverter doesn't support convertback.");
        }
    }
}
