using System;
using System.ComponentModel;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// The text of an enum value: its Description (for LocalizableDescription, the string-table
    /// text), or its name when it has none, as for a number the enum does not name.
    /// </summary>
    public static class EnumToDescriptionConverter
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
    }
}
