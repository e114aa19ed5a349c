using System;
using System.Globalization;
using System.IO;

namespace SelleVan.Common
{
    /// <summary>
    /// Formatter for DateTime
    /// </summary>
    public static class DateFormatter
    {
        /// <summary>
        /// Format a date
        /// </summary>
        /// <param name="writer">The TextWriter to use for outputting the date</param>
        /// <param name="dateToFormat">The date to format</param>
        public static void Format(TextWriter writer, DateTime dateToFormat)
        {
            if ( writer == null )
            {
                throw new ArgumentNullException("writer");
            }
            // Time only, with no date, 24-hour and zero-padded using invariant digits. For
            // example, 9:05:03 and 7 ms gives 09:05:03.007.
            string result = string.Format(CultureInfo.InvariantCulture, "{0:D2}:{1:D2}:{2:D2}.{3:D3}", dateToFormat.Hour, dateToFormat.Minute, dateToFormat.Second, dateToFormat.Millisecond);
            writer.Write(result);
        }
    }
}
