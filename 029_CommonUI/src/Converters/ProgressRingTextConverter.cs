/*
 * Formats ring progress as text, filling {0} of the composite format string in the fourth value
 * with the clamped whole percentage. Each numeric input falls back to its own default when it
 * cannot be converted, so one bad binding does not blank the text.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CommonUI.Converters
{
    /// <summary>
    /// 圆环进度文本转换器
    /// </summary>
    public sealed class ProgressRingTextConverter : IMultiValueConverter
    {
        /// <summary>
        /// 转换
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 4)
            {
                return "0%";
            }

            var minimum = ToDouble(values[0], 0d, culture);
            // Maximum falls back to 100 and the other two to 0, so an unconvertible maximum still
            // gives a 0..100 range.
            var maximum = ToDouble(values[1], 100d, culture);
            var current = ToDouble(values[2], 0d, culture);
            var format = values[3] as string;
            // A blank or non-string format value uses "{0}%".
            if (string.IsNullOrWhiteSpace(format))
            {
                format = "{0}%";
            }

            var ratio = Math.Abs(maximum - minimum) < double.Epsilon
                ? 100d
                : (current - minimum) / (maximum - minimum) * 100d;
            // Rounding comes before clamping and the int cast; e.g. min 10, max 60, current 35
            // gives 50, shown as "50%".
            var percent = Math.Min(100d, Math.Max(0d, Math.Round(ratio)));
            // The percent is passed as an int, so integer format items such as {0:D3} apply.
            return string.Format(culture, format, (int)percent);
        }

        /// <summary>
        /// 转换回
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 转换为浮点数
        /// </summary>
        private static double ToDouble(object value, double fallback, IFormatProvider culture)
        {
            try
            {
                return System.Convert.ToDouble(value, culture);
            }
            catch
            {
                return fallback;
            }
        }
    }
}
