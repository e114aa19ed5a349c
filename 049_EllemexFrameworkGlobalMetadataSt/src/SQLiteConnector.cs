using System;
using System.Data.Common;
using System.Data.SQLite;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// Connector on the adapter's single SQLite connection
    /// </summary>
    class SQLiteConnector : IDataStorageConnector
    {
        private DbTransaction transaction;

        /// <summary>
        /// Creates a connector on the connection; with BeginActionTypes.StartTransaction a transaction
        /// is opened until Dispose.
        /// </summary>
        /// <param name="connection">the adapter's open connection</param>
        /// <param name="actionTypes">what to do on begin</param>
        /// <param name="messenger">the messenger for Global Data service worker's ipc on Client</param>
        public SQLiteConnector(DbConnection connection, BeginActionTypes actionTypes, ISimpleIpc messenger)
        {
            this.Connection = connection;
            if ((actionTypes & BeginActionTypes.StartTransaction) != 0)
            {
                this.transaction = connection.BeginTransaction();
            }
        }

        public DbConnection Connection { get; private set; }

        public long ObjectId
        {
            get { return ((SQLiteConnection)this.Connection).LastInsertRowId; }
        }

        public bool NeededToCommit { get; set; }

        /// <summary>
        /// Commits the transaction when NeededToCommit is set, else rolls it back. The connection
        /// stays open: it belongs to the adapter.
        /// </summary>
        public void Dispose()
        {
            if (this.transaction != null)
            {
                if (this.NeededToCommit)
                {
                    this.transaction.Commit();
                }
                else
                {
                    this.transaction.Rollback();
                }
                this.transaction.Dispose();
                this.transaction = null;
            }
        }
    }
}
