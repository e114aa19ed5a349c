/*
 * Computes a display height from the first of two multi-binding values. For a TextPreviewItem, the
 * vertical shadow offset (taken twice) and the outline thickness are scaled into display units and
 * subtracted from DisplayHeight. A ClipArtPreviewItem's DisplayHeight is returned unchanged. Any
 * other input ends in null.
 */
using CalmeVan.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using CalmeVan.Helper;

namespace CalmeVan.Converters
{
    public class FrameHeightConverter
        : IMultiValueConverter
    {
#region Implement IMultiValueConverter
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (values.Count() == 2)
                {
                    TextPreviewItem textPreviewItem = values[0] as TextPreviewItem;

                    if (textPreviewItem != null)
                    {
                        MainWindow mainWnd = Application.Current.MainWindow as MainWindow;
                        // The ratio scales item-space lengths to display space. For example,
                        // DisplayHeight 200 over Height 100 gives 2, so ShadowY -3 and
                        // OutlineThickness 4 yield 200 - 2*3*2 - 2*4 = 180.
                        double ratio = textPreviewItem.DisplayHeight / textPreviewItem.Height;
                        return textPreviewItem.DisplayHeight
                            - ratio * Math.Abs(textPreviewItem.ShadowY) * 2 - ratio * textPreviewItem.OutlineThickness;
                    }
                    else
                    {
                        ClipArtPreviewItem clipartPreviewItem = values[0] as ClipArtPreviewItem;
                        return clipartPreviewItem.DisplayHeight;
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        // No need to support ConvertBack
        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
#endregion
    }
}
