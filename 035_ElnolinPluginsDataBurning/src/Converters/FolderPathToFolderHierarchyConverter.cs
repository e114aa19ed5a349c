/*
 * Maps a folder path to display text for a WPF binding, showing the localized top-level label when
 * the path is empty; it converts one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Elnolin.Plugins.DataBurning.Resources;

namespace Elnolin.Plugins.DataBurning.Converters
{
    public class FolderPathToFolderHierarchyConverter : IValueConverter
    {
        /// <exclude/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a string becomes null here, so it also gets the top-level label.
            string path = value as string;
            if (string.IsNullOrEmpty(path))
            {
                return Strings.IDS_DATABURNINGPLUGIN_TOP_LEVEL;
            }
            return path;
        }

        /// <exclude/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
