using System;
using System.Globalization;
using System.Windows.Data;
using MotionTracker.EditingUI;

namespace MotionTracker.Converters
{
    /// <summary>
    /// A time on the timeline (frames) as a width in pixels at the timeline's zoom (the values: the zoom, then
    /// the time): an item's start gives its left edge, its duration its width.
    /// </summary>
    public class ItemWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Until both values are bound (UnsetValue) the item has no width.
            if (values.Length < 2 || !(values[0] is double) || !(values[1] is long))
            {
                return 0.0;
            }
            return TimeLineConstant.ConvertTimeToUIWidth((double)values[0], (long)values[1]);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ItemWidthConverter only support OneWay Binding");
        }
    }
}
