using System;
using System.ComponentModel;
using System.Reflection;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Resources;

namespace Ellemex.Recode.Helper
{
    public static class Extensions
    {
        /// <summary>
        /// The text of an enum value: a <see cref="LocalizableDescriptionAttribute"/> id is loaded
        /// from the string table, a plain description is shown as it stands, and a value with
        /// neither shows its name.
        /// </summary>
        public static string GetLocalizedDescription(this Enum value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field != null)
            {
                var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (attribute != null)
                {
                    return attribute is LocalizableDescriptionAttribute
                        ? StringLoader.Load(attribute.Description)
                        : attribute.Description;
                }
            }
            return value.ToString();
        }
    }
}
