/*
 * Formats a DateTime for display as a relative day word or a short date, a short time, or both, as
 * chosen by the converter parameter.
 */
using System;
using System.Windows.Data;
using Utilities.Common;
using System.Globalization;

namespace BackItUp.Infrastructure.Converters
{
    public class DateTimeConverter:IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime dt = (DateTime)value;
            string mode=(string)parameter;
            string result = null;
            // A null or empty parameter, or "Date" in any letter case, produces the date part; any
            // other value, such as "time", skips it.
            if (string.IsNullOrEmpty(mode)||string.Compare(mode,"Date",true)==0 )
            {
                // Both sides are cut to midnight, so Days counts calendar days: tomorrow at 00:01
                // gives 1 even if it is only minutes away.
                TimeSpan ts = dt.Date - DateTime.Now.Date;
                switch (ts.Days)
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
                    default:
                        break;
                }
                // Any other day offset, or a resource string that comes back empty, falls back to
                // the short date of the current culture.
                if (String.IsNullOrEmpty(result))
                {
                    result = dt.ToShortDateString();
                }
            }
            // With no parameter both parts are produced, joined by a space, giving the "yesterday"
            // text followed by the short time. A parameter that is neither Date nor Time leaves
            // result null.
            if (string.IsNullOrEmpty(mode) || string.Compare(mode, "Time", true) == 0)
            {
                if (!String.IsNullOrEmpty(result))
                {
                    result += " ";
                }
                result += dt.ToShortTimeString();
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
