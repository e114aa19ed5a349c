/*
 * Base exception for media-library errors with the four usual constructors, including the
 * protected one for serialization. InvalidDatabaseException builds on it.
 */
using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    [Serializable]
    public class MediaLibraryException : Exception
    {
        public MediaLibraryException() { }
        public MediaLibraryException(string message) : base(message) { }
        public MediaLibraryException(string message, Exception inner) : base(message, inner) { }
        protected MediaLibraryException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
