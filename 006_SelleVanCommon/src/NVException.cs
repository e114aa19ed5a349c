/*
 * Shared base type of the NV exceptions here. The message and inner-exception constructors pass
 * straight to Exception, and the protected constructor restores the exception from
 * SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace SelleVan.Common
{
    /// <summary>
    /// Base Exception
    /// </summary>
    [Serializable]
    public class NVException : Exception
    {
        public NVException() { }
        public NVException(string message) : base(message) { }
        public NVException(string message, Exception inner) : base(message, inner) { }
        protected NVException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context) { }
    }
}
