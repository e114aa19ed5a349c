/*
 * Turns a BBCode string into a new wrapping TextBlock whose inlines come from BbcodeParser.Parse,
 * for one-way WPF bindings. Input that is not a string yields null, and ConvertBack throws.
 */
using Ellemex.Framework.UXLibrary.Helper.Bbcode;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ellemex.Duplicate.Controls
{
    public class BbcodeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string bbcodeText = value as string;
            if (bbcodeText == null)
            {
                return null;
            }

            TextBlock textBlock = new TextBlock();
            textBlock.TextWrapping = TextWrapping.Wrap;
            try
            {
                textBlock.Inlines.AddRange(BbcodeParser.Parse(bbcodeText));
            }
            catch (BbcodeException)
            {
                // If parsing throws a BbcodeException, an empty TextBlock is returned instead of
                // the exception reaching the binding.
                textBlock.Inlines.Clear();
            }

            return textBlock;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
