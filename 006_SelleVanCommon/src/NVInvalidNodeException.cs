/*
 * A subtype of NVException that adds no state. Each constructor forwards to the matching base
 * constructor, and the protected one supports serialization.
 */
using System;
using System.Runtime.Serialization;

namespace SelleVan.Common
{
    [Serializable]
    public class NVInvalidNodeException : NVException
    {
        public NVInvalidNodeException() { }
        public NVInvalidNodeException(string message) : base(message) { }
        public NVInvalidNodeException(string message, Exception inner) : base(message, inner) { }
        protected NVInvalidNodeException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context) { }
    }
}
