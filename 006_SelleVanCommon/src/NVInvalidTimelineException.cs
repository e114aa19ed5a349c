/*
 * Derives from NVException without adding any fields. Its constructors pass the message, inner
 * exception or serialization data unchanged to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace SelleVan.Common
{
    [Serializable]
    public class NVInvalidTimelineException : NVException
    {
        public NVInvalidTimelineException() { }
        public NVInvalidTimelineException(string message) : base(message) { }
        public NVInvalidTimelineException(string message, Exception inner) : base(message, inner) { }
        protected NVInvalidTimelineException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context) { }
    }
}
