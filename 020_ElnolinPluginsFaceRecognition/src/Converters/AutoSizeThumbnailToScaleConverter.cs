using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Elnolin.Plugins.FaceRecognition.Converters
{
    /// <summary>
    /// Turns the zoom (thumbnail size) into the box a whole photo is scaled into (its auto-sized
    /// thumbnail keeps its own shape inside): the zoom square with the parameter's height added.
    /// </summary>
    public class AutoSizeThumbnailToScaleConverter : IValueConverter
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
