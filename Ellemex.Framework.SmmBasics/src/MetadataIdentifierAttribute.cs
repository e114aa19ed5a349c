using System;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Marks a property of a metadata receiver with the keys (PredefinedPropertyKey or
    /// ExtendedPropertyKey values, the first held one wins) whose value the metadata provider
    /// assigns to it, where the value is read, and the converter that turns the stored value into
    /// the property's type. A marked method (key, value) is called with each value instead, e.g.
    /// once for every stream.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class MetadataIdentifierAttribute : Attribute
    {
        public MetadataIdentifierAttribute(params object[] keys)
        {
            Keys = keys ?? new object[0];
        }

        public object[] Keys { get; private set; }

        public MetadataSource Source { get; set; }

        /// <summary>
        /// A type implementing IMetadataValueConverter (or IMetadataValueConverterWithKey), or null.
        /// </summary>
        public Type ConverterType { get; set; }
    }
}
