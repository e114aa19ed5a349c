/*
 * Converts timeline and preview quantities into WPF layout values such as margins, sizes, offsets
 * and font settings. Most multi-value converters unbox their inputs as doubles by position and map
 * an item from source-image pixels to preview pixels by multiplying by preview size over image
 * size. When a cast fails, each converter returns its own fallback: null, a zero Thickness,
 * Point(0,0) or DependencyProperty.UnsetValue. The two single-value converters at the end turn
 * System.Drawing.FontStyle flags into a WPF FontStyle and FontWeight. None of the converter
 * classes holds any state, and PreviewSizeConst only supplies shared sizes.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DorleRex.Converters
{
    /// <summary>
    /// The fields are public static but neither const nor readonly, so any code can reassign them
    /// at run time, and every later reader sees the new value.
    /// </summary>
    public static class PreviewSizeConst
    {
        #region Const Member
        /// <summary>
        /// Preview extend width is two times of preview corner width.
        /// </summary>
        public static double PreviewExWidth = 32.0;

        /// <summary>
        /// Preview extend height is two times of preview corner height.
        /// According to the preview size of example graph.
        /// </summary>
        public static double PreviewExHeight = 145.0;

        /// <summary>
        /// Default preview aspect ratio is 16 : 9.
        /// </summary>
        public static double PreviewRatio = 16.0 / 9.0;

        /// <summary>
        /// Default preview aspect ratio is 4 : 3.
        /// </summary>
        public static double DefaultRatio = 4.0 / 3.0;

        public static double RulerScale = 6;

        /// <summary>
        /// means the ruler height
        /// </summary>
        public static double RulerHeight = 16.0;
        #endregion
    }
    public class SliderBarMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Each input is unboxed, so it must be a boxed double; an int, null or
                // DependencyProperty.UnsetValue throws here, and the catch returns a zero
                // Thickness.
                double timeframe = (double)values[0];
                double preview = (double)values[1];
                double timepanel = (double)values[2];

                // Maps the timeframe's share of the preview length onto the panel width: 300 /
                // 1200 * 800 gives a left margin of 200. A zero preview gives 0, because double
                // division would yield infinity or NaN rather than throw.
                var left = preview == 0 ? 0 : timeframe / preview * timepanel;
                // Only the horizontal sides are set, and the right margin is a fixed 6.5 whatever
                // the inputs.
                Thickness thickness = new Thickness(left, 0, 6.5, 0);
                return thickness;
            }
            catch { }
            return new Thickness(0, 0, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class ItemMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            // At least nine values are required. These checks sit outside the try, and any unset
            // input returns a zero Thickness before a cast runs.
            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue ||
                values[2] == DependencyProperty.UnsetValue ||
                values[3] == DependencyProperty.UnsetValue ||
                values[4] == DependencyProperty.UnsetValue ||
                values[5] == DependencyProperty.UnsetValue ||
                values[6] == DependencyProperty.UnsetValue ||
                values[7] == DependencyProperty.UnsetValue ||
                values[8] == DependencyProperty.UnsetValue)
            {
                return new Thickness(0, 0, 0, 0);
            }

            try
            {
                //values of Image
                var  preImgWidth = (double)values[0];
                var preImgHeight = (double)values[1];
                //values of canvas 
                var previewWidth = (double)values[2];
                var previewHeight = (double)values[3];

                //values of element
                var previewItemX = (double)values[4];
                var previewItemY = (double)values[5];
                // Width and height are unboxed as long, not double, so these two bindings must
                // supply boxed long values or the catch ends in null.
                var previewItemWidth = (long)values[6];
                var previewItemHeight = (long)values[7];
                var itemParent = (double)values[8];

                // These are the per-axis preview-to-image ratios. A zero image size gives infinity
                // or NaN instead of an exception, so the catch does not see it.
                var scaleWidth = previewWidth / preImgWidth;
                var scaleHeight = previewHeight/preImgHeight;

                previewItemX = scaleWidth * (previewItemX + previewItemWidth);
                previewItemY = scaleHeight * (previewItemY + previewItemHeight);

                // Shifts the scaled far corner by half the preview size. Example: image 1920 by
                // 1080, preview 960 by 540, item at 100,50 sized 200 by 100 gives 0.5 * 300 + 480
                // = 630 and 0.5 * 150 + 270 = 345.
                previewItemX = previewItemX + 0.5 * previewWidth;
                previewItemY = previewItemY + 0.5 * previewHeight;

                Thickness thickness = new Thickness(previewItemX, previewItemY, 0, 0);

                return thickness;
            }
            catch { }
            return null;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class PreviewItemWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue ||
                values[2] == DependencyProperty.UnsetValue)
            {
                return 0.0;
            }
            try
            {
                var preImgWidth = (double)values[0];
                var itemWidth = (double)values[1];
                var previewWidth = (double)values[2];
                // Rescales from image pixels to preview pixels: a 480-wide item on a 1920-wide
                // image shown 960 wide becomes 480 * 960 / 1920 = 240.
                Double itemPixelWidth = itemWidth * previewWidth / preImgWidth;
                return itemPixelWidth;
            }
            catch { }
            return null;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class PreviewItemHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue ||
                values[2] == DependencyProperty.UnsetValue)
            {
                return 0.0;
            }
            try
            {
                var preImgHeight = (double)values[0];
                var itemHeight = (double)values[1];
                var previewHeight = (double)values[2];
                // Uses the same mapping as the width converter, on the vertical axis; an unset
                // input has already returned 0.0.
                Double itemPixelHeight = itemHeight * previewHeight / preImgHeight;
                return itemPixelHeight;
            }
            catch { }
            return null;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class PreviewCornerHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                // There is no unset check, so an unset input fails this unboxing and the catch
                // returns null.
                var preImgHeight = (double)values[0];
                var previewHeight = (double)values[1];
                var previewHeightWhole = (double)values[2];
                var thisPreviewHeight = previewHeightWhole * previewHeight / preImgHeight;
                // Takes a third of the scaled height with a floor of 12: 90 * 540 / 1080 = 45
                // gives 15, while a whole height of 27 would give 4.5 and be raised to 12.
                var convertHeight = Math.Max(12.0, thisPreviewHeight / 3.0);
                return convertHeight;
            }
            catch { }
            return null;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class TextEditItemHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue ||
                values[2] == DependencyProperty.UnsetValue)
            {
                return 0.0;
            }

            try
            {
                var imgHeight = (double)values[0];
                var editItemHeight = (double)values[1];
                var previewCroppingHeight = (double)values[2];

                // A zero or negative cropping height is replaced by 10 before scaling, so 108 * 10
                // / 1080 gives 1.
                if (previewCroppingHeight <= 0)
                {
                    previewCroppingHeight = 10;
                }

                // Example: an edit item 108 high on a 1080-high image with cropping height 540
                // gives 108 * 540 / 1080 = 54.
                var singleLabelHeight = editItemHeight * previewCroppingHeight / imgHeight;
                return singleLabelHeight;
            }
            catch { }
            return null;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class TextEditItemWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue ||
                values[2] == DependencyProperty.UnsetValue)
            {
                return 0.0;
            }

            try
            {
                var imgWidth = (double)values[0];
                var editItemWidth = (double)values[1];
                var previewCroppingWidth = (double)values[2];

                // Applies the same fallback of 10 as the height converter.
                if (previewCroppingWidth <= 0)
                {
                    previewCroppingWidth = 10;
                }

                var singleLabelWidth = editItemWidth * previewCroppingWidth / imgWidth;
                // Unlike the height converter, the width gets one extra unit: 192 * 960 / 1920 =
                // 96 becomes 97.
                singleLabelWidth = singleLabelWidth + 1;
                return singleLabelWidth;

            }
            catch { }
            return null;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class CenterPointMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                //values of canvas 
                var scaleWidth = (double)values[0];
                var scaleHeight = (double)values[1];
                //values of element
                var originX = (double)values[2];
                var originY = (double)values[3];

                // Multiplies the element origin by the canvas scale: scales 0.5, 0.5 with origin
                // 400,200 give a Thickness of 200,100,0,0.
                var marginX = scaleWidth * originX;
                var marginY = scaleHeight * originY;
                Thickness thickness = new Thickness(marginX, marginY, 0, 0);

                return thickness;
            }
            catch { }
            return null;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class ItemPreviewSizeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                //values of canvas 
                var scaleWidth = (double)values[0];
                var scaleHeight = (double)values[1];

                // Returns the product of both scales; for example 0.5 and 0.75 give 0.375.
                return scaleWidth * scaleHeight;
            }
            catch { }
            return null;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class RoundScaleValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                var value = (double)values[0];
                var scaleRatio = (double)values[1];

                return value * scaleRatio;
            }
            catch { }
            // Returning DependencyProperty.UnsetValue makes the binding use its FallbackValue or
            // the property default instead of receiving null.
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    //the new Converter derives from IMultiValueConverter, it can be used for converting multiple values to a value

    public class CenterPointConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                //values of element
                var offsetX = (double)values[0];
                var offsetY = (double)values[1];

                return new Point(offsetX, offsetY);
            }
            catch { }
            // A failed unboxing gives the origin point instead of null.
            return new Point(0, 0);
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class InnerCanvasOffsetConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                //values of element
                var imgWidth = (double)values[0];
                var scaleWidth = (double)values[1];
                // This is half the width left over when the image is scaled: width 800 at scale
                // 0.75 gives 800 * 0.25 / 2 = 100, which centres the 600-wide result. A scale
                // above 1 gives a negative offset.
                return imgWidth * (1 - scaleWidth) / 2;
            }
            catch { }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class ResolutionToThicknessConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            Thickness thickness;
            thickness = new Thickness();
            // There is no try here, so a missing or non-double input throws out of Convert instead
            // of producing a fallback.
            double singleWidth = (double)values[0];
            double singleHeight = (double)values[1];
            // Each side gets a tenth of the matching dimension: 400 by 300 gives 40 left and
            // right, and 30 top and bottom.
            thickness.Left = thickness.Right = singleWidth * 0.1;
            thickness.Top = thickness.Bottom = singleHeight * 0.1;

            return thickness;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("ResolutionToThicknessConverter does not support convert back.");
        }
    }

    [ValueConversion(typeof(System.Drawing.FontStyle), typeof(System.Windows.FontStyle))]
    public class FontStyleDrawingToWindowConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the Italic bit is tested, so Bold | Italic still gives Italic, and Bold alone
            // gives a default-constructed FontStyle. A null or non-FontStyle value throws, since
            // there is no try.
            if (((System.Drawing.FontStyle)value & System.Drawing.FontStyle.Italic) != 0)
                return new System.Windows.FontStyleConverter().ConvertFromString("Italic");
            else 
                return new System.Windows.FontStyle();
        }
 
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException("FontStyleDrawingToWindowConverter doesn't support convertback.");
        }
    }  

    [ValueConversion(typeof(System.Drawing.FontStyle), typeof(System.Windows.FontWeight))]
    public class FontStyleToFontWeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Mirrors the italic converter for the Bold bit, giving a parsed Bold weight or a
            // default-constructed FontWeight.
            if (((System.Drawing.FontStyle)value & System.Drawing.FontStyle.Bold)!= 0)
                return new System.Windows.FontWeightConverter().ConvertFromString("Bold");
            else
                return new System.Windows.FontWeight();
        }
 
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException("FontStyleToFontWeightConverter doesn't support convertback.");
        }
    }  
}
