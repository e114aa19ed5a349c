/*
 * Converts a nesting level into a left margin so that deeper items are indented further.
 * Converting back is unsupported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ellemex.Recode.Converters
{
    public class LevelToIndentConverter : IValueConverter
    {
        #region Constants

        private const double c_IndentSize = 19.0;

        #endregion

        public object Convert(object o,
                              Type type,
                              object parameter,
                              CultureInfo culture)
        {
            // The level must be a boxed int, or the cast throws. Level 2 gives a left inset of 2 ×
            // 19 = 38, and the other sides stay zero.
            return new Thickness(((int)o) * c_IndentSize, 0.0, 0.0, 0.0);
        }

        public object ConvertBack(object o,
                                  Type type,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
