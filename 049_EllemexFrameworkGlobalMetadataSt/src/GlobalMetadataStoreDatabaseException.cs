using System;

namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// Failure of the Global Metadata Store database; the inner exception holds the database error
    /// </summary>
    class GlobalMetadataStoreDatabaseException : Exception
    {
        public GlobalMetadataStoreDatabaseException(string message)
            : this(DBErrorCode.Unknown, message, null)
        {
        }

        public GlobalMetadataStoreDatabaseException(DBErrorCode errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            this.ErrorCode = errorCode;
        }

        public DBErrorCode ErrorCode { get; private set; }
    }
}
