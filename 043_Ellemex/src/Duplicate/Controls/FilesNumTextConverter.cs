using Ellemex.Duplicate.Resources;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Gives a summary block's file count as its text, as the blocks' Initialize does: the count
    /// and IDS_FILE for exactly 1, IDS_FILES otherwise (0 included). One-way only.
    /// </summary>
    public class FilesNumTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int filesNum = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            return filesNum == 1 ? filesNum + " " + Strings.IDS_FILE : filesNum + " " + Strings.IDS_FILES;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
