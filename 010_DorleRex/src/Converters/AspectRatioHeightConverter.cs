/*
 * Computes the video preview canvas height that fits the panel at a given width-to-height ratio,
 * and is meant to be used together with AspectRatioWidthConverter. Values are panel width, panel
 * height and ratio; 40 is taken off the width and 70 off the height before fitting.
 */
using System;
using System.Windows.Data;
using System.Globalization;

/// <summary>
/// 根据屏幕尺寸改变视频预览画布的高度,这个类须和AspectRatioWidthConverter在使用上互补
/// 因为均属于是限定画布在指定的长宽比范围内，扩展的空间只适用于长宽，不会对动态bar占用的大小尺寸进行影响
/// </summary>
namespace DorleRex.Converters
{
    public class AspectRatioHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, CultureInfo culture)
        {
            //如果没有对参数进行类型转换会报System.InvalidCastException
            try
            {
                double PanelWidth = (double)values[0] - 40;
                double PanelHeight = (double)values[1] - 70;
                double MeasureScale = (double)values[2];
                //判断是否满足指定的宽高比
                double actualHeight = (PanelWidth / PanelHeight) < MeasureScale ? PanelWidth / MeasureScale : PanelHeight;
                if (actualHeight < 0)
                    actualHeight = 0;
                return actualHeight;
            }
            catch
            {
            }
            // Fewer than three values, or any value that is not a boxed double, throws inside the
            // try and ends here with 0.
            return 0d;
        }
        public object[] ConvertBack(object value, Type[] typeTarget, object param, CultureInfo culture)
        {
            return null;
        }
    }
}
