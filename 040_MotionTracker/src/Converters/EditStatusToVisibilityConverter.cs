/*
 * Maps an EditStatus to Visibility, with the ConverterParameter naming the element that asks: the
 * container shows in Ready and Open, the inner panel only in Open.
 */
using System;
using System.Windows.Data;
using System.Windows;
using MotionTracker.EditingUI;
namespace MotionTracker.Converters
{
    [ValueConversion(typeof(MotionTracker.EditingUI.EditStatus), typeof(bool))]
    public class EditStatusToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Nothing catches here, so a parameter that is not a string, or a value that is not an
            // EditStatus, throws out of the binding.
            string para = (string)parameter;
            EditStatus edit = (EditStatus)value;

            switch (para)
            {
                case "TextEditContainer":
                    if (edit == EditStatus.Ready || edit == EditStatus.Open)
                    {
                        return Visibility.Visible;
                    }
                    break;
                case "TextEditPanel":
                    if (edit == EditStatus.Open)
                    {
                        return Visibility.Visible;
                    }
                    break;
                default:
                    break;
            }

            // An unknown parameter or any other status gives Hidden, which still reserves the
            // element's layout space, unlike Collapsed.
            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException("EditStatusToVisibilityConverter only support one way binding.");
        }
    }
}
