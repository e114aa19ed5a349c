/*
 * Places a 16 by 16 point image at the time in values[2], scaled to the width in values[0]. The
 * returned margin centres the image on that x position, and vertically in a 40-unit row.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using MotionTracker.EditingUI;
using SelleVan.Common;

namespace MotionTracker.Converters
{
    public class VOSPointPositionToMarginConverter : IMultiValueConverter
    {
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ItemWidthConverter only support OneWay Binding");
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double width = 10;
            double pointImgX = 16;
            double pointImgY = 16;
            double height = 40;
            try
            {
                var rectWidth = (double)values[0];
                var rectHeight = (double)values[1];
                var time = (long)values[2];

                width = TimeLineConstant.ConvertTimeToUIWidth(rectWidth, time);
                if (width < 1)
                    width = 1;
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
            // Example: a width of 100 gives a left margin of 92 and a top of (40 - 16) / 2 = 12.
            // After a failure, the width of 10 gives a left margin of 2.
            return new Thickness(width - pointImgX / 2, (height - pointImgY) / 2, 0, 0);
        }
    }
}
