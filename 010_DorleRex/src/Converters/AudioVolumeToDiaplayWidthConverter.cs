using System;
using System.Windows;
using System.Windows.Data;

namespace DorleRex.Converters
{
    /// <summary>
    /// Converter for width of volume slider.
    /// </summary>
    public class AudioVolumeToDiaplayWidthConverter : IValueConverter
    {
        /// <summary>
        /// Convert volume to width of volume slider.
        /// </summary>
        /// <param name="value"> Volume of camera, max value of camera is 100</param>
        /// <param name="targetType"> Type of target</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unset binding gives the full width of 250, the same as volume 0.
            if (value == DependencyProperty.UnsetValue)
            {
                return 250;
            }

            int volume = (int)value;
            // The width shrinks as volume rises over 0 to 100: volume 40 gives 250 - 100 = 150,
            // and volume 100 gives 0.
            return 250 - (int)(volume * 2.5);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException("AudioVolumeToDiaplayWidthConverter doesn't support convertback.");
        }
    }
}
