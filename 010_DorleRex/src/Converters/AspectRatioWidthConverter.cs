/*
 * Computes the preview canvas width that fits the panel at a given width-to-height ratio, the
 * counterpart of AspectRatioHeightConverter. It uses the same three inputs and the same 40 and 70
 * reductions, so both converters size against one area.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

/// <summary>
/// 根据屏幕尺寸改变视频预览画布的宽度,这个类须和AspectRatioHeightConverter在使用上互补
/// 因为均属于是限定画布在指定的长宽比范围内，扩展的空间只适用于长宽，不会对动态bar占用的大小尺寸进行影响
/// </summary>
namespace DorleRex.Converters
{
    public class AspectRatioWidthConverter : IMultiValueConverter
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
                double actualWidth = (PanelWidth / PanelHeight) > MeasureScale ? (PanelHeight * MeasureScale) : PanelWidth;
                if (actualWidth < 0)
                    actualWidth = 0;
                return actualWidth;
            }
            catch
            {
            }
            // Missing values or a value that is not a boxed double end here with 0.
            return 0d;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, CultureInfo culture)
        {
            return null;
        }
    }
}
