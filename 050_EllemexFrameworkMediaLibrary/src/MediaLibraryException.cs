namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Exception raised by the media library
    /// </summary>
    [Serializable]
    public class MediaLibraryException : Exception
    {
        /// <summary>
        /// Creates an exception without a message
        /// </summary>
        public MediaLibraryException()
        {
        }

        /// <summary>
        /// Creates an exception with the given message
        /// </summary>
        /// <param name="message">the error message</param>
        public MediaLibraryException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates an exception with the given message and inner exception
        /// </summary>
        /// <param name="message">the error message</param>
        /// <param name="inner">the exception that caused this one</param>
        public MediaLibraryException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor
        /// </summary>
        /// <param name="info">serialization info</param>
        /// <param name="context">streaming context</param>
        protected MediaLibraryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
