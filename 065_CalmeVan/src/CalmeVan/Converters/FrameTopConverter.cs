/*
 * Computes a top offset from the first of three multi-binding values; only the first one is read.
 * For a TextPreviewItem, it adds the vertical shadow offset plus half the outline thickness to
 * TopImageOffset, after scaling both by DisplayHeight / Height. A ClipArtPreviewItem gives its
 * TopImageOffset unchanged, and other input yields null.
 */
using CalmeVan.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using CalmeVan.Helper;

namespace CalmeVan.Converters
{
    public class FrameTopConverter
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
                        // For example, DisplayHeight 100 and Height 200 give a ratio of 0.5. With
                        // TopImageOffset 6, ShadowY 4 and OutlineThickness 2, the result is 6 + 2
                        // + 0.5 = 8.5.
                        double ratio = textPreviewItem.DisplayHeight / textPreviewItem.Height;
                        return textPreviewItem.TopImageOffset
                            + ratio * Math.Abs(textPreviewItem.ShadowY) + ratio * textPreviewItem.OutlineThickness / 2.0;
                    }
                    else
                    {
                        ClipArtPreviewItem clipartPreviewItem = values[0] as ClipArtPreviewItem;
                        return clipartPreviewItem.TopImageOffset;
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
