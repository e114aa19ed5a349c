/*
 * Computes a left offset from the first of three multi-binding values; only the first one is read.
 * For a TextPreviewItem, it adds the horizontal shadow offset plus half the outline thickness to
 * LeftImageOffset, after scaling both by DisplayWidth / Width. A ClipArtPreviewItem gives its
 * LeftImageOffset unchanged, and other input yields null.
 */
using CalmeVan.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using CalmeVan.Helper;

namespace CalmeVan.Converters
{
    public class FrameLeftConverter
        : IMultiValueConverter
    {
#region Implement IMultiValueConverter
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (values.Count() == 3)
                {
                    TextPreviewItem textPreviewItem = values[0] as TextPreviewItem;

                    if (textPreviewItem != null)
                    {
                        MainWindow mainWnd = Application.Current.MainWindow as MainWindow;
                        // For example, DisplayWidth 300 and Width 150 give a ratio of 2. With
                        // LeftImageOffset 10, ShadowX -4 and OutlineThickness 3, the result is 10
                        // + 8 + 3 = 21.
                        double ratio = textPreviewItem.DisplayWidth / textPreviewItem.Width;
                        return textPreviewItem.LeftImageOffset
                            + ratio * Math.Abs(textPreviewItem.ShadowX) + ratio * textPreviewItem.OutlineThickness / 2.0;
                    }
                    else
                    {
                        ClipArtPreviewItem clipartPreviewItem = values[0] as ClipArtPreviewItem;
                        return clipartPreviewItem.LeftImageOffset;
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
