/*
 * Exception types thrown by the library: a base NetworkFileTransferException and two subclasses,
 * one for too many in-progress tasks and one for malformed stored data such as unreadable
 * configuration values. Each has the standard constructor set, including the protected
 * serialization constructor that [Serializable] exceptions need.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace NetworkFileTransferLibrary.Exceptions
{
    [Serializable]
    public class NetworkFileTransferException : Exception
    {
        public NetworkFileTransferException() { }
        public NetworkFileTransferException(string message) : base(message) { }
        /// <summary>
        /// Used when an instance is deserialized; the base class restores the message and inner
        /// exception.
        /// </summary>
        protected NetworkFileTransferException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public NetworkFileTransferException(string message, Exception innerException) : base(message, innerException) { }
    }

    [Serializable]
    public class NetworkFileTransferOverloadException : NetworkFileTransferException
    {
        /// <summary>
        /// The parameterless form supplies a fixed default message.
        /// </summary>
        public NetworkFileTransferOverloadException()
            : this("InProgress tasks are overload.") { }
        public NetworkFileTransferOverloadException(string message) : base(message) { }
        protected NetworkFileTransferOverloadException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public NetworkFileTransferOverloadException(string message, Exception innerException) : base(message, innerException) { }
    }

    [Serializable]
    public class NetworkFileTransferFormatException : NetworkFileTransferException
    {
        public NetworkFileTransferFormatException() { }
        public NetworkFileTransferFormatException(string message) : base(message) { }
        protected NetworkFileTransferFormatException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public NetworkFileTransferFormatException(string message, Exception innerException) : base(message, innerException) { }
    }
}
