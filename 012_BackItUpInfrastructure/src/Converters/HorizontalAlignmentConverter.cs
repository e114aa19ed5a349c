/*
 * Turns the offset of one visual inside another into a left margin, so an element can be lined up
 * horizontally with the first visual. Top, right and bottom stay zero. Unset or non-visual inputs
 * give a zero margin.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using BackItUp.NLogger;

namespace BackItUp.Infrastructure.Converters
{
    public class HorizontalAlignmentConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return new Thickness(0, 0, 0, 0);
            }

            if (!(values[0] is Visual && values[1] is Visual))
            {
                return new Thickness(0, 0, 0, 0);
            }

            Point relativeLocation = new Point(0, 0);
            try
            {

                Visual baseElement = values[0] as Visual;
                Visual targetElement = values[1] as Visual;

                // Maps the origin of values[0] into the coordinates of values[1].
                // TransformToAncestor throws when values[1] isn't an ancestor; the catch logs at
                // debug level and the offset stays 0,0.
                relativeLocation = baseElement.TransformToAncestor(targetElement).Transform(new Point(0, 0));
            }
            catch(System.Exception exc)
            {
                LogHelper.UILogger.Debug("HorizontalAlignmentConverter", exc);
            }
            return new Thickness(relativeLocation.X, 0, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
