using System;
using System.Windows.Data;
using System.Windows;

namespace MotionTracker.Converters
{
    /// <summary>
    /// A converter that takes in a System.Drawing.FontStyle and returns its italic style.
    /// <remarks>This is used to appease the binding gods.</remarks>
    /// </summary>
    [ValueConversion(typeof(System.Drawing.FontStyle),typeof(System.Windows.FontStyle))]
    public class FontStyleDrawingToWindowConverter : IValueConverter
    {
        /// <summary>
        /// Tests only the Italic flag, so Bold|Italic still maps to Italic.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (((System.Drawing.FontStyle)value & System.Drawing.FontStyle.Italic) != 0)
                return new System.Windows.FontStyleConverter().ConvertFromString("Italic");
            else
                return new FontStyle();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new System.NotImplementedException("FontStyleDrawingToWindowConverter doesn't support convertback.");
        }

    }

    /// <summary>
    /// A converter that takes in a System.Drawing.FontStyle and returns its bold weight.
    /// <remarks>This is used to appease the binding gods.</remarks>
    /// </summary>
    [ValueConversion(typeof(System.Drawing.FontStyle), typeof(System.Windows.FontWeight))]
    public class FontStyleToFontWeightConverter : IValueConverter
    {
        /// <summary>
        /// Tests only the Bold flag. Other flags are ignored.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (((System.Drawing.FontStyle)value & System.Drawing.FontStyle.Bold) != 0)
                return new FontWeightConverter().ConvertFromString("Bold");
            else
                return new FontWeight();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new System.NotImplementedException("FontStyleToFontWeightConverter doesn't support convertback.");
        }
    }
}
