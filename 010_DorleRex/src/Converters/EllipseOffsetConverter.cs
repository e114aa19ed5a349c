/*
 * Computes margins, sizes and line end points that place ellipses and lines over a scaled canvas.
 * Each multi-value converter unboxes its inputs as doubles by position and multiplies offsets and
 * radii by a scale factor. When a cast or parse fails it returns DependencyProperty.UnsetValue, so
 * the binding falls back instead of receiving null. Three of them read an extra factor from the
 * ConverterParameter, parsed with the invariant culture. NegativeValueConverter negates values in
 * both directions.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DorleRex.Converters
{
    /// <summary>
    /// Coordinate in WPF is totally different from Win32. 
    /// So the ellipse's center should be located at the 
    /// specified offset position. The offset is a point 
    /// between outer controls in the range from 0 to 1.0.
    /// 
    /// The following converters are dealing with the coordinates
    /// for ellipse and lines.
    /// </summary>
    public class EllipseParamValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                var radiusX = (double)values[0];
                var scaleWidth = (double)values[1];
                var imgWidth = (double)values[2];

                // Twice the scaled radius plus the image width: radius 50, scale 0.5 and width 100
                // give 150.
                var diameter = 2.0 * radiusX * scaleWidth + imgWidth;
                return diameter;
            }
            catch { }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class EllipseOffsetConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                var scaleWidth = (double)values[0];
                var offsetX = (double)values[1];
                var inkCanvasActualWidth = (double)values[2];
                var strokeThickness = (double)values[3];

                // Scaled offset minus the scaled canvas width and half the stroke: 0.5 * 400 - 0.5
                // * 100 - 4 / 2 = 148.
                var xMargin = scaleWidth * offsetX - scaleWidth * inkCanvasActualWidth - strokeThickness / 2.0;
                return xMargin;
            }
            catch { }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class EllipseCenterOffsetConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                var scaleParam = (double)values[0];
                var offset = (double)values[1];
                var inkCanvasParam = (double)values[2];

                // Subtracting half of inkCanvasParam puts the element's midpoint on the scaled
                // offset: 0.5 * 400 - 20 / 2 = 190.
                var margin = scaleParam * offset - inkCanvasParam / 2.0;
                return margin;
            }
            catch { }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class EllipseFourCenterOffsetConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                var scaleParam = (double)values[0];
                var offset = (double)values[1];
                var inkCanvasParam = (double)values[2];
                var radius = (double)values[3];
                // A null parameter throws in ToString and a non-numeric one throws in Parse, and
                // both end in UnsetValue. The invariant culture makes "0.5" parse the same under
                // any UI culture.
                var addtional = (double)double.Parse(param.ToString(), System.Globalization.CultureInfo.InvariantCulture);

                // Adds the parameter times the scaled radius to the centre margin: parameter -1,
                // radius 50, scale 0.5, offset 400 and size 20 give 200 - 10 - 25 = 165.
                var margin = scaleParam * offset - inkCanvasParam / 2.0 + addtional * radius * scaleParam;
                return margin;
            }
            catch { }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class EllipseLineStartPointXConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                var scaleWidth = (double)values[0];
                var offsetX = (double)values[1];
                var radiusX = (double)values[2];

                // The start point is one scaled radius left of the scaled centre, and the end
                // converter puts it one radius right: scale 0.5, offset 400 and radius 50 give 175
                // here and 225 there.
                var marginLeft = scaleWidth * offsetX - radiusX * scaleWidth;
                return marginLeft;
            }
            catch { }

            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class EllipseLinePointYConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                var scaleHeight = (double)values[0];
                var offsetY = (double)values[1];

                // Only the centre is scaled, with no radius term, so a line's start and end share
                // this Y.
                var marginTop = offsetY * scaleHeight;
                return marginTop;
            }
            catch { }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class EllipseLineEndPointXConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                var scaleWidth = (double)values[0];
                var offsetX = (double)values[1];
                var radiusX = (double)values[2];

                var promoteX = scaleWidth * offsetX + radiusX * scaleWidth;
                return promoteX;
            }
            catch { }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class LineLinePointConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                var scaleWidth = (double)values[0];
                var offsetX = (double)values[1];
                var radiusParam = (double)double.Parse(param.ToString(), System.Globalization.CultureInfo.InvariantCulture);

                // Uses the same formula as the end-point converter, but the radius comes from the
                // parameter instead of a binding.
                var promoteX = scaleWidth * offsetX + radiusParam * scaleWidth;
                return promoteX;
            }
            catch { }

            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class LineYPointConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                var scaleHeight = (double)values[0];
                var offsetY = (double)values[1];
                var imgHeight = (double)values[2];
                var radiusParam = (double)double.Parse(param.ToString(), System.Globalization.CultureInfo.InvariantCulture);

                // The parameter is multiplied by both scaleHeight and the image height, so it acts
                // as a fraction of the image: 0.5 * 300 + 0.1 * 0.5 * 200 = 160.
                var promoteY = scaleHeight * offsetY + radiusParam * scaleHeight * imgHeight;
                return promoteY;
            }
            catch { }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class NegativeValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unset values pass through in both directions; any other value must be a boxed
            // double, since there is no try.
            if (value == DependencyProperty.UnsetValue)
            {
                return value;
            }

            var width = (double)value;
            // Negation is its own inverse, so ConvertBack repeats it and a two-way binding
            // round-trips 12 to -12 and back.
            return -1.0 * width;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return value;
            }

            var width = (double)value;
            return -1.0 * width;
        }
    }
}
