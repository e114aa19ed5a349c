/*
 * Turns a numeric binding value into a horizontal TranslateTransform; for example, 12 gives a
 * 12-unit shift to the right. A value that cannot be cast yields null, and converting back is
 * unsupported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace SelleVan.EditingUI.UICommon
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
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
