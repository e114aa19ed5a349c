/*
 * Computes the width of a text edit item from the first of two multi-binding values. For a
 * TextPreviewItem, it uses the same inset width as FrameWidthConverter plus one display unit. A
 * ClipArtPreviewItem's DisplayWidth is returned unchanged, and other input yields null.
 */
using CalmeVan.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using CalmeVan.Helper;

namespace CalmeVan.Converters
{
    public class TextEditItemWidthConverter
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
                        // For example, a ratio of 1 with DisplayWidth 120, ShadowX -5 and
                        // OutlineThickness 2 gives 120 - 10 - 2 + 1 = 109.
                        double ratio = textPreviewItem.DisplayWidth / textPreviewItem.Width;
                        return textPreviewItem.DisplayWidth - ratio * Math.Abs(textPreviewItem.ShadowX) * 2
                            - ratio * textPreviewItem.OutlineThickness + 1; //1 is hInterval between text and rect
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
