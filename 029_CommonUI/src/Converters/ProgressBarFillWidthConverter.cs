/*
 * Turns a progress bar's minimum, maximum, value and track width, plus an optional indeterminate
 * flag, into the width of the filled part of the track. Missing or unconvertible input yields 0
 * rather than an exception, and conversion back is unsupported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CommonUI.Converters
{
    /// <summary>
    /// 进度条填充宽度转换器
    /// </summary>
    public sealed class ProgressBarFillWidthConverter : IMultiValueConverter
    {
        /// <summary>
        /// 转换
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // At least four values are required, in the order minimum, maximum, value, track
            // width; the fifth is optional.
            if (values == null || values.Length < 4)
            {
                return 0d;
            }

            try
            {
                var minimum = System.Convert.ToDouble(values[0], culture);
                var maximum = System.Convert.ToDouble(values[1], culture);
                var value = System.Convert.ToDouble(values[2], culture);
                var trackWidth = System.Convert.ToDouble(values[3], culture);
                var isIndeterminate = false;
                if (values.Length >= 5)
                {
                    var rawIndeterminate = values[4];
                    // Only an actual bool counts, so any other type in the fifth slot leaves the
                    // bar determinate.
                    if (rawIndeterminate is bool directIndeterminate)
                    {
                        isIndeterminate = directIndeterminate;
                    }
                }

                if (isIndeterminate)
                {
                    // Indeterminate fills the whole track, while a negative or NaN width becomes
                    // 0.
                    return trackWidth > 0 ? trackWidth : 0d;
                }

                if (trackWidth <= 0 || double.IsNaN(trackWidth))
                {
                    return 0d;
                }

                // Equal minimum and maximum would divide by zero, so the track is drawn full
                // instead.
                if (Math.Abs(maximum - minimum) < double.Epsilon)
                {
                    return trackWidth;
                }

                var ratio = (value - minimum) / (maximum - minimum);
                // Clamping keeps out-of-range values inside the track; e.g. min 0, max 200, value
                // 50 and width 300 give ratio 0.25 and a width of 75.
                ratio = Math.Min(1d, Math.Max(0d, ratio));
                return trackWidth * ratio;
            }
            catch
            {
                return 0d;
            }
        }

        /// <summary>
        /// 转换回
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
