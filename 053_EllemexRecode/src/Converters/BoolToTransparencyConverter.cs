/*
 * Maps a boolean to an opacity: true gives a fully opaque 1.0 and false gives a half-transparent
 * 0.5. The cast throws if the bound value is null or not a Boolean, and converting back is
 * unsupported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Recode.Converters
{
    class BoolToTransparencyConverter : IValueConverter
    {
        public object Convert(object o,
                              Type type,
                              object parameter,
                              CultureInfo culture)
        {
            return (((Boolean)o) == true) ? 1.0 : 0.5;
        }

        public object ConvertBack(object o,
                                  Type type,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotSupportedException(           );
        }
    }
}
