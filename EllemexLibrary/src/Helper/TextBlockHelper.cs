using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ellemex.Library.Helper
{
    /// <summary>
    /// Text measuring of text blocks.
    /// </summary>
    public static class TextBlockHelper
    {
        /// <summary>
        /// Whether the text does not fit the block as it is laid out: wider than the block on one
        /// line, or, where the text wraps, higher than the block. Null or an empty text gives false.
        /// </summary>
        public static bool CheckTextTrimmed(TextBlock textBlock)
        {
            if (textBlock == null || string.IsNullOrEmpty(textBlock.Text))
            {
                return false;
            }

            var typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
            var formattedText = new FormattedText(textBlock.Text, CultureInfo.CurrentCulture, textBlock.FlowDirection, typeface, textBlock.FontSize, textBlock.Foreground);
            if (textBlock.TextWrapping == TextWrapping.Wrap)
            {
                formattedText.MaxTextWidth = Math.Max(1, textBlock.ActualWidth);
                double height = textBlock.UseLayoutRounding ? Math.Round(formattedText.Height) : formattedText.Height;
                return height - textBlock.ActualHeight > 0.0001;
            }

            double width = textBlock.UseLayoutRounding ? Math.Round(formattedText.Width) : formattedText.Width;
            return width - textBlock.ActualWidth > 0.0001;
        }
    }
}
