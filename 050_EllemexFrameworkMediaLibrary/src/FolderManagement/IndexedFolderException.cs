/*
 * Serves as the common exception type for indexed-folder errors, with the usual constructors for a
 * message, an inner exception and binary serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.MediaLibrary.FolderManagement
{
    /// <summary>
    /// Base of the errors of indexed-folder management.
    /// </summary>
    [Serializable]
    public class IndexedFolderException : Exception
    {
        public IndexedFolderException() { }
        public IndexedFolderException(string message) : base(message) { }
        public IndexedFolderException(string message, Exception innerException) : base(message, innerException) { }
        protected IndexedFolderException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
