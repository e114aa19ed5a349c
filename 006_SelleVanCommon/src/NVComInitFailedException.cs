/*
 * Derives from NVException, so a catch for NVException also catches it. It adds no fields, and its
 * constructors only forward to the base, including the protected serialization one.
 */
using System;
using System.Runtime.Serialization;

namespace SelleVan.Common
{
    [Serializable]
    public class NVComInitFailedException : NVException
    {
        public NVComInitFailedException() { }
        public NVComInitFailedException(string message) : base(message) { }
        public NVComInitFailedException(string message, Exception inner) : base(message, inner) { }
        protected NVComInitFailedException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context) { }
    }
}
