using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace DorleRex.Converters
{
    /// <summary>
    /// Extension for <see cref="ICustomAttributeProvider"/> to provide description support.
    /// </summary>
    public static class CustomAttributeProviderExtension
    {
        /// <summary>
        /// Get <see cref="DescriptionAttribute"/>.
        /// </summary>
        /// <param name="item">Provider to get <see cref="DescriptionAttribute"/></param>
        /// <returns>Description of <see cref="DescriptionAttribute"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is null</exception>
        /// <exception cref="ArgumentException">Item doesn't have a <see cref="DescriptionAttribute"/></exception>
        public static string GetDescription(this ICustomAttributeProvider item)
        {
            // A null provider throws instead of returning null, as the documented contract says.
            if (null == item)
            {
                throw new ArgumentNullException("item");
            }

            // Passing false skips inherited attributes, so only a description declared on the item
            // itself counts.
            var attribute = item.GetCustomAttributes(typeof(DescriptionAttribute), false)
                .OfType<DescriptionAttribute>().FirstOrDefault();
            if (attribute != null)
            {
                return attribute.Description;
            }

            // A missing description throws rather than returning null, so callers need not check
            // the result.
            throw new ArgumentException("Item does not have a DescrtiptionAttribute: " + item);
        }
    }
}
