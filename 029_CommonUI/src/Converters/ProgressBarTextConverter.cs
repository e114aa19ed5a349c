/*
 * Formats minimum, maximum and value as a whole-number percentage string such as "42%", clamped to
 * 0..100; missing or unconvertible input yields "0%".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CommonUI.Converters
{
    /// <summary>
    /// 进度条文本转换器
    /// </summary>
    public sealed class ProgressBarTextConverter : IMultiValueConverter
    {
        /// <summary>
        /// 转换
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 3)
            {
                return "0%";
            }

            try
            {
                var minimum = System.Convert.ToDouble(values[0], culture);
                var maximum = System.Convert.ToDouble(values[1], culture);
                var value = System.Convert.ToDouble(values[2], culture);

                var percent = 0;
                // A zero-width range reports 100% instead of dividing by zero.
                if (Math.Abs(maximum - minimum) < double.Epsilon)
                {
                    percent = 100;
                }
                else
                {
                    // E.g. min 0, max 80, value 30 gives 37.5, which Math.Round's default to-even
                    // rounding makes 38.
                    percent = (int)Math.Round((value - minimum) / (maximum - minimum) * 100);
                }

                // Clamping after rounding pins values outside the range to 0% or 100%.
                percent = Math.Min(100, Math.Max(percent, 0));
                return string.Format(culture, "{0}%", percent);
            }
            catch
            {
                return "0%";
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
