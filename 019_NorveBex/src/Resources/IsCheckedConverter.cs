/*
 * Converter that yields true only when the bound value's text equals the parameter's text in a
 * case-sensitive comparison. A null value, or any exception while converting, gives false, and
 * converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using NorveBex.Model;
namespace NorveBex.Resources
{
    public class IsCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return false;
                }
                var param = parameter?.ToString();
                if (value.ToString() == param)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
