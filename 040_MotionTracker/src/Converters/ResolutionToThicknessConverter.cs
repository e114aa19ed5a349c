/*
 * Builds a Thickness that is ten percent of the bound width on the left and right and ten percent
 * of the bound height on the top and bottom.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class ResolutionToThicknessConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            Thickness tmkThick = new Thickness();
            double width = (double)values[0];
            double height = (double)values[1];
            // 1920 × 1080 gives 192 left and right and 108 top and bottom. There is no try block,
            // so a value that is not a double throws.
            tmkThick.Left = tmkThick.Right = width * 0.1;
            tmkThick.Top = tmkThick.Bottom = height * 0.1;
            return tmkThick;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            throw (new NotImplementedException("ResolutionToThicknessConverter does not support convert back."));
        }
        #endregion
    }
}
