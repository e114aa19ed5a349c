/*
 * Turns a file path into a short display name. Empty input gives an empty string, and three
 * localized placeholder texts pass through unchanged. An existing file shows its name, without the
 * extension if the main window lists it in DefaultLUTFiles. Anything else becomes empty. Parse
 * offers the same conversion to code outside bindings.
 */
using CalmeVan.Resources;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;

namespace CalmeVan.Converters
{
    public class PathToDisplayNameConverter
        : IValueConverter
    {
        public static string Parse(string value)
        {
            return (string)(new PathToDisplayNameConverter()).Convert(value, typeof(string), null, CultureInfo.CurrentCulture);
        }

#region Implement IValueConvert

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string path = value as string;
            // The assert only reports non-string values to the trace. Execution continues, and
            // such values become null and return an empty string below.
            Trace.Assert(null != path, "Invalid state.");

            if (string.IsNullOrEmpty(path))
                return string.Empty;
            else if (path == string.Format(Strings.IDS_OPEN_LUT_FILE, "LUT") || path == Strings.IDS_NONE
                || path == string.Format(Strings.IDS_SELECT_LUT, "LUT"))
                return path;

            if (File.Exists(path))
            {
                var mainWnd = Application.Current.MainWindow as MainWindow;
                if (mainWnd.DefaultLUTFiles.Contains(path))
                {
                    return Path.GetFileNameWithoutExtension(path);
                }

                return Path.GetFileName(path);
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        { throw new System.NotImplementedException(); }

#endregion
    }
}
