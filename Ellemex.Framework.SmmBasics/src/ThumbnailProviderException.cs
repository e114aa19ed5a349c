/*
 * Exception for thumbnail-provider failures, derived from SmmException so handlers for the base
 * type catch it too. It offers the message, message-plus-inner and serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.SmmBasics
{
    [Serializable]
    public class ThumbnailProviderException : SmmException
    {
        public ThumbnailProviderException(string message)
            : base(message)
        {
        }

        public ThumbnailProviderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ThumbnailProviderException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
