/*
 * Formats a DateTime as abbreviated month and day, a line break, then the four-digit year. The
 * pattern is built once from the current culture and cached in static fields. Values that are not
 * DateTime produce the boolean false rather than a string.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace Elnolin.Sdk.Converters
{
    public class HeaderItemDateConverter : IValueConverter
    {
        /// <summary>
        /// Both caches are filled on first use and shared by all instances. Later culture changes
        /// do not rebuild them.
        /// </summary>
        private static string myDatePattern;
        private static string myMonthDayPattern;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime))
                return false;

            return ((DateTime)value).ToString(MyDatePattern, System.Globalization.CultureInfo.CurrentCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static string MyDatePattern
        {
            get
            {
                if (myDatePattern == null)
                {
                    // Example: a month-day pattern "MMMM dd" becomes "MMM dd\nyyyy".
                    myDatePattern = MyMonthDayPattern + "\nyyyy";
                }

                return myDatePattern;
            }
        }

        private static string MyMonthDayPattern
        {
            get
            {
                if (myMonthDayPattern == null)
                {
                    string datePattern = CultureInfo.CurrentCulture.DateTimeFormat.MonthDayPattern;

                    // Any run of three or more M, matched case-insensitively, collapses to MMM,
                    // the abbreviated month name. A two-letter "MM" numeric month is left
                    // untouched.
                    Regex regex = new Regex("MMM+", RegexOptions.IgnoreCase);
                    string replacement = "MMM";

                    datePattern = regex.Replace(datePattern, replacement);

                    myMonthDayPattern = datePattern;
                }

                return myMonthDayPattern;
            }
        }
    }
}
