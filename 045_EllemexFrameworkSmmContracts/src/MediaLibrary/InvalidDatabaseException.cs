using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// A media library failure caused by the database. It derives from MediaLibraryException, so
    /// handlers of the base type also catch it.
    /// </summary>
    [Serializable]
    public class InvalidDatabaseException : MediaLibraryException
    {
        public InvalidDatabaseException() 
        { }

        public InvalidDatabaseException(string message)
        : base(message) { }

        public InvalidDatabaseException(string message, Exception inner)
        : base(message, inner) { }

        protected InvalidDatabaseException(SerializationInfo info, StreamingContext context)
        : base(info, context) { }
    }
}
