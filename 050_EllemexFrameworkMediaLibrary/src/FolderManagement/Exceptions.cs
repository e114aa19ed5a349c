/*
 * Defines two serializable exception types, both derived from IndexedFolderException: one for a
 * folder that is already being watched and one for a duplicate indexed folder. Each type offers
 * the usual message, inner-exception and serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.MediaLibrary.FolderManagement
{
    [Serializable]
    public class FolderAlreadyWatchedException : IndexedFolderException
    {
        public FolderAlreadyWatchedException() { }
        public FolderAlreadyWatchedException(string message) : base(message) { }
        public FolderAlreadyWatchedException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Protected serialization constructor, the standard companion of the Serializable
        /// attribute, lets a formatter rebuild the exception from stored SerializationInfo.
        /// </summary>
        protected FolderAlreadyWatchedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class DuplicateIndexedFolderException : IndexedFolderException
    {
        public DuplicateIndexedFolderException() { }
        public DuplicateIndexedFolderException(string message) : base(message) { }
        public DuplicateIndexedFolderException(string message, Exception innerException) : base(message, innerException) { }
        protected DuplicateIndexedFolderException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
