using System.Linq;

namespace Ellemex.Library.Helper
{
    public static class EnumAttributeHelper
    {
        /// <summary>
        /// The attribute of type T on the enum member that the value names; false (and null) when
        /// the value is null, names no single member or the member has none.
        /// </summary>
        public static bool TryGetAttribute<T>(object value, out T attribute) where T : class
        {
            attribute = null;
            if (value != null)
            {
                var field = value.GetType().GetField(value.ToString());
                if (field != null)
                {
                    attribute = field.GetCustomAttributes(typeof(T), false).OfType<T>().FirstOrDefault();
                }
            }
            return attribute != null;
        }
    }
}
