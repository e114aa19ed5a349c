/*
 * Maps a ToolButtonValue in values[0] and a flag in values[1] to Visible or Hidden. An unset or
 * true flag hides the element. Otherwise the element shows only when values[0] matches the tool
 * named by a valid converter parameter, or, with no valid parameter, when it is VOS or
 * MotionClipVOS.
 */
using SelleVan.Common;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class EditThumbVisibilityConverter : IMultiValueConverter
    {
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (DependencyProperty.UnsetValue == values[1])
                    return Visibility.Hidden;
                // bool.Parse accepts only "True" or "False" text, so any other flag value throws
                // and ends in the Hidden returned after the catch.
                if (bool.Parse(values[1].ToString()))
                    return Visibility.Hidden;
                if (parameter != null && Enum.IsDefined(typeof(ToolButtonValue), parameter))
                    return (ToolButtonValue)Enum.Parse(typeof(ToolButtonValue), parameter.ToString()) == (ToolButtonValue)values[0] ? Visibility.Visible : Visibility.Hidden;
                return ((ToolButtonValue)values[0] == ToolButtonValue.VOS ||
                    (ToolButtonValue)values[0] == ToolButtonValue.MotionClipVOS)
                        ? Visibility.Visible
                        : Visibility.Hidden;
            }
            catch
            { }
            return Visibility.Hidden;
        }
    }
}
