/*
 * Builds the geometry for a ring progress indicator from minimum, maximum, value, actual width and
 * height, and an optional preferred stroke thickness. It draws an open clockwise arc that starts
 * at the top of the circle and sweeps through the value's share of the range. Stroke thickness and
 * radius come from ProgressRingMetrics. Invalid input, an empty control or zero progress gives
 * Geometry.Empty, and full progress gives a whole ellipse.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace CommonUI.Converters
{
    /// <summary>
    /// 圆环进度弧线转换器
    /// </summary>
    public sealed class ProgressRingArcGeometryConverter : IMultiValueConverter
    {
        /// <summary>
        /// 转换
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 5)
            {
                return Geometry.Empty;
            }

            // TryReadDouble accepts only double, float, int or an invariant-culture numeric
            // string, so any other input, null included, gives an empty geometry.
            if (!TryReadDouble(values[0], out var minimum) ||
                !TryReadDouble(values[1], out var maximum) ||
                !TryReadDouble(values[2], out var value) ||
                !TryReadDouble(values[3], out var actualWidth) ||
                !TryReadDouble(values[4], out var actualHeight))
            {
                return Geometry.Empty;
            }

            var preferredThickness = 0d;
            if (values.Length > 5)
            {
                // An unreadable sixth value leaves preferredThickness at 0, because TryReadDouble
                // zeroes its out value on failure.
                TryReadDouble(values[5], out preferredThickness);
            }

            // The circle is sized to the smaller side so it fits inside the control.
            var smallSize = Math.Min(actualWidth, actualHeight);
            if (smallSize <= 0)
            {
                return Geometry.Empty;
            }

            var ratio = CalculateRatio(minimum, maximum, value);
            // Zero progress draws nothing rather than a degenerate arc.
            if (ratio <= 0)
            {
                return Geometry.Empty;
            }

            var center = new Point(actualWidth / 2d, actualHeight / 2d);
            var actualThickness = ProgressRingMetrics.ResolveStrokeThickness(smallSize, preferredThickness);
            var radius = ProgressRingMetrics.ResolveRadius(smallSize, actualThickness);
            if (radius <= 0)
            {
                return Geometry.Empty;
            }

            // An arc whose end point equals its start point renders nothing in WPF, so
            // near-complete progress switches to a full ellipse.
            if (ratio >= 0.999999)
            {
                return new EllipseGeometry(center, radius, radius);
            }

            // An angle of -90 degrees is the top of the circle because screen Y grows downward;
            // e.g. ratio 0.25 ends at 0 degrees, the rightmost point.
            const double startAngle = -90d;
            var endAngle = startAngle + 360d * ratio;
            var startPoint = ToPoint(center, radius, startAngle);
            var endPoint = ToPoint(center, radius, endAngle);

            var figure = new PathFigure
            {
                StartPoint = startPoint,
                IsClosed = false,
                IsFilled = false
            };
            // Two points on a circle bound both a short and a long arc, so IsLargeArc must be set
            // past half a turn; ratio 0.75 sweeps 270 degrees and needs the large one.
            figure.Segments.Add(new ArcSegment
            {
                Point = endPoint,
                Size = new Size(radius, radius),
                RotationAngle = 0,
                IsLargeArc = ratio > 0.5,
                SweepDirection = SweepDirection.Clockwise
            });

            return new PathGeometry
            {
                Figures = { figure }
            };
        }

        /// <summary>
        /// 转换回
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 计算比例
        /// </summary>
        private static double CalculateRatio(double minimum, double maximum, double value)
        {
            // An empty range counts as complete, matching the text converters.
            if (Math.Abs(maximum - minimum) < double.Epsilon)
            {
                return 1d;
            }

            var ratio = (value - minimum) / (maximum - minimum);
            return Math.Max(0d, Math.Min(1d, ratio));
        }

        /// <summary>
        /// 转换为点
        /// </summary>
        private static Point ToPoint(Point center, double radius, double degrees)
        {
            // This is polar to Cartesian conversion; with Y pointing down, increasing angles move
            // clockwise on screen.
            var radians = Math.PI * degrees / 180d;
            var x = center.X + radius * Math.Cos(radians);
            var y = center.Y + radius * Math.Sin(radians);
            return new Point(x, y);
        }

        /// <summary>
        /// 尝试读取浮点数值
        /// </summary>
        private static bool TryReadDouble(object raw, out double value)
        {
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
                // Strings are parsed with NumberStyles.Any under invariant culture, ignoring the
                // binding's culture; long or decimal inputs fall through to the default case and
                // fail.
                case string text when double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out var parsed):
                    value = parsed;
                    return true;
                default:
                    value = 0d;
                    return false;
            }
        }
    }
}
