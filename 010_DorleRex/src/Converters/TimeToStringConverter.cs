/*
 * Turns a TimeSpan into an hours, minutes and seconds string, with optional prefix text in front.
 * It serves both as a binding converter, where the binding parameter is the prefix, and through
 * static Convert overloads; all paths go through Format. Conversion back is not supported.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Windows.Data;
namespace DorleRex.Converters
{
    /// <summary>
    /// This is a converter which converts TimeSpan to a string, e.g. 90 => 00 : 01 : 30
    /// </summary>
    public class TimeToStringConverter : IValueConverter
    {
        #region Methods

        private static string Format(TimeSpan timeSpan, string prefix)
        {
            StringBuilder sb = new StringBuilder();

            CultureInfo ci = CultureInfo.CurrentCulture;
            // Rounds to whole seconds first, so 89.6 seconds shows as 90, that is 00 : 01 : 30.
            timeSpan = TimeSpan.FromSeconds(Math.Round(timeSpan.TotalSeconds));
            // Whole days are removed and added back as hours, so 1 day 2 hours shows 26 rather
            // than 02.
            var days = (int)timeSpan.TotalDays;
            if (0 < days)
                timeSpan = timeSpan.Subtract(TimeSpan.FromDays(days));
            // Uses the current culture's time separator with a space on each side.
            sb.AppendFormat(ci, "{0:00} {1} {2:00} {1} {3:00}", days * 24 + timeSpan.Hours, ci.DateTimeFormat.TimeSeparator, timeSpan.Minutes, timeSpan.Seconds);
            if (sb.Length > 0 && !string.IsNullOrEmpty(prefix))
                sb.Insert(0, prefix);
            return sb.ToString();
        }

        public static string Convert(TimeSpan value)
        {
            return Convert(value, null);
        }

        public static string Convert(TimeSpan value, string prefix)
        {
            return Format(value, prefix);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a TimeSpan fails the assert and then the cast below.
            Trace.Assert(value is TimeSpan, "Invalid usage of DurationToStringConverter");
            return Format((TimeSpan)value, parameter as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
