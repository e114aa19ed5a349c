using Ellemex.Duplicate.Helper;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Gives a summary block's size in bytes as its text, as the blocks' Initialize does
    /// (BytesConvertHelper.ByteToString, e.g. 7768 gives "7.59 KB"). One-way only.
    /// </summary>
    public class FileSizeTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return BytesConvertHelper.ByteToString(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
