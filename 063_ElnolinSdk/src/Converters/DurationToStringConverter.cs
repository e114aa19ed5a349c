/*
 * Renders a TimeSpan as text rounded up to whole seconds, using the current culture's time
 * separator. The text is a day count with a singular or plural label followed by hh:mm:ss, or just
 * mm:ss when there are no days and no hours. Both static Convert overloads and the binding Convert
 * go through Format, which places an optional prefix in front of any non-empty result.
 */
using Elnolin.Sdk.Resources;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace Elnolin.Sdk.Converters
{
    public class DurationToStringConverter : IValueConverter
    {
        /// <summary>
        /// Example with ':' as separator: 90061.4 s rounds up to 90062 s, which is 1 day plus
        /// 01:01:02, giving "1 {day label} 01:01:02". A zero duration gives an empty string.
        /// </summary>
        private static string Format(TimeSpan timeSpan, string prefix)
        {
            StringBuilder builder = new StringBuilder();

            CultureInfo culture = CultureInfo.CurrentCulture;

            // Rounding up means 0.2 s becomes 1 s and shows as 00:01 instead of disappearing.
            timeSpan = TimeSpan.FromSeconds(Math.Ceiling(timeSpan.TotalSeconds));

            int totalDays = (int)timeSpan.TotalDays;

            // add day and days parts
            if (0 < totalDays)
            {
                builder.AppendFormat(
                    culture,
                    "{0} {1} ",
                    totalDays,
                    totalDays == 1 ? Strings.IDS_DAY : Strings.IDS_DAYS);

                timeSpan = timeSpan.Subtract(TimeSpan.FromDays(totalDays));
            }

            // add hours part
            if (0 < timeSpan.Hours || 0 < totalDays)
            {
                builder.AppendFormat(culture,
                    "{0:00}{1}{2:00}{1}{3:00}",
                    timeSpan.Hours,
                    culture.DateTimeFormat.TimeSeparator,
                    timeSpan.Minutes,
                    timeSpan.Seconds);
            }
            else if (timeSpan.Minutes > 0 || timeSpan.Seconds > 0) // add minutes part
            {
                builder.AppendFormat(
                    culture,
                    "{0:00}{1}{2:00}",
                    timeSpan.Minutes,
                    culture.DateTimeFormat.TimeSeparator,
                    timeSpan.Seconds);
            }

            // The prefix is skipped for an empty result, so a zero duration stays blank rather
            // than showing a lone prefix.
            if (builder.Length > 0 && !string.IsNullOrEmpty(prefix))
            {
                builder.Insert(0, prefix);
            }

            return builder.ToString();
        }

        public static string Convert(TimeSpan value)
        {
            return Convert(value, null);
        }

        public static string Convert(TimeSpan value, string prefix)
        {
            return Format(value, prefix);
        }

        /// <summary>
        /// The binding parameter serves as the prefix when it is a string. The culture argument is
        /// ignored in favour of the current culture.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // If the assertion does not halt execution, a value that is not a TimeSpan still fails
            // at the unboxing cast below.
            Trace.Assert(value is TimeSpan, "Invalid usage of DurationToStringConverter");
            return Format((TimeSpan)value, parameter as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
