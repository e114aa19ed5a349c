/*
 * Turns a numeric offset into a horizontal TranslateTransform for one-way bindings; converting
 * back always throws NotSupportedException.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Converts a double offset to a TranslateTransform.
    /// </summary>
    public class BalloonTipOffsetToTransformConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return new TranslateTransform(System.Convert.ToDouble(value, culture), 0);
            }
            catch (InvalidCastException) { }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
