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
        /// neither shows its name. Of a value's several names, the one with a description counts.
        /// </summary>
        public static string GetLocalizedDescription(this Enum value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // A value may stand under several names (aliases); the one that carries the description counts.
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (!value.Equals(field.GetValue(null)))
                {
                    continue;
                }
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
