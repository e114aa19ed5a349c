/*
 * Computes the pixel width of the timeline track content. It takes pixels per second, a long time
 * value and a default track width. The time is first passed through
 * TimeLineConstant.GetScrollViewerTime and then converted to a width with the same
 * pixels-per-second scale. Any failure returns UnsetValue, so the binding falls back to its
 * fallback or default value.
 */
using MotionTracker.EditingUI;
using SelleVan.Common;
using System;
using System.Globalization;
using System.Windows.Data;

namespace MotionTracker.Converters
{
    public class TimelineContentTracksWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double width = 10;
            try
            {
                double viewportWidth = (double)values[0];
                double pixelsPerSecond = (double)values[1];
                long totalTime = TimeLineConstant.GetScrollViewerTime(
                    (long)values[2], pixelsPerSecond);

                double trackDefaultWidth = (double)values[3];

                width = TimeLineConstant.ConvertTimeToUIWidth(
                    pixelsPerSecond, totalTime);

                // A computed width at or close to the default is replaced by the default, so the
                // result is never narrower than trackDefaultWidth.
                if (DoubleUtilities.LessThanOrClose(width, trackDefaultWidth))
                {
                    width = trackDefaultWidth;
                }
            }
            catch
            {
                return System.Windows.DependencyProperty.UnsetValue;
            }

            return width;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("TimelineScrollViewerWidthConverter only support OneWay Binding");
        }
    }
}
