/*
 * Computes the pixel width of the timeline's track content from the face width, viewport width, a
 * time value and a minimum width, in that order. The time value is passed with the viewport width
 * to GetScrollViewerTime, and the result goes to ConvertTimeToUIWidth. The result is never smaller
 * than the minimum width, and any failure yields UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DorleRex.Helper;
using DorleRex.Timeline.Helper;

namespace DorleRex.Converters
{
    /// <summary>
    /// 轨道宽度转换器
    /// </summary>
    public class TimelineContentTracksWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double width = 10d;
            try
            {
                double faceWidth = (double)values[0];
                double ScrollViewer_WidthPx = (double)values[1];           //时间轴视口宽度          
                // values[2] must be a boxed long and the others boxed doubles, or the cast throws.
                long ScrollViewerLeftTime = TimeLineConstant.GetScrollViewerTime((long)values[2], ScrollViewer_WidthPx);      //视口左边时间
                double MinWidth = (double)values[3];         //时间轴最小宽度

                width = TimeLineConstant.ConvertTimeToUIWidth(faceWidth, ScrollViewerLeftTime);
                // LessThanOrClose also counts widths nearly equal to the minimum, so they snap to
                // it exactly.
                if (SelleVan.Common.DoubleUtilities.LessThanOrClose(width, MinWidth))
                    width = MinWidth;//宽度不能小于最小宽度

            }
            catch
            {
                // UnsetValue makes WPF use the binding's fallback value or the property default
                // instead of a wrong width.
                return DependencyProperty.UnsetValue;
            }
            return width;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("TimelineScrollViewerWidthConverter only support OneWay Binding");
        }
    }
}
