using System;
using System.Globalization;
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

        /// <summary>
        /// The key that a key's text (its ToString: "custom:name" or the number in hex, "0x1a") names.
        /// </summary>
        public static IPropertyKey Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }
            if (text.StartsWith("custom:", StringComparison.Ordinal))
            {
                return CreateFromCustomKey(text.Substring("custom:".Length));
            }
            if (!text.StartsWith("0x", StringComparison.Ordinal))
            {
                throw new FormatException("Not a property key: " + text);
            }
            return new PropertyKey(int.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture), null);
        }
    }
}
