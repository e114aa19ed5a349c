/*
 * Picks one of four wheel images from a counter, in a light or dark variant.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace SelleVan.Common
{
    public class WheelThumbImageSourceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null)
            {
                try
                {
                    var isdarkmode = (bool)values[0];
                    // C# keeps the sign of a remainder, so negative counters are paired with the
                    // positive remainder of the same class: 7 % 4 is 3 and -5 % 4 is -1, and both
                    // give the fourth image.
                    switch ((long)values[1] % 4)
                    {
                        case 1:
                        case -3:
                            if (isdarkmode)
                            {
                                return new BitmapImage(new Uri("pack://application:,,,/NVResources;component/Image/Dark/Edit_Preview_Wheel2.png"));
                            }
                            return new BitmapImage(new Uri("pack://application:,,,/NVResources;component/Image/Edit_Preview_Wheel2.png"));
                        case 2:
                        case -2:
                            if (isdarkmode)
                            {
                                return new BitmapImage(new Uri("pack://application:,,,/NVResources;component/Image/Dark/Edit_Preview_Wheel3.png"));
                            }                           
                            return new BitmapImage(new Uri("pack://application:,,,/NVResources;component/Image/Edit_Preview_Wheel3.png"));
                        case 3:
                        case -1:
                            if (isdarkmode)
                            {
                                return new BitmapImage(new Uri("pack://application:,,,/NVResources;component/Image/Dark/Edit_Preview_Wheel4.png"));
                            }                          
                            return new BitmapImage(new Uri("pack://application:,,,/NVResources;component/Image/Edit_Preview_Wheel4.png"));
                        case 0:
                            if (isdarkmode)
                            {
                                return new BitmapImage(new Uri("pack://application:,,,/NVResources;component/Image/Dark/Edit_Preview_Wheel1.png"));
                            }
                            return new BitmapImage(new Uri("pack://application:,,,/NVResources;component/Image/Edit_Preview_Wheel1.png"));

                        default:
                            break;
                    }
                }
                catch
                {

                }
            }            
            // Null values, or values of the wrong type, give null.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
