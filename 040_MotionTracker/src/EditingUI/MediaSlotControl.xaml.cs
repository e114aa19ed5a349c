using SelleVan.Common;
using SelleVan.Editing;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Win32;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Editing;


namespace MotionTracker.EditingUI
{
    #region HexValueDisplayConverter
    /// <summary>
    /// Convert hexvalue display, because we need alpha when we save to xml , but UI does not support alpha
    /// </summary>
    public class HexValueDisplayConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Convert model hexvalue to UI 6 bit hexvalue.
        /// e.g If model value is "#ff3DF516" -> "#3DF516"
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unset binding source shows as empty.
            if (value == null || value == DependencyProperty.UnsetValue) return null;
            string rgbValue = ((string)value);
            // A 9-character value is taken as "#AARRGGBB"; the alpha pair is dropped, so
            // "#FF3DF516" shows as "#3DF516". Any other length is shown unchanged.
            if (rgbValue.Length == 9)
            {
                return "#" + rgbValue.Substring(3);
            }
            return rgbValue;
        }
        /// <summary>
        /// Validate to make sure we are working on valid hexvalue
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // DoNothing leaves the source value untouched, so bad input never overwrites the
            // stored colour.
            if ((value == null) || (value == DependencyProperty.UnsetValue))
                return System.Windows.Data.Binding.DoNothing;

            string hexValue = value.ToString().Trim();
            // The leading "#" is optional on entry.
            if (hexValue.StartsWith("#"))
                hexValue = hexValue.Substring(1);

            // Only 6 digits (RRGGBB) or 8 digits (AARRGGBB) are accepted.
            if (hexValue.Length != 6 && hexValue.Length != 8)
                return System.Windows.Data.Binding.DoNothing;
            else
            {
                foreach (char c in hexValue)
                {
                    // Each character must be a hex digit in either case; the first one that fails
                    // rejects the whole entry.
                    if (!((('0' <= c) && (c <= '9')) || (('A' <= c) && (c <= 'F')) || (('a' <= c) && (c <= 'f'))))
                        return System.Windows.Data.Binding.DoNothing;
                }
            }
            // Entries always come back with "#" and in upper case, so "3df516" becomes "#3DF516";
            // a 6-digit entry is stored without alpha.
            return "#" + hexValue.ToUpper();
        }
        #endregion
    }

    #endregion
}
