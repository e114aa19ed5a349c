/*
 * Serializable exception that the HTTP client layer throws for failed requests and responses. Its
 * constructors are internal, so only this assembly creates it, though callers anywhere can catch
 * it. The SerializationInfo constructor restores a deserialized instance.
 */
using System;
using System.Runtime.Serialization;

namespace DesktopClientLib.ServiceHttpClient
{
    /// <summary>
    ///     Service client exceptions.
    /// </summary>
    [Serializable]
    public class ServiceClientException : Exception
    {
        internal ServiceClientException()
            : base()
        {
        }

        internal ServiceClientException(String message)
            : base(message)
        {
        }

        internal ServiceClientException(String message, Exception innnerException)
            : base(message, innnerException)
        {
        }

        internal ServiceClientException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
