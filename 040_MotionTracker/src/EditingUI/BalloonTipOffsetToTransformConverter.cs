/*
 * Converts a bound value into a TranslateTransform that shifts only along X; the conversion works
 * one way.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
namespace MotionTracker.EditingUI
{
    public class BalloonTipOffsetToTransformConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return new TranslateTransform(System.Convert.ToDouble(value, culture), 0);
            }
            catch (InvalidCastException)
            {
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Always throws, so only one-way bindings can use this converter.
            throw new NotImplementedException();
        }
    }
}
