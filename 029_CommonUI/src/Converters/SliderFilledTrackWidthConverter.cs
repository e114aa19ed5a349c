/*
 * Computes the width of the filled part of a slider track from value, minimum, maximum and track
 * width, in that order. A grip half-width is subtracted from the track before scaling; it comes
 * from the converter parameter and defaults to 10. Unreadable input, an empty range or a
 * non-positive track gives 0, and partial fills are rounded up to whole units.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CommonUI.Converters
{
    /// <summary>
    /// 滑块填充轨道宽度转换器
    /// </summary>
    public sealed class SliderFilledTrackWidthConverter : IMultiValueConverter
    {
        /// <summary>
        /// 默认滑块半宽
        /// </summary>
        private const double DefaultGripHalfWidth = 10d;

        /// <summary>
        /// 转换
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // 参数校验
            if (values == null || values.Length < 4)
            {
                return 0d;
            }

            // Value comes first here, unlike the progress converters where minimum leads, so
            // bindings must follow this order.
            if (!TryToDouble(values[0], out var value) ||
                !TryToDouble(values[1], out var minimum) ||
                !TryToDouble(values[2], out var maximum) ||
                !TryToDouble(values[3], out var trackWidth))
            {
                return 0d;
            }

            var gripHalfWidth = ResolveGripHalfWidth(parameter);
            var delta = maximum - minimum;
            // A reversed or empty range gives no fill rather than a division by zero or by a
            // negative delta.
            if (delta <= 0 || trackWidth <= 0)
            {
                return 0d;
            }

            var ratio = (value - minimum) / delta;
            ratio = Math.Max(0d, Math.Min(1d, ratio));
            if (ratio <= 0)
            {
                return 0d;
            }

            // E.g. track 200 with half-width 10 leaves 190; ratio 0.5 gives 95, and ratio 0.333
            // gives 63.27, rounded up to 64.
            var usableTrackWidth = Math.Max(0d, trackWidth - gripHalfWidth);
            if (ratio >= 1d)
            {
                // A full slider returns the usable width as is, so rounding up cannot push it past
                // that width.
                return usableTrackWidth;
            }

            var fillWidth = ratio * usableTrackWidth;
            // Rounding up means any nonzero ratio fills at least one unit whenever the usable
            // width is positive.
            return Math.Ceiling(fillWidth);
        }

        /// <summary>
        /// 转换回
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 解析滑块半宽
        /// </summary>
        private static double ResolveGripHalfWidth(object parameter)
        {
            if (parameter == null)
            {
                return DefaultGripHalfWidth;
            }

            // Double and int parameters are returned as given, even when zero or negative; only
            // other types must parse to a positive value.
            if (parameter is double doubleValue)
            {
                return doubleValue;
            }

            if (parameter is int intValue)
            {
                return intValue;
            }

            // A string parameter from XAML, such as "6", reaches this step and is parsed with
            // invariant culture.
            if (TryToDouble(parameter, out var result) && result > 0d)
            {
                return result;
            }

            return DefaultGripHalfWidth;
        }

        /// <summary>
        /// 尝试转换为浮点数
        /// </summary>
        private static bool TryToDouble(object source, out double result)
        {
            try
            {
                if (source == null || source == DependencyProperty.UnsetValue)
                {
                    result = 0d;
                    return false;
                }

                // Invariant culture is used regardless of the binding's culture, so the decimal
                // separator is always '.'.
                result = System.Convert.ToDouble(source, CultureInfo.InvariantCulture);
                return true;
            }
            catch (InvalidCastException)
            {
                result = 0d;
                return false;
            }
            catch (FormatException)
            {
                result = 0d;
                return false;
            }
        }
    }
}
