using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// The text of an enum value: its Description (for LocalizableDescription, the string-table
    /// text), or its name when it has none, as for a number the enum does not name. As a converter
    /// it gives a view that text for a bound value (the main window's store links).
    /// </summary>
    public class EnumToDescriptionConverter : IValueConverter
    {
        public static string Parse(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            if (field == null)
            {
                return value.ToString();
            }
            var attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumValue = value as Enum;
            return enumValue == null ? value : Parse(enumValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
