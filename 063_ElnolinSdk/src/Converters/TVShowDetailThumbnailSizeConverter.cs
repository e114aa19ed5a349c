/*
 * Turns a tile's actual width into the Size of a TV show detail thumbnail area; the value must
 * convert to a double.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Elnolin.Sdk.Converters
{
    public class TVShowDetailThumbnailSizeConverter : IValueConverter
    {
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "offset")]
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            Double actualTileWidth = System.Convert.ToDouble( value, CultureInfo.InvariantCulture );

            // offset between thumbnail and label is 7
            Double offset = parameter == null ? 0.0 : System.Convert.ToDouble( parameter, CultureInfo.InvariantCulture );
            
            // Width gains 7, and height is the width scaled by 104/185 plus 55. Example: a width
            // of 185 gives Size(192, 159).
            return new Size(actualTileWidth + 7, actualTileWidth * 104 / 185 + 55);
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }
    }
}
