using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// A metadata property key: a predefined or extended key by number, or a custom key by name.
    /// Two keys are equal when they name the same property. Made by <see cref="PropertyKeyFactory"/>.
    /// </summary>
    internal sealed class PropertyKey : IPropertyKey, IEquatable<PropertyKey>
    {
        internal PropertyKey(int id, string customName)
        {
            Id = id;
            CustomName = customName;
        }

        /// <summary>
        /// The number of a predefined or extended key; 0 for a custom key.
        /// </summary>
        public int Id { get; private set; }

        public string CustomName { get; private set; }

        public int Key
        {
            get { return Id; }
        }

        public string PropertyName
        {
            get
            {
                if (CustomName != null)
                {
                    return CustomName;
                }
                // The first name declared for the number: the enums add alias names after it.
                Type keys = Enum.IsDefined(typeof(ExtendedPropertyKey), Id) ? typeof(ExtendedPropertyKey) : typeof(PredefinedPropertyKey);
                FieldInfo field = keys.GetFields(BindingFlags.Public | BindingFlags.Static)
                    .OrderBy(item => item.MetadataToken)
                    .FirstOrDefault(item => Convert.ToInt32(item.GetRawConstantValue(), CultureInfo.InvariantCulture) == Id);
                return field != null ? field.Name : ToString();
            }
        }

        public bool Equals(PropertyKey other)
        {
            return other != null && Id == other.Id && string.Equals(CustomName, other.CustomName, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PropertyKey);
        }

        public override int GetHashCode()
        {
            return CustomName != null ? CustomName.GetHashCode() : Id;
        }

        /// <summary>
        /// "custom:name" for a custom key, the key's number in hex otherwise.
        /// </summary>
        public override string ToString()
        {
            return CustomName != null ? "custom:" + CustomName : "0x" + Id.ToString("x", CultureInfo.InvariantCulture);
        }
    }
}
