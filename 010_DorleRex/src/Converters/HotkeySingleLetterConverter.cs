/*
 * Formats a ScreenRecorderHotKey as readable text for menus and preferences, and parses such text
 * back into a new ScreenRecorderHotKey. Both directions rely on the same "Ctrl + " and "Alt + "
 * prefixes in the same order.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DorleRex.Dialog;

namespace DorleRex.Converters
{
    /**
     * @class HotkeySingleLetterConvert
     * @brief Converter for hotkey description in menu and preference page
     */
    public class HotKeySingleLetterConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string hotkeyDisplay = "";
                if (value is ScreenRecorderHotKey)
                {
                    ScreenRecorderHotKey hotkeys = value as ScreenRecorderHotKey;
                    if (hotkeys.IsControl)
                    {
                        hotkeyDisplay += "Ctrl + ";
                    }

                    if (hotkeys.IsAlt)
                    {
                        hotkeyDisplay += "Alt + ";
                    }

                    // Modifiers come first in a fixed order, so Control, Alt and a key that prints
                    // as F9 give "Ctrl + Alt + F9".
                    hotkeyDisplay += hotkeys.HotKeys.CurrentItem.ToString();

                    return hotkeyDisplay;
                }
                else if (value is string)
                { 
                    // A string input gives an empty string, the same as any other value that is
                    // not a hotkey.
                    return hotkeyDisplay;
                }
                else
                {
                    return string.Empty;
                }

            }
            catch (Exception ex)
            {
                // Errors are passed to MHStackTrace, and the binding receives an empty string.
                MHStackTrace.Instance.Trace(ex);
                return string.Empty;
            }
           
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var hotkeyInfo = value.ToString();
            var hotkeyValue = "";

            var control = "Ctrl + ";
            var alt = "Alt + ";

            // Contains only checks that the prefix is present, while Substring drops the leading
            // characters, so the prefix must start the text. For example, "Ctrl + Alt + F9"
            // becomes "CONTROL+ALT+F9".
            if (hotkeyInfo.Contains(control))
            {
                hotkeyInfo = hotkeyInfo.Substring(control.Length);
                hotkeyValue += "CONTROL+";
            }

            if (hotkeyInfo.Contains(alt))
            {
                hotkeyInfo = hotkeyInfo.Substring(alt.Length);
                hotkeyValue += "ALT+";
            }

            hotkeyValue += hotkeyInfo;

            return new ScreenRecorderHotKey(hotkeyValue);
        }
    }
}
