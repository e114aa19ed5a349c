/*
 * Turns the span between the start and end times in values[2] and values[3] into a bar width,
 * scaled by TimeLineConstant.ConvertTimeToUIWidth against the width in values[0].
 */
using System;
using System.Globalization;
using System.Windows.Data;
using MotionTracker.EditingUI;
using SelleVan.Common;

namespace MotionTracker.Converters
{
    public class TrackingProcessBarWidthConverter : IMultiValueConverter
    {
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("TrackingProcessBarWidthConverter only support OneWay Binding");
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double width = 10;
            try
            {
                var rectWidth = (double)values[0];
                var rectHeight = (double)values[1];
                var start = (long)values[2];
                var end = (long)values[3];

                // Math.Abs makes the order of start and end irrelevant. A difference of
                // long.MinValue throws and leaves the default width of 10.
                width = TimeLineConstant.ConvertTimeToUIWidth(rectWidth, Math.Abs(end - start));
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
            return width < 0 ? 0 : width;
        }
    }
}
