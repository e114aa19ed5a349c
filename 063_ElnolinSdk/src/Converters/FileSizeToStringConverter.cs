/*
 * Formats a byte count as a readable size with localized unit names, stepping by powers of 1024
 * from bytes up to petabytes. Parse calls Convert with the current culture.
 */
using System;
using System.Globalization;
using System.Text;
using System.Diagnostics;
using System.Windows.Data;

namespace Elnolin.Sdk.Converters
{
    public class FileSizeToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The culture passed in by the binding is replaced, so the output always follows
            // CurrentCulture.
            culture = CultureInfo.CurrentCulture;

            if (value == null)
            {
                return String.Empty;
            }

            ulong bytes = 0;
            // A negative or oversized number raises OverflowException, and a value with no
            // conversion raises InvalidCastException. Both are traced and give an empty string.
            try
            {
                bytes = System.Convert.ToUInt64(value, CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException ex)
            {
                Trace.TraceInformation(ex.Message);
                return String.Empty;
            }
            catch (OverflowException ex)
            {
                Trace.TraceInformation(ex.Message);
                return String.Empty;
            }

            if (bytes < 1024)
            {
                return String.Format(culture, "{0} {1}", bytes, Resources.Strings.IDS_UNIT_BYTES);
            }

            string[] units = new string[] { Resources.Strings.IDS_UNIT_KB, Resources.Strings.IDS_UNIT_MB, Resources.Strings.IDS_UNIT_GB, Resources.Strings.IDS_UNIT_TB, Resources.Strings.IDS_UNIT_PB };

            // The integer copy decides when to stop, while the double copy keeps the fraction for
            // display.
            double num_real = bytes;
            // Example: 1,572,864 bytes shifts to 1,536, which is still 1024 or more, and then to 1
            // at i = 1, so it prints 1.50 with the MB unit. Sizes still at 1024 PB or more after
            // the loop fall through to the PB line below.
            for (int i = 0; i < units.Length; i++)
            {
                bytes = bytes >> 10; //divide by 1024
                num_real = num_real / 1024;
                if (bytes < 1024)
                {
                    return String.Format(culture, "{0:F2} {1}", num_real, units[i]);
                }

            }

            // Use the highest ranking one
            return String.Format(culture, "{0:F2} {1}", num_real, Resources.Strings.IDS_UNIT_PB);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Parses a real size into a string representation.
        /// </summary>
        /// <param name="value">The number of bytes to convert.</param>
        /// <returns>
        /// The "Size", which is a formatted string.
        /// </returns>
        public static string Parse(object value)
        {
            // ReSharper disable once PossibleNullReferenceException
            return (string)new FileSizeToStringConverter().Convert(value, null, null, CultureInfo.CurrentCulture);
        }

    }
}
