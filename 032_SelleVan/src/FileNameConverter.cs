/*
 * One-way WPF binding converter that turns a file path string into its file name; for example,
 * C:\a\b.txt gives b.txt, and a path ending in a separator gives an empty string. UnsetValue maps
 * to null. Null, empty, non-string or invalid input maps to an empty string. ConvertBack always
 * throws.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;

namespace SelleVan
{
    public class FileNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return null;
            }

            try
            {
                string filePath = (string)value;
                if (!string.IsNullOrEmpty(filePath))
                {
                    return Path.GetFileName(filePath);
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("FileNameConverter only supports one way binding");
        }
    }
}
