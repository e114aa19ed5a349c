using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Elnolin.Plugins.FaceRecognition.Converters
{
    /// <summary>
    /// Turns the zoom (thumbnail size) into the size of a face item: the square thumbnail with
    /// the parameter's height (the caption below it) added.
    /// </summary>
    public class ZoomSizeToSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double zoom = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            double extraHeight = parameter == null ? 0 : System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            return new Size(zoom, zoom + extraHeight);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
