/*
 * Computes a display width from the first of two multi-binding values. For a TextPreviewItem, the
 * horizontal shadow offset (taken twice) and the outline thickness are scaled into display units
 * and subtracted from DisplayWidth. A ClipArtPreviewItem's DisplayWidth is returned unchanged. Any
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
    public class FrameWidthConverter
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
                        // For example, a ratio of 1 with DisplayWidth 120, ShadowX 5 and
                        // OutlineThickness 2 gives 120 - 10 - 2 = 108. FrameLeftConverter moves
                        // the left edge by half of that reduction, so the span stays centred.
                        double ratio = textPreviewItem.DisplayWidth / textPreviewItem.Width;
                        return textPreviewItem.DisplayWidth
                            - ratio * Math.Abs(textPreviewItem.ShadowX) * 2 - ratio * textPreviewItem.OutlineThickness;
                    }
                    else
                    {
                        ClipArtPreviewItem clipartPreviewItem = values[0] as ClipArtPreviewItem;
                        return clipartPreviewItem.DisplayWidth;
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
