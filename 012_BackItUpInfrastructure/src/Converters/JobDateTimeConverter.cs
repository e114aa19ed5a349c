/*
 * Formats a job's DateTime for display, with the parameter choosing the date part, the time part
 * or both. The date part uses localized today, tomorrow or yesterday words when they apply, and
 * otherwise the culture's short date. The static Parse helpers run the same conversion from code
 * with the current culture.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Utilities.Common;

namespace BackItUp.Infrastructure.Converters
{
    internal class JobDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime time = (DateTime) value;
            if (!Utility.IsAvailableDateTime(time))
            {
                return string.Empty;
            }

            string part = (string) parameter;
            string result = null;
            if (string.IsNullOrEmpty(part) || (string.Compare(part, "Date", true) == 0))
            {
                // Only calendar dates are compared, so the time of day doesn't matter. A job at
                // 00:05 tomorrow, seen at 23:50 today, gives 1 and so IDS_TOMORROW.
                int days = time.Date.Subtract(DateTime.Now.Date).Days;
                switch (days)
                {
                    case 0:
                        result = ResourceProvider.LoadString("IDS_TODAY");
                        break;

                    case 1:
                        result = ResourceProvider.LoadString("IDS_TOMORROW");
                        break;

                    case -1:
                        result = ResourceProvider.LoadString("IDS_YESTERDAY");
                        break;
                }
                // Also falls back to the short date when the loaded word is empty.
                if (string.IsNullOrEmpty(result))
                {
                    result = time.ToShortDateString();
                }
            }
            // With no parameter both parts are joined by a space, for example the today word plus
            // " 14:30". A parameter other than Date or Time matches neither branch and yields
            // null.
            if (string.IsNullOrEmpty(part) || (string.Compare(part, "Time", true) == 0))
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result = result + " ";
                }
                result = result + time.ToShortTimeString();
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public static string Parse(object value)
        {
            JobDateTimeConverter converter = new JobDateTimeConverter();
            return (string) converter.Convert(value, null, null, CultureInfo.CurrentCulture);
        }

        public static string Parse(object value, object parameter)
        {
            JobDateTimeConverter converter = new JobDateTimeConverter();
            return (string) converter.Convert(value, null, parameter, CultureInfo.CurrentCulture);
        }
    }
}
