using System;
using System.Linq;

namespace DorleRex.Helper
{
    /// <summary>
    /// Reads an attribute placed on an enum value.
    /// </summary>
    public static class EnumAttributeHelper
    {
        public static bool TryGetAttribute<T>(Enum value, out T attribute) where T : Attribute
        {
            attribute = null;
            var field = value.GetType().GetField(value.ToString());
            if (field == null)
                return false;
            attribute = field.GetCustomAttributes(typeof(T), false).OfType<T>().FirstOrDefault();
            return attribute != null;
        }
    }
}
