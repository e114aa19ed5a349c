using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Ellemex.Duplicate.Helper
{
    public static class CustomAttributeProviderExtension
    {
        /// <summary>
        /// Retrieves a description of the provided custom attribute.
        /// </summary>
        /// <param name="item">Custom attribute provider.
        /// Can't be null.</param>
        /// <returns>Description of the custom attribute
        /// provider.</returns>
        public static string GetDescription(this ICustomAttributeProvider item)
        {
            // Only the first DescriptionAttribute declared directly on item is read; inherited
            // ones are ignored.
            if (item == null)
                throw new ArgumentNullException("item");

            var attrs = item
                .GetCustomAttributes(typeof(DescriptionAttribute), false)
                .OfType<DescriptionAttribute>().FirstOrDefault();

            if (attrs != null)
                return attrs.Description;

            // A missing attribute throws instead of returning null or empty, so callers must only
            // pass annotated members.
            throw new ArgumentException(
                "Item does not have a DescrtiptionAttribute: " + item);
        }
    }
}
