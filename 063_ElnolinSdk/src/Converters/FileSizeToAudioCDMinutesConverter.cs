/*
 * Turns a byte count into the playing time it would fill on an audio CD, formatted as
 * minutes:seconds. Parse wraps Convert for use from code.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Diagnostics;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Elnolin.Sdk.Converters
{
    public class FileSizeToAudioCDMinutesConverter : IValueConverter
    {
        private const double AudioCdBytesPerMinute = 44100d * 2d * 2d * 60d; // 10,584,000

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long bytes = 0;
            try
            {
                // A value that cannot be converted is traced and leaves bytes at 0, which formats
                // as 00:00.
                try
                {
                    bytes = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }

                if (bytes < 0)
                {
                    return String.Empty;
                }

                // Seconds are the byte count divided by the per-minute rate, times 60. For
                // example, 15,876,000 bytes is 1.5 minutes, or 90 seconds.
                TimeSpan ts = TimeSpan.FromSeconds(((double)bytes / AudioCdBytesPerMinute) * 60d);
                // Minutes come from TotalMinutes, so they grow past 59 instead of rolling into
                // hours: 90 minutes shows as 90:00.
                return string.Format(CultureInfo.CurrentCulture, "{0:00}:{1:00}", (int)ts.TotalMinutes, ts.Seconds);
            }
            catch (OverflowException ex)
            {
                // Reached when a very large byte count yields more seconds than TimeSpan can hold.
                Trace.TraceInformation(ex.Message);
                return String.Empty;
            }
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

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
            return (string)new FileSizeToAudioCDMinutesConverter().Convert(value, null, null, CultureInfo.CurrentCulture);
        }

    }
}
