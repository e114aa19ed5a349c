using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace Ellemex.Recode.Converters
{
    /// <summary>
    /// This class is an implementation of IValueConverter which is used to convert
    /// a time value to a string which is display on the WPF elements.
    /// </summary>
    public class DurationToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Formats the specified time span.
        /// </summary>
        /// <param name="timeSpan">The time span.</param>
        /// <param name="prefix">The prefix</param>
        /// <returns></returns>
        private static string Format(TimeSpan timeSpan, string prefix)
        {
            // Builds an optional "N day(s) " part followed by [hh:]mm:ss using the current
            // culture's time separator.
            var sb = new StringBuilder();
            var culture = System.Globalization.CultureInfo.CurrentCulture;

            // Rounds up to whole seconds: 59.2 s shows as "01:00".
            timeSpan = TimeSpan.FromSeconds(Math.Ceiling(timeSpan.TotalSeconds));
            var days = (int)timeSpan.TotalDays;
            if (0 < days)
            {
                sb.AppendFormat(culture, "{0} {1} ", days, days == 1 ? Recode.Resources.StringLoader.Load("idsDay") : Recode.Resources.StringLoader.Load("idsDays"));
                // Hours, minutes and seconds below are only the remainder after whole days.
                timeSpan = timeSpan.Subtract(TimeSpan.FromDays(days));
            }

            bool alwaysShowHours = false;
            if (!string.IsNullOrEmpty(prefix))
            {
                // "AlwaysShowHours" is a flag, not a prefix; it is never inserted into the output.
                alwaysShowHours = prefix.Equals("AlwaysShowHours", StringComparison.InvariantCultureIgnoreCase);
            }

            // Hours are shown whenever there are days, so 1 day 5 min shows as "1 day(s)
            // 00:05:00".
            if (alwaysShowHours || 0 < timeSpan.Hours || 0 < days)
            {
                sb.AppendFormat(culture, "{0:00}{1}{2:00}{1}{3:00}", timeSpan.Hours, culture.DateTimeFormat.TimeSeparator, timeSpan.Minutes, timeSpan.Seconds);
            }
            else
            {
                sb.AppendFormat(culture, "{0:00}{1}{2:00}", timeSpan.Minutes, culture.DateTimeFormat.TimeSeparator, timeSpan.Seconds);
            }

            // Any other non-empty parameter is put in front of the text as is, e.g. "-" gives
            // "-02:30".
            if (sb.Length > 0 && !alwaysShowHours && !string.IsNullOrEmpty(prefix))
            {
                sb.Insert(0, prefix);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <returns></returns>
        public static string Convert(TimeSpan value)
        {
            return Convert(value, null);
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="prefix">The prefix</param>
        /// <returns></returns>
        public static string Convert(TimeSpan value, string prefix)
        {
            return Format(value, prefix);
        }


        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The assert reports misuse, but a non-TimeSpan still throws on the cast below.
            Trace.Assert(value is TimeSpan, "Invalid usage of DurationToStringConverter");
            return Format((TimeSpan)value, parameter as string);
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
