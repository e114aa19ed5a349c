using System;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Recode.Converters
{
    /// <summary>
    /// Converts a TimeSpan to its seconds and back (the same converter as DorleRex's).
    /// </summary>
    [ValueConversion(typeof(TimeSpan), typeof(double))]
    public class TimeSpanToSecondsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((TimeSpan)value).TotalSeconds;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return TimeSpan.FromSeconds((double)value);
        }
    }
}
