using System;
using System.Runtime.Serialization;

namespace Ellemex.Library
{
    /// <summary>
    /// The advertising session of the licence engine could not be started or used.
    /// </summary>
    [Serializable]
    public class AdvertisingSessionException : Exception
    {
        public AdvertisingSessionException() { }

        public AdvertisingSessionException(string message) : base(message) { }

        public AdvertisingSessionException(string message, Exception inner) : base(message, inner) { }

        protected AdvertisingSessionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
