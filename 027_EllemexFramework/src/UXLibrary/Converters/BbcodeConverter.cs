/*
 * Turns a bbcode string into a wrapping TextBlock whose inlines come from BbcodeParser.Parse, for
 * one-way bindings. A parse failure is logged and gives an empty TextBlock instead of an
 * exception.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ellemex.Framework.UXLibrary.Helper.Bbcode;
using Ellemex.Framework.Toolkit;

namespace Ellemex.Framework.UXLibrary.Converters
{
    public class BbcodeConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String bbcode = value as String;
            // Any value that is not a string, including null, gives null rather than a TextBlock.
            if (bbcode == null)
            {
                return null;
            }

            var textBlock = new TextBlock()
                {
                    TextWrapping = TextWrapping.Wrap
                };

            // parse and convert to inline
            try
            {
                textBlock.Inlines.AddRange(BbcodeParser.Parse(bbcode));
            }
            catch (BbcodeException e)
            {
                Logger.Error("Cannot parse bbcode string", e);
                // The TextBlock is still returned after a parse error, left with no inlines.
                textBlock.Inlines.Clear();
            }

            return textBlock;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so only one-way bindings can use this converter.
            throw new NotImplementedException();
        }

        #endregion
    }
}
