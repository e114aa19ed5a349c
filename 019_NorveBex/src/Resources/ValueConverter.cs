/*
 * Three WPF value converters: bool to Visibility, bool negation that works in both directions, and
 * FormatStatus to a brush resource of the application. Values of any other type pass through
 * unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Utilities.Util;
using NorveBex.Model;


namespace NorveBex.Resources
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// When true, false maps to Visible and true maps to Collapsed.
        /// </summary>
        public bool IsInverted { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                var boolVal = (bool)value;
                // XOR with IsInverted: true^false and false^true give Visible, while true^true and
                // false^false give Collapsed, which also frees the element's layout space.
                if (boolVal ^ IsInverted) return Visibility.Visible;
                else return Visibility.Collapsed;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

      
    }

    public class InvertBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
                return !(bool)value;
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negation undoes itself, so the back conversion reuses Convert.
            return this.Convert(value, targetType, parameter, culture);
        }

    }

    public class StatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is FormatStatus)
            {
                var status = (FormatStatus)value;
                var colorKey = string.Empty;
                // Only these four statuses have a key. Any other value leaves the key empty, and
                // FindResource throws when no resource matches its key.
                switch (status)
                {
                    case FormatStatus.StandBy:
                        colorKey = "StandByBrush";
                        break;
                    case FormatStatus.InProgress:
                        colorKey = "InProgressBrush";
                        break;
                    case FormatStatus.Finished:
                        colorKey = "FinishedBrush";
                        break;
                    case FormatStatus.Failed:
                        colorKey = "FailedBrush";
                        break;
                }
                return Application.Current.FindResource(colorKey);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
