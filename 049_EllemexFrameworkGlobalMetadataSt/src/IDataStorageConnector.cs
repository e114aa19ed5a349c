using System;
using System.Data.Common;

namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// One unit of work on the store, handed out by IDataStorageAdapter.BeginActions. Disposing it
    /// ends the work: an open transaction is committed when NeededToCommit is set, else rolled back.
    /// </summary>
    interface IDataStorageConnector : IDisposable
    {
        /// <summary>
        /// The open connection the commands of this unit of work are created on
        /// </summary>
        DbConnection Connection { get; }

        /// <summary>
        /// Id of the record most recently inserted on the connection
        /// </summary>
        long ObjectId { get; }

        /// <summary>
        /// Set when the work succeeded and its transaction has to be committed
        /// </summary>
        bool NeededToCommit { get; set; }
    }
}
