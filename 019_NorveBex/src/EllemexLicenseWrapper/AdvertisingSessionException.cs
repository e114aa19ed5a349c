/*
 * Exception type with the standard constructors: none, a message, a message with an inner
 * exception, and the protected one that rebuilds it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace NorveBex.EllemexLicenseWrapper
{
    [Serializable]
    public class AdvertisingSessionException : Exception
    {
        public AdvertisingSessionException() { }
        public AdvertisingSessionException(string message) : base(message) { }
        public AdvertisingSessionException(string message, Exception inner) : base(message, inner) { }
        protected AdvertisingSessionException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
