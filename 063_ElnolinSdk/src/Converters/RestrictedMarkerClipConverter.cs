/*
 * Packs two bound numbers into a Point, with the first as X and the second as Y. Null or unset
 * values count as 0, and values after the second are ignored.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace Elnolin.Sdk.Converters
{
    public class RestrictedMarkerClipConverter : IMultiValueConverter
    {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            // Unlike the other converters, this one throws on a null or too-short array instead of
            // returning a default.
            if ( values == null )
            {
                throw new ArgumentNullException( "values" );
            }

            if ( values.Count() < 2 )
            {
                throw new ArgumentException( "the element count of values must be larger than 1." );
            }
            
            Double width  = 0.0;
            Double height = 0.0;
            
            Point point = new Point( 0.0, 0.0 );

            if ( values[0] != null && values[0] != DependencyProperty.UnsetValue )
            {
                if (values[0] is String)
                {
                    // Strings are parsed with the invariant culture, so "12.5" works while "12,5"
                    // throws FormatException. Example: { "120", 48.0 } gives Point(120, 48).
                    width = Double.Parse(values[0] as String, CultureInfo.InvariantCulture);
                }
                else
                {
                    // Non-string values must be boxed doubles; a boxed int throws
                    // InvalidCastException on unboxing.
                    width = (Double)values[0];
                }
            }

            if ( values[1] != null && values[1] != DependencyProperty.UnsetValue )
            {
                if (values[1] is String)
                {
                    height = Double.Parse(values[1] as String, CultureInfo.InvariantCulture);
                }
                else
                {
                    height = (Double)values[1];
                }
            }

            point.X = width;
            point.Y = height;

            return point;
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }
    }
}
