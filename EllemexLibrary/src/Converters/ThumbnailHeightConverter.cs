using System;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Library.Converters
{
    /// <summary>
    /// The height of a thumbnail of the given width: thumbnails are 4:3 (160x120, 320x240), so
    /// the height is three quarters of the width, plus the parameter as a margin.
    /// </summary>
    public class ThumbnailHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double width = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            double margin = parameter == null ? 0.0 : System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            return width * 3.0 / 4.0 + margin;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double height = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            double margin = parameter == null ? 0.0 : System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            return (height - margin) * 4.0 / 3.0;
        }
    }
}
