using System;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Makes the keys by which metadata properties are stored and read.
    /// </summary>
    public static class PropertyKeyFactory
    {
        public static IPropertyKey Create(PredefinedPropertyKey key)
        {
            return new PropertyKey((int)key, null);
        }

        public static IPropertyKey Create(ExtendedPropertyKey key)
        {
            return new PropertyKey((int)key, null);
        }

        /// <summary>
        /// A key for a property that only its writer and readers know by name.
        /// </summary>
        public static IPropertyKey CreateFromCustomKey(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            return new PropertyKey(0, name);
        }
    }
}
