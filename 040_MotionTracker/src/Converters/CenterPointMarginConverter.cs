/*
 * Builds a Thickness whose left and top come from multiplying pairs of bound numbers, with right
 * and bottom at zero, so an element can be placed through its Margin.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class CenterPointMarginConverter:IMultiValueConverter
    {
         public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                double infoCanvasWidth = (double)values[0];
                double infoCanvasHeight =(double)values[1];

                double actualWidth = (double)values[2];
                double actualHeight = (double)values[3];

                // values[0] scales values[2] and values[1] scales values[3]; for example, 0.5 and
                // 640 give a left offset of 320.
                double leftOffset = infoCanvasWidth * actualWidth;
                double topOffset = infoCanvasHeight * actualHeight;

                Thickness thick = new Thickness(leftOffset, topOffset, 0, 0);

                return thick;
            }
            catch
            { }
            // A failed cast or a values array with fewer than four entries yields null rather than
            // a Thickness.
            return null;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
