using System;
using System.Globalization;
using System.Windows.Data;
using Ellemex.Library.Helper;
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
            LocalizableDescriptionAttribute description;
            return EnumAttributeHelper.TryGetAttribute(value, out description) ? description.Description : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
