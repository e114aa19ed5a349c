/*
 * Computes a ring's stroke thickness from its smaller side and an optional preferred thickness by
 * calling ProgressRingMetrics.ResolveStrokeThickness. The arc geometry converter makes the same
 * call, so given the same inputs both produce the same thickness.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CommonUI.Converters
{
    /// <summary>
    /// 圆环进度条线宽转换器
    /// </summary>
    public sealed class ProgressRingStrokeThicknessConverter : IMultiValueConverter
    {
        /// <summary>
        /// 转换
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An unreadable or missing size returns 0 before the helper is called.
            if (values == null || values.Length < 1 || !TryReadDouble(values[0], out var smallSize))
            {
                return 0d;
            }

            var preferred = 0d;
            if (values.Length > 1)
            {
                // An unreadable preferred value leaves preferred at 0.
                TryReadDouble(values[1], out preferred);
            }

            return ProgressRingMetrics.ResolveStrokeThickness(smallSize, preferred);
        }

        /// <summary>
        /// 转换回
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 尝试读取浮点数值
        /// </summary>
        private static bool TryReadDouble(object raw, out double value)
        {
            // Unlike the arc converter's reader, this one does not parse strings, so a string size
            // yields a thickness of 0.
            switch (raw)
            {
                case double number:
                    value = number;
                    return true;
                case float number:
                    value = number;
                    return true;
                case int number:
                    value = number;
                    return true;
                default:
                    value = 0d;
                    return false;
            }
        }
    }
}
