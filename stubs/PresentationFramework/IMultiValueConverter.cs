// Stand-in for WPF's IMultiValueConverter (PresentationFramework).
using System.Globalization;

namespace System.Windows.Data
{
    public interface IMultiValueConverter
    {
        object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

        object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture);
    }
}
