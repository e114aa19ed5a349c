/*
 * Converts in both directions between a TimeSpan and its total seconds as a double, which suits a
 * slider bound to a media position.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DorleRex.Converters
{
    /// <summary>
    /// 将Timespan转换为秒数
    /// </summary>
    [ValueConversion(typeof(TimeSpan), typeof(double))]
    public class TimeSpanToSecondsConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((TimeSpan)value).TotalSeconds;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing needs a boxed double exactly; an int or other numeric type throws
            // InvalidCastException.
            return TimeSpan.FromSeconds((double)value);
        }
        #endregion
    }
}
