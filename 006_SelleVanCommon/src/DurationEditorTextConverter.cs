/*
 * One-way multi-value converter that formats a count and a frame rate as minutes:seconds:frames,
 * each part padded to at least two digits. Minutes do not wrap. Any failure, such as fewer than
 * two values or values of other types, yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SelleVan.Common
{
    public class DurationEditorTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, CultureInfo culture)
        {
            try
            {
                long val = (long)values[0];
                double framerate = (double)values[1];
                // With rate 25, 1553 gives 62 seconds with 3 left over, shown as "01:02:03".
                long secs = (long)Math.Floor(val / framerate);
                long frames = (long)Math.Floor(val - (framerate * secs));
                long min = secs / 60;
                secs = secs % 60;

                return string.Format("{0}:{1}:{2}", min.ToString().PadLeft(2, '0'), secs.ToString().PadLeft(2, '0'), frames.ToString().PadLeft(2, '0'));
            }
            catch
            {
            }
            return null;
        }

        public object[] ConvertBack(object value, System.Type[] typeTarget, object param, CultureInfo culture)
        {
            return new object[] { Binding.DoNothing, Binding.DoNothing };
        }
    }
}
