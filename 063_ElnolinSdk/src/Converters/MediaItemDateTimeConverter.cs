/*
 * Formats DateTime values for display with a pattern built once from the current culture's long
 * date, with an abbreviated month, followed by its short time; input that is not a DateTime yields
 * false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Text.RegularExpressions;

using Ellemex.MediaLibrary;
using BasicSmmContracts = Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Elnolin.Sdk.Converters
{
    public class MediaItemDateTimeConverter : IValueConverter
    {
        static private String myDatePattern;

        public object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString(MyDateTimePattern, CultureInfo.CurrentCulture);
            }
            return false;
        }

        static private String MyDateTimePattern
        {
            get
            {
                if (myDatePattern == null)
                {
                    DateTimeFormatInfo formatInfo = CultureInfo.CurrentCulture.DateTimeFormat;
                    // Any run of three or more M or m letters becomes MMM, so en-US "dddd, MMMM d,
                    // yyyy" plus "h:mm tt" gives "dddd, MMM d, yyyy h:mm tt". The result is kept
                    // in the static field, so a later change of culture does not alter it.
                    myDatePattern = new Regex(@"MMM+", RegexOptions.IgnoreCase).Replace(formatInfo.LongDatePattern, "MMM") + " " + formatInfo.ShortTimePattern;
                }

                return myDatePattern;
            }
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
