/*
 * Finds an attribute of type T on the field named by value.ToString(), which for an enum value is
 * the field of its member.
 */
using System.Linq;
using System.Reflection;

namespace NorveBex.Util
{
    public static class EnumAttributeHelper
    {
        public static bool TryGetAttribute<T>(object value, out T attribute) where T : class
        {
            attribute = default(T);

            if (value != null)
            {
                // Combined flag values or undefined numbers format to text that names no field, so
                // the result is false; only attributes declared on the field itself count.
                var valueAsString = value.ToString();
                var field = value.GetType().GetField(valueAsString);

                if (field != null)
                {
                    attribute = field.GetCustomAttributes(typeof(T), false)
                        .OfType<T>().FirstOrDefault();
                }
            }

            return attribute != null;
        }
    }
}
