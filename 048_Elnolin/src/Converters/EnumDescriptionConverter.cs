using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using Elnolin.Sdk.Helper;

namespace Elnolin.Converters
{
    /// <summary>
    /// Shows a choice of the hub's mode and option lists (an enum value) by its localizable description, the program's
    /// string for it; a value without one shows itself (the "EnumDescriptionTemplate" resource).
    /// </summary>
    public sealed class EnumDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value of an enum with aliases names one of its fields (ToString): the description is the one that a
            // field holding the value carries.
            var description = value is Enum
                ? value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
                    .Where(field => value.Equals(field.GetValue(null)))
                    .SelectMany(field => field.GetCustomAttributes(typeof(LocalizableDescriptionAttribute), false).OfType<LocalizableDescriptionAttribute>())
                    .FirstOrDefault()
                : null;
            return description != null ? description.Description : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
