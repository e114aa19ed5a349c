using System;
using System.Linq;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Packs and unpacks raw bytes held in a property value, keyed by the property.
    /// </summary>
    public interface IBinaryDataHandler
    {
        /// <summary>
        /// The suffix is passed on to the packed form; DeserializeBytesInProperty takes only the
        /// key, not the suffix.
        /// </summary>
        Byte[] SerializeBytesInProperty(Byte[] data, IPropertyKey key, string suffix);

        /// <summary>
        /// Extracts Image binary data from GetData() of a given property.
        /// </summary>
        /// <param name="data">The data body of a given property. It must contain a bytestream of property.GetData(). </param>
        Byte[] DeserializeBytesInProperty(Byte[] data, IPropertyKey key);
        /// <summary>
        /// Tells whether the key's property holds a path.
        /// </summary>
        bool IsPropertyPath(IPropertyKey key);
    }
}
