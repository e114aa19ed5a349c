/*
 * Media-library exception that can carry a required and a current database Version. Only the
 * three-argument constructor sets them, so every other constructor leaves both null.
 */
using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    [Serializable]
    public class InvalidDatabaseException : MediaLibraryException
    {
        public InvalidDatabaseException() 
        { }

        public InvalidDatabaseException(string message)
        : base(message) { }

        public InvalidDatabaseException(string message, Exception inner)
        : base(message, inner) { }

        /// <summary>
        /// Sets the message and both versions. currentVersion may be null when the database reports
        /// none.
        /// </summary>
        public InvalidDatabaseException(string message, Version requiredVersion, Version currentVersion)
        : base(message)
        {
            RequiredVersion = requiredVersion;
            CurrentVersion = currentVersion;
        }

        /// <summary>
        /// The database version the library needs, and the one the database has (null when it has
        /// none).
        /// </summary>
        public Version RequiredVersion { get; private set; }

        public Version CurrentVersion { get; private set; }

        /// <summary>
        /// Only calls the base, so RequiredVersion and CurrentVersion are not read back from
        /// SerializationInfo and are null after deserialization.
        /// </summary>
        protected InvalidDatabaseException(SerializationInfo info, StreamingContext context)
        : base(info, context) { }
    }
}
