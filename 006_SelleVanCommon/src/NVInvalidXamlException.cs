/*
 * An NVException subtype with no extra members. Every constructor only forwards to NVException,
 * the serializing one included.
 */
using System;
using System.Runtime.Serialization;

namespace SelleVan.Common
{
    [Serializable]
    public class NVInvalidXamlException : NVException
    {
        public NVInvalidXamlException() { }
        public NVInvalidXamlException(string message) : base(message) { }
        public NVInvalidXamlException(string message, Exception inner) : base(message, inner) { }
        protected NVInvalidXamlException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context) { }
    }
}
