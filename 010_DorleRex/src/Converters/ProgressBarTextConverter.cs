/*
 * Turns a range start, range end and current value, supplied in that order by a multi-binding,
 * into a whole percentage string such as "25%", or into null when the inputs cannot be read.
 */
using DorleRex.Helper;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace DorleRex.Converters
{
    /// <summary>
    /// Calculate the current rate of progressBar.
    /// </summary>
    public class ProgressBarTextConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members
        // Calculate the current rate of progress bar.
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Each value must be a boxed double; any other type, or fewer than three values,
                // throws and is caught below, so the result is null.
                double beginingRange = (double)values[0];
                double endRange = (double)values[1];
                double currentValue = (double)values[2];

                int percent = 0;
                // A range whose bounds are close counts as complete, which also avoids dividing by
                // zero.
                if (SelleVan.Common.DoubleUtilities.AreClose(beginingRange, endRange))
                {
                    percent = 100;
                }
                else
                {
                    // For example begin 0, end 200 and current 50 give 25; values outside the
                    // range land outside 0-100 until clamped.
                    percent = (int)Math.Round((currentValue - beginingRange) / (endRange - beginingRange) * 100);
                }

                // Ensure sure the percent is 0-100
                percent = Math.Min(100, Math.Max(percent, 0));
                return string.Format("{0}%", percent);
            }
            catch { }
            return null;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
