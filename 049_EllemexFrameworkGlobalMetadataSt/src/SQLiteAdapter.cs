using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Diagnostics;
using Ellemex.Framework.SmmBasics.Extensions;
using Ellemex.Framework.SmmContracts;
using System.Data.Common;
using System.Data.SQLite;

namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// SQLiteAdapter represents the adapter to Global Metadata Store database
    /// </summary>
    class SQLiteAdapter: IDataStorageAdapter
    {
        #region Constant
        private const string connectStringTemplate = "Data Source={0}";
        /// <summary>
        /// Invalid object Id
        /// </summary>
        public const long INVALID_ID = 0;

        /// <summary>
        /// Invalid database version
        /// </summary>
        public const int INVALID_DBVERSION = 0;

        /// <summary>
        /// Current database version
        /// </summary>
        private const int dbVersion = 1;
        /// <summary>
        /// Messenger interface to load server side server
        /// </summary>
        private ISimpleIpc messenger;

        /// <summary>
        /// Key of the database version stored in configuration table
        /// </summary>
        private const string DatabaseVersionKey = "Database.Version.Version";

        /// <summary>
        /// Manager of transaction numbers.
        /// </summary>        
        internal TransactionNumberManager TransactionNumberManager
        {
            get;
            set; 
        }
        #endregion

        #region Field
        /// <summary>
        /// Database connection
        /// </summary>
        private DbConnection dbConnection = new SQLiteConnection();        
        /// <summary>
        /// The datbase version list.        
        /// The version is a combination of the database scheme version and data version.
        /// It uses to identify whether the DB need to be upgrade(eg. the current db is older).
        /// This part indicates the data version.
        /// The format string: "MM.mm"(MM stands for major version number, mm stands for minor version number).
        /// </summary>               
        private readonly List<DatabaseVersion> databaseVersions = new List<DatabaseVersion>
        {
            new DatabaseVersion { SetupScriptResource = "script.createtables1.sql", Version = new Version(1, 0), CustomSetupAction = SetupActionStoreDbId}
        };
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor to create a SqliteAdapter instance
        /// </summary>
        /// <param name="databasePath">The path of the database</param>
        /// <param name="messenger">The messenger for Global Data service worker's ipc on Client</param>
        public SQLiteAdapter(string databasePath, ISimpleIpc messenger)
        {
            try
            {                
                if (string.IsNullOrEmpty(databasePath))
                {
                    throw new ArgumentException("You need to specify a path for the database", "databasePath");
                }
                // databasePath needs a folder part: for a bare file name GetDirectoryName returns
                // an empty string, and CreateDirectory throws. CreateDirectory does nothing when
                // the folder already exists.
                string dbFolder = Path.GetDirectoryName(databasePath);
                           
                Directory.CreateDirectory(dbFolder);                
                this.messenger = messenger;
                this.InitializeDatabase(databasePath);
            }
            catch
            {
                // Closes whatever connection was opened and suppresses finalization before the
                // original exception is rethrown. Without it the finalizer would later take the
                // not-disposed path.
                this.Dispose();
                throw;
            }
        }
        #endregion

        #region IDataStorageAdapter Members

        /// <summary>
        /// Get metadata from MediaObject table
        /// </summary>
        /// <param name="connector">DB Connector</param>
        /// <param name="id">ObjectId</param>
        /// <param name="metadata">metadata instance</param>
        /// <returns>flag to indicate whether read any thing from DB</returns>
        public bool GetMetadata(IDataStorageConnector connector, string id, DBMetadata metadata)
        {
            bool readData = false;
            try
            {
              
                using (DbCommand cmd = connector.Connection.CreateCommand())
                {
                    string command = FormSQLiteMetadataQueryCommand(id.ToString(), metadata);
                    if (string.IsNullOrEmpty(command)) //pass empty dbmetadata
                    {
                        return false;
                    }
                    cmd.CommandText = command;

                    using (DbDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        // Only the first matching row is read.
                        if (reader.Read())
                        {
                            int columnIndex = 0;
                            // The keys are copied first because the loop removes and overwrites
                            // entries, which would break an enumerator over the live dictionary.
                            // Column i of the row belongs to key i, because
                            // FormSQLiteMetadataQueryCommand lists the columns in the same key
                            // order. A NULL column drops its key, so afterwards the template holds
                            // only the values the row really has.
                            List<string> keys = new List<string>(metadata.AvailableValues.Keys);
                            foreach (string key in keys)
                            {
                                if (reader.IsDBNull(columnIndex))
                                {
                                    metadata.AvailableValues.Remove(key);
                                }
                                else
                                {
                                    metadata.AvailableValues[key] = DBMetadata.ConvertToValue(key, reader.GetValue(columnIndex));
                                }
                                columnIndex++;
                            }
                            readData = true;
                        }                        
                    }                    
                }
            }
            catch (DbException dbEx)
            {
                SQLiteAdapter.HandleDatabaseException("GetMetadata Failed", dbEx);
            }
            // HandleDatabaseException always throws, so this return is reached only without a
            // database error.
            return readData;                                    
        }

        /// <summary>
        /// Get the configuration info
        /// </summary>
        /// <param name="connector">DB Connector</param>
        /// <param name="key">configuration key</param>
        /// <returns>value of the configuration key</returns>
        public DBConfiguration GetConfiguration(IDataStorageConnector connector, string key)
        {
            DBConfiguration dbConfig = null;
            try
            {
                
                using (DbCommand cmd = connector.Connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT VValue FROM Configuration WHERE VKey = @key";
                    DbParameter dp = cmd.CreateParameter();
                    dp.ParameterName = "@key";
                    dp.Value = key;
                    cmd.Parameters.Add(dp);
                    object valueStr = cmd.ExecuteScalar();
                    // A null result means no row exists for the key.
                    if (valueStr != null)
                    {                        
                        dbConfig = new DBConfiguration { Key = key, Value = valueStr == DBNull.Value ? null : (string)valueStr };
                    }
                }
            }
            catch (DbException dbEx)
            {

                SQLiteAdapter.HandleDatabaseException("GetConfiguration Failed", dbEx);
            }
            return dbConfig;            
        }

        /// <summary>
        /// Get the extractor version
        /// </summary>
        /// <param name="connector">DB Connector</param>
        /// <param name="evInfo">extractor version info</param>
        /// <returns>flag to indicate whether read any thing from DB</returns>
        public bool GetExtractorVersionHistory(IDataStorageConnector connector, DBExtractorVersionHistory evInfo)
        {
            bool readData = false;
            try
            {                             

                // A non-null FixedContent asks for the blob as well; otherwise only the version is
                // read. Only the first row is used.
                if (evInfo.FixedContent != null)
                {
                    using (DbCommand cmd = connector.Connection.CreateCommand())
                    {
                        string command = "SELECT ExtractorVersion,FixedContent FROM ExtractorVersionHistory";
                        cmd.CommandText = command;

                        using (DbDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                evInfo.ExtractorVersion = reader.GetInt32(0);
                                evInfo.FixedContent = (byte[])reader.GetValue(1);
                                readData = true;
                            }
                        }
                    }
                }
                else
                {
                    evInfo.ExtractorVersion = GetCurrentExtractorVersion(connector);
                    // A stored version of 0 equals INVALID_DBVERSION and is reported as nothing
                    // read.
                    readData = (evInfo.ExtractorVersion != INVALID_DBVERSION);
                }
            }
            catch (DbException dbEx)
            {

                SQLiteAdapter.HandleDatabaseException("GetExtractorVersionHistory Failed", dbEx);
            }
            return readData;                                    
        }

        /// <summary>
        /// Store meta data into the Database MediaObject table.
        /// </summary>
        /// <param name="connector"> DB connector</param>
        /// <param name="id"> object identifier.</param>
        /// <param name="md">  value metadata</param>
        /// <returns>id of a new record or affected object.</returns>
        public long StoreMetadata(IDataStorageConnector connector, string id, DBMetadata md)
        {
            DbConnection connection = connector.Connection;
            try
            {
                using (DbCommand cmd = connection.CreateCommand())
                {
                    // id must not be null: calling ToString on it throws NullReferenceException,
                    // which the DbException handler does not catch.
                    bool isExisting = SQLiteAdapter.IsMediaObjectExisted(connection, id.ToString());

                    // A write happens only when md carries no ObjectId, carries the same one as
                    // id, or a row for id already exists. Otherwise nothing is written and the
                    // method still returns connector.ObjectId.
                    if(md.ObjectId == null || id.Equals(md.ObjectId) || isExisting)
                    { 
                        string command = null;

                        if (isExisting)
                        {
                            command = FormSQLiteMetadataUpdateCommand(id, md);
                        }
                        else
                        {
                            command = FormSQLiteMetadataStoreCommand(id, md);
                        }

                        if (string.IsNullOrEmpty(command))//no change detected, skip save.
                        {
                            // INVALID_ID (0) is returned only when no statement was issued; every
                            // other path that does not throw returns connector.ObjectId.
                            return INVALID_ID;
                        }

                        cmd.CommandText = command;
                        // Each blob is bound as a binary parameter, and only when it is non-null;
                        // a null blob adds no parameter.
                        if (md.Metadata != null)
                        {
                            DbParameter p1 = cmd.CreateParameter();
                            p1.ParameterName = "Metadata";
                            p1.DbType = System.Data.DbType.Binary;
                            p1.Value = md.Metadata;
                            cmd.Parameters.Add(p1);
                        }

                        if (md.ExtractedFields != null)
                        {
                            DbParameter p1 = cmd.CreateParameter();
                            p1.ParameterName = "ExtractedFields";
                            p1.DbType = System.Data.DbType.Binary;
                            p1.Value = md.ExtractedFields;
                            cmd.Parameters.Add(p1);
                        }

                        if (md.DeletedFields != null)
                        {

                            DbParameter p1 = cmd.CreateParameter();
                            p1.ParameterName = "DeletedFields";
                            p1.DbType = System.Data.DbType.Binary;
                            p1.Value = md.DeletedFields;
                            cmd.Parameters.Add(p1);
                        }

                        if (md.SourceTypes != null)
                        {

                            DbParameter p1 = cmd.CreateParameter();
                            p1.ParameterName = "SourceTypes";
                            p1.DbType = System.Data.DbType.Binary;
                            p1.Value = md.SourceTypes;
                            cmd.Parameters.Add(p1);
                        }
                        cmd.ExecuteNonQuery();
                    }                   
                }
            }
            catch (DbException dbEx)
            {
                // Failures are thrown as for the queries, so the caller never takes an unwritten
                // object for a stored one.
                SQLiteAdapter.HandleDatabaseException("StoreMetadata Failed", dbEx);
            }
            return connector.ObjectId;
        }

        /// <summary>
        /// Stores configuration into the database.
        /// </summary>
        /// <param name="connector">DB connector.</param>
        /// <param name="configuration">currently supports only configuration of singe value as a string.</param>
        public void StoreConfiguration(IDataStorageConnector connector, DBConfiguration configuration)
        {
            try
            {                                        

                using (DbCommand cmd = connector.Connection.CreateCommand())
                {
                    string command = string.Empty;
                    // IsConfigurationExisting counts any database error as "missing", so a failed
                    // lookup leads to an INSERT. QuoteLiteral turns a null Key or Value into SQL
                    // NULL.
                    if (!SQLiteAdapter.IsConfigurationExisting(connector.Connection, configuration.Key))
                    {
                        command = string.Format(CultureInfo.InvariantCulture,
                                                "INSERT INTO Configuration (VKey, VValue) VALUES ({0}, {1})",
                                                SQLiteAdapter.QuoteLiteral(configuration.Key), SQLiteAdapter.QuoteLiteral(configuration.Value));
                    }
                    else
                    {
                        command = string.Format(CultureInfo.InvariantCulture,
                                                "UPDATE Configuration SET VValue={0} WHERE VKey={1}", SQLiteAdapter.QuoteLiteral(configuration.Value),SQLiteAdapter.QuoteLiteral(configuration.Key));
                    }
                    cmd.CommandText = command;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (DbException dbEx)
            {
                // Errors are only traced, so the caller is not told when the value was not stored.
                SQLiteAdapter.TraceDatabaseException("StoreConfiguration", dbEx);
            }
        }       

        /// <summary>
        /// Stores version info, this fixedContent will be stored as a whole block of data in db.
        /// </summary>
        /// <param name="connector">DB connector</param>
        /// <param name="versionInfo">extractor version info</param>
        public void StoreExtractorVersionHistory(IDataStorageConnector connector, DBExtractorVersionHistory versionInfo)
        {
            try
            {
              
                using (DbCommand cmd = connector.Connection.CreateCommand())
                {
                    string command = null;
                    // ExtractorVersionHistory is kept to one row. The first store inserts it, and
                    // later stores rewrite the row found under the old version.
                    int oldVersion = GetCurrentExtractorVersion(connector);
                    if (oldVersion == INVALID_DBVERSION)
                    {
                        command = string.Format(CultureInfo.InvariantCulture,
                                            "INSERT INTO ExtractorVersionHistory (ExtractorVersion, FixedContent) VALUES ({0}, ?)",
                                            versionInfo.ExtractorVersion);
                    }
                    else
                    {
                        command = string.Format(CultureInfo.InvariantCulture,
                                                "UPDATE ExtractorVersionHistory SET ExtractorVersion={0}, FixedContent=? WHERE ExtractorVersion={1}", versionInfo.ExtractorVersion, oldVersion);
                    }
                    cmd.CommandText = command;
                        
                    // FixedContent is the binary value for the single ? placeholder in either
                    // statement.
                    DbParameter p1 = cmd.CreateParameter();
                    p1.ParameterName = "FixedContent";
                    p1.DbType = System.Data.DbType.Binary;
                    p1.Value = versionInfo.FixedContent;
                    cmd.Parameters.Add(p1);                   

                    cmd.ExecuteNonQuery();
                    // This runs only after the history row was written, and it reuses cmd with new
                    // text. Every MediaObject row is then stamped with the version just stored.
                    UpgradeExtractorVersion(cmd, versionInfo.ExtractorVersion);
                }
            }
            catch (DbException dbEx)
            {
                SQLiteAdapter.TraceDatabaseException("StoreExtractorVersionHistory Failed", dbEx);
            }
        }

        /// <summary>
        /// DeleteMetadata utility function
        /// </summary>
        /// <param name="connector">DB Connector</param>
        /// <param name="id">the id to delete</param>
        /// <param name="md">metadata instance contains the parameters</param>
        /// <returns>ObjectId of the inserted metadata.</returns>
        public long DeleteMetadata(IDataStorageConnector connector, string id, DBMetadata md)
        {
            try
            {
             

                using (DbCommand cmd = connector.Connection.CreateCommand())
                {
                    // id must not be null, and LastChangeIndex must have a value. Reading .Value
                    // on an empty nullable throws InvalidOperationException, which is not a
                    // DbException and so passes through.
                    string command = FormSQLiteMetadataDeleteCommand(id.ToString(), md.LastChangeIndex.Value);                       
                    cmd.CommandText = command;
                    cmd.ExecuteNonQuery();

                }
            }
            catch (DbException dbEx)
            {
                SQLiteAdapter.HandleDatabaseException("DeleteMetadata Failed", dbEx);
            }
            return connector.ObjectId;
        }

        /// <summary>
        /// DeleteMediaObjects with in the id list and the isOnlyAddingMark flag
        /// </summary>
        /// <param name="connector">DB Connector</param>
        /// <param name="ids">the ids to delete</param>
        /// <param name="isOnlyAddingMark">true will only mark the id as deleted</param>
        public void DeleteMediaObjects(IDataStorageConnector connector, IEnumerable<string> ids, bool isOnlyAddingMark)
        {
            try
            {
                // A null id is quoted as the bare keyword null, and "ObjectId IN (null)" matches
                // no row.
                string idFilter = string.Join(",", ids.Select(t => QuoteLiteral(t)));
                // An empty ids sequence gives an empty filter; returning here skips a statement
                // that could match nothing.
                if (idFilter.Length == 0)
                {
                    return;
                }
                using (DbCommand cmd = connector.Connection.CreateCommand())
                {
                    string formatedString = null;                    
                    if (!isOnlyAddingMark)
                    {
                        formatedString = string.Format(CultureInfo.InvariantCulture,
                                                       "DELETE FROM MediaObject where ObjectId IN ({0})", idFilter);
                    }
                    else
                    {
                        // the LastChangedIndex==-1 indicating this row need to be delete in next uploading job                            
                        formatedString = string.Format(CultureInfo.InvariantCulture,
                                                       "UPDATE MediaObject SET IsDeleted=1, LastChangedIndex=-1 where ObjectId IN ({0})", idFilter);
                    }
                    cmd.CommandText = formatedString;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (DbException dbEx)
            {
                SQLiteAdapter.HandleDatabaseException("DeleteMediaObjects Failed", dbEx);
            }
        }

        /// <summary>
        /// Get ObjectId list which LastChangedIndex==-1 and IsDeleted!=0 has been marked in the database.
        /// </summary>
        /// <param name="connector">DB Connector</param>
        /// <param name="maxCount">the LIMIT SQL clauses number </param>
        /// <returns>ObjectId list which marking as deleted.</returns>
        public IEnumerable<string> GetObjectIdsMarkingAsDeleted(IDataStorageConnector connector, int maxCount)
        {
            List<string> ids = new List<string>();
            try
            {
                using (DbCommand cmd = connector.Connection.CreateCommand())
                {
                    cmd.CommandText = string.Format(CultureInfo.InvariantCulture,
                                                    "SELECT ObjectId FROM MediaObject WHERE IsDeleted != 0 AND LastChangedIndex == -1 LIMIT {0}", maxCount);
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ids.Add(reader.GetString(0));
                        }
                    }
                }
            }
            catch (DbException dbEx)
            {
                SQLiteAdapter.HandleDatabaseException("GetObjectIdsMarkingAsDeleted Failed", dbEx);
            }
            return ids;
        }

        /// <summary>
        /// Delete configuration in db
        /// </summary>
        /// <param name="connector">DB Connector</param>
        /// <param name="key">configuration key</param>
        public void DeleteConfguration(IDataStorageConnector connector, string key)
        {
            try
            {
                using (DbCommand cmd = connector.Connection.CreateCommand())
                {
                    string command =
                        "DELETE FROM Configuration WHERE VKey = " + SQLiteAdapter.QuoteLiteral(key);

                    cmd.CommandText = command;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (DbException dbEx)
            {
                SQLiteAdapter.HandleDatabaseException("DeleteConfguration Failed", dbEx);
            }
        }

        /// <summary>
        /// GetMetadataIdsBetween start and end index
        /// </summary>
        /// <param name="connector">DB Connector</param>
        /// <param name="start">start index</param>
        /// <param name="end">end index</param>
        /// <returns>id list</returns>
        public IEnumerable<string> GetMetadataIdsBetween(IDataStorageConnector connector, long start, long end)
        {
            List<string> ids = new List<string>();
            try
            {                
              
                using (DbCommand cmd = connector.Connection.CreateCommand())
                {
                    // The range is half-open, (start, end]. For example, start 10 and end 20
                    // return indexes 11 to 20, so passing the previous end as the next start
                    // neither repeats nor skips a row. Rows marked with -1 fall outside any range
                    // whose start is -1 or more.
                    string command = string.Format(CultureInfo.InvariantCulture,
                        "Select ObjectId FROM MediaObject WHERE LastChangedIndex>{0} AND LastChangedIndex<={1}", start, end);
                            cmd.CommandText = command;
                            using (DbDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
                            {
                                while(reader.Read())
                                {                                                               
                                    string idStr = reader.GetString(0);                                    
                                    ids.Add(idStr);                                    
                                }
                                
                            }                                                       
                       
                    
                }
            }
            catch (DbException dbEx)
            {
                SQLiteAdapter.HandleDatabaseException("GetMetadataIdsBetween Failed", dbEx);
            }
            return ids;
        }

        /// <summary>
        /// GetMetadataWhere with the condition and template returned values
        /// </summary>
        /// <param name="connector">DB Connector</param>
        /// <param name="wantedValueTemplate">metadata instance to tell which values are need to return</param>
        /// <param name="condition">sql condition after WHERE </param>
        /// <returns>DBMetadata list</returns>
        public IEnumerable<DBMetadata> GetAllMetadataWhere(IDataStorageConnector connector,
            DBMetadata wantedValueTemplate, string condition)
        {
            if (condition == null)
            {
                // The condition is placed verbatim after "FROM MediaObject ", so it must carry its
                // own WHERE keyword (or ORDER BY, LIMIT), and an empty condition selects every
                // row. It is not quoted here, so any literal inside it has to be quoted by the
                // caller.
                condition = string.Empty;
            }
            List<DBMetadata> mds = new List<DBMetadata>();
            try
            {                               
                       
                using (DbCommand cmd = connector.Connection.CreateCommand())
                {
                    string command = FormSQLiteMetadataQueryCommand(wantedValueTemplate, condition);
                    if (string.IsNullOrEmpty(command))
                    {
                        return mds;//pass empty dbmetadata
                    }
                    cmd.CommandText = command;
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int columnIndex = 0;
                            List<string> keys = new List<string>(wantedValueTemplate.AvailableValues.Keys);
                            // Each row gets a fresh DBMetadata, and NULL columns are simply left
                            // out of it; the template itself is never changed. Columns follow the
                            // template's key order, as in GetMetadata.
                            DBMetadata md = new DBMetadata();
                            foreach (string key in keys)
                            {
                                if (!reader.IsDBNull(columnIndex))
                                {
                                    md.AvailableValues[key] = DBMetadata.ConvertToValue(key, reader.GetValue(columnIndex));
                                }
                                columnIndex++;
                            }
                            mds.Add(md);
                        }                            
                    }       
                }
            }
            catch (DbException dbEx)
            {
                SQLiteAdapter.HandleDatabaseException("GetAllMetadataWhere Failed", dbEx);
            }
            return mds;
        }

        /// <summary>
        /// BeginActions to sqlite database
        /// </summary>
        /// <param name="actionTypes">flags to sign what to do</param>
        /// <returns>connector for an instance of DB</returns>
        public IDataStorageConnector BeginActions(BeginActionTypes actionTypes)
        {
            // Every connector is built on the single connection owned by this adapter.
            return new SQLiteConnector(this.dbConnection, actionTypes, this.messenger);                      
        }
#endregion IDataStorageAdapter Members

        #region IDisposable Members
        /// <summary>
        /// Dispose the SQLite instance and close the database
        /// </summary>
        public void Dispose()
        {
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the SQLiteAdapter instance
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Setting the field to null makes a second Dispose a no-op.
                if (this.dbConnection != null)
                {
                    this.dbConnection.Close();
                    this.dbConnection.Dispose();
                    this.dbConnection = null;
                }
            }
            else
            {
                // This is reached only from the finalizer, which runs only when Dispose was never
                // called, since Dispose suppresses finalization. The connection is not touched on
                // this path because managed objects may already have been finalized.
                this.NotDisposedError();
            }
        }

        /// <summary>
        /// Finalizer for SQLite
        /// </summary>
        ~SQLiteAdapter()
        {
            this.Dispose(false);
        }
#endregion IDisposable Members

        /// <summary>
        /// Initialize the database
        /// </summary>
        private void InitializeDatabase(string databasePath)
        {
            try
            {
                GMDSFunctionalImpl.UseGlobalAccessor();
                // Only Data Source is set, so every other connection setting keeps its
                // System.Data.SQLite default.
                this.dbConnection.ConnectionString = string.Format(CultureInfo.InvariantCulture, connectStringTemplate, databasePath);
                this.dbConnection.Open();
                this.UpgradeDatabase();
            }
            finally
            {
                // The accessor taken above is released even when opening or upgrading throws.
                GMDSFunctionalImpl.ReleaseGlobalAccessor();
            }
        }

        private static string GetSqlScriptFromResources(string resourceName)
        {
            // The resource name is resolved relative to the namespace of SQLiteAdapter, so
            // "script.createtables1.sql" is looked up as
            // "Ellemex.Framework.GlobalMetadataStore.script.createtables1.sql". An unknown name
            // gives a null stream, and the StreamReader constructor then throws.
            using (StreamReader streamReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(SQLiteAdapter), resourceName)))
            {
                return streamReader.ReadToEnd();
            }
        }

        /// <summary>
        /// Get the database identifier;
        /// </summary>
        /// <param name="connector">connector object</param>
        /// <returns>database identifier</returns>
        private Guid GetDatabaseIdentifier(IDataStorageConnector connector)
        {
            // new Guid() is Guid.Empty, which is returned when no identifier is stored.
            Guid databaseId = new Guid();
           
            // Looks up the ObjectId identifier from configuration
            DBConfiguration conf = this.GetConfiguration(connector, "DatabaseIdentifier");
            if (conf != null && !string.IsNullOrEmpty(conf.Value))
            {
                // A value that is not a valid GUID string makes the Guid constructor throw
                // FormatException.
                databaseId = new Guid(conf.Value);
            }
            return databaseId;     
        }

        /// <summary>
        /// Check the object existing before inserting. 
        /// 
        /// Sqlite's ON CONFLICT does not fit for our case.
        /// So we break the inserting into two steps.First, try to get the PKMediaObject according to the objectId. If can get, use the update sql;else use the insert sql.
        /// </summary>
        /// <param name="connection"> connection object</param>
        /// <param name="objectId"> object identifier </param>
        /// <returns>flag whether it's existing or not.</returns>
        public static bool IsMediaObjectExisted(DbConnection connection, string objectId)
        {
            long pkMediaObject = INVALID_ID;
            try
            {
             

                using (DbCommand cmd = connection.CreateCommand())
                {
                    string command = "SELECT PKMediaObject FROM MediaObject WHERE ObjectId = " + SQLiteAdapter.QuoteLiteral(objectId);
                    cmd.CommandText = command;
                    object result = cmd.ExecuteScalar();
                    if (result != null)
                    {
                        // PKMediaObject comes back as Int64. A stored key equal to INVALID_ID (0)
                        // would count as absent.
                        pkMediaObject = (long)result;
                    }
                }
            }
            catch (DbException dbEx)
            {
                SQLiteAdapter.HandleDatabaseException("GetPKMediaObject Failed", dbEx);
            }
            return pkMediaObject != INVALID_ID;
        }

        /// <summary>
        /// Check the configuration key existing.
        /// </summary>
        /// <param name="connection">connection object</param>
        /// <param name="key">configuration key</param>
        /// <returns>flag to indicate existing</returns>
        private static bool IsConfigurationExisting(DbConnection connection, string key)
        {
            bool isExisting = false;
            try
            {
              

                using (DbCommand cmd = connection.CreateCommand())
                {
                    string command = "SELECT VKey FROM Configuration WHERE VKey = "+ QuoteLiteral(key);
                    cmd.CommandText = command;
                    isExisting = cmd.ExecuteScalar() != null;
                }
            }
            catch (DbException) // ignore any exception here
            {                
                // Any database error counts as "not existing", and nothing is thrown.
                isExisting = false;
            }
            return isExisting;
        }

        /// <summary>
        /// quote the literal to avoid injection
        /// </summary>
        /// <param name="value">string to be quoted</param>
        /// <returns>quoted string </returns>
        private static string QuoteLiteral(string value)
        {
            if(value == null)
            { 
                return "null";
            }
            // Doubling each single quote keeps the value inside one literal, so it's becomes
            // 'it''s'. null becomes the bare keyword null, and "= null" comparisons built from it
            // never match any row.
            return "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Create query command by metadata instance
        /// </summary>
        /// <param name="objectId">object id</param>
        /// <param name="metadata">metadata instance</param>
        private static string FormSQLiteMetadataQueryCommand(string objectId, DBMetadata metadata)
        {
            StringBuilder paramsList = new StringBuilder();
            foreach (string key in metadata.AvailableValues.Keys)
            {
                if (paramsList.Length > 0)
                {
                    paramsList.Append(",");
                }
                // Keys are written as column names without quoting, so they must be real
                // MediaObject columns. The key order here sets the column order that GetMetadata
                // reads back.
                paramsList.Append(key);
            }

            string formatedString = string.Empty;
            // Not support query all here, because general requirement is always to request the metadata with ObjectId condition.
            // So for query command, it needs to pass the ObjectId condition in DBMetadata also.                
            if (paramsList.Length > 0)
            {
                StringBuilder queryCommand = new StringBuilder();
                queryCommand.AppendFormat(CultureInfo.InvariantCulture, "SELECT {0} FROM MediaObject ", paramsList);
                queryCommand.AppendFormat(CultureInfo.InvariantCulture, "WHERE ObjectId={0}", QuoteLiteral(objectId));
                formatedString = queryCommand.ToString();
            }
            // The result is empty when the template has no keys; GetMetadata then returns false
            // without querying.
            return formatedString;
        }

        /// <summary>
        /// Create query command for update. 
        /// </summary>
        /// <param name="objectId">object id</param>
        /// <param name="metadata">metadata instance</param>
        /// <returns>update command for given ObjectId using metadata</returns>
        private static string FormSQLiteMetadataUpdateCommand(string objectId, DBMetadata metadata)
        {
            StringBuilder paramsList = new StringBuilder();
            foreach (KeyValuePair<string, object> item in metadata.AvailableValues)
            {
                if (paramsList.Length > 0)
                {
                    paramsList.Append(",");
                }
                // Values come from DBMetadata.ConvertToString and go into the SQL text as
                // returned, without parameters.
                paramsList.Append(item.Key + "=" + DBMetadata.ConvertToString(item.Key, item.Value));
            }

            string formatedString = string.Empty;
            // Not support query all here, because general requirement is always to request the metadata with ObjectId condition.
            // So for query command, it needs to pass the ObjectId condition in DBMetadata also.                
            if (paramsList.Length > 0)
            {
                StringBuilder queryCommand = new StringBuilder();
                queryCommand.AppendFormat(CultureInfo.InvariantCulture, "UPDATE MediaObject SET {0} ", paramsList);
                queryCommand.AppendFormat(CultureInfo.InvariantCulture, "WHERE ObjectId={0}", QuoteLiteral(objectId));
                formatedString = queryCommand.ToString();
            }
            return formatedString;
        }        

        /// <summary>
        /// Create query command to store. 
        /// </summary>
        /// <param name="objectId">object id</param>
        /// <param name="metadata">metadata instance</param>
        /// <returns>command </returns>
        private static string FormSQLiteMetadataStoreCommand(string objectId, DBMetadata metadata)
        {            
            string format = "INSERT INTO MediaObject ({0}) VALUES ({1})";
            StringBuilder paramsList = new StringBuilder();
            StringBuilder valuesList = new StringBuilder();
            foreach (KeyValuePair<string, object> item in metadata.AvailableValues)
            {
                if (paramsList.Length > 0)
                {
                    paramsList.Append(",");
                    valuesList.Append(",");
                }
                paramsList.Append(item.Key);
                valuesList.Append(DBMetadata.ConvertToString(item.Key, item.Value));
            }

            string returnString = string.Empty;

            if (paramsList.Length > 0)
            {
                // ObjectId is appended only when the caller did not list it, so the column never
                // appears twice. For example, values {Size} with id "a1" give "INSERT INTO
                // MediaObject (Size,ObjectId) VALUES (<Size>,'a1')".
                if (!metadata.AvailableValues.ContainsKey("ObjectId"))
                {
                    paramsList.Append(",ObjectId");
                    valuesList.Append(",");
                    valuesList.Append(QuoteLiteral(objectId));
                }       
         
                returnString = string.Format(CultureInfo.InvariantCulture, format, paramsList, valuesList);                
            }
            return returnString;
        }

        /// <summary>
        /// DeleteMetadata utility function
        /// </summary>
        /// <param name="objectId">object id</param>
        /// <param name="lastChangedIndex">the LastChangedIndex value</param>
        /// <returns>delete command</returns>
        private static string FormSQLiteMetadataDeleteCommand(string objectId, long lastChangedIndex)
        {
            // The row is kept as a tombstone: IsDeleted is set to 1, the data columns are cleared
            // and LastChangedIndex takes the given value. The deletion therefore shows up in
            // GetMetadataIdsBetween for any range holding that index.
            return string.Format(CultureInfo.InvariantCulture,
                "UPDATE MediaObject SET IsDeleted={0}, LastChangedIndex={1},Metadata=null, FileModificationTime=null, "
                +"Size=null,IsPoisoned=null, IsLimitedByLicense=null, ExtractedFields=null,ExtractorVersion=null, "
                +"DeletedFields=null, SourceTypes=null WHERE ObjectId={2}", 
                1, 
                lastChangedIndex, 
                QuoteLiteral(objectId));
        }

        /// <summary>
        /// Create query command with metadataTemplate defining the need of values and a condition(sql format)
        /// </summary>
        /// <param name="metadataTemplate">metadata instance as value template</param>
        /// <param name="condition">condition</param>
        /// <returns>query command</returns>
        private static string FormSQLiteMetadataQueryCommand(DBMetadata metadataTemplate, string condition)
        {
            StringBuilder paramsList = new StringBuilder();
            foreach (string key in metadataTemplate.AvailableValues.Keys)
            {
                if (paramsList.Length > 0)
                {
                    paramsList.Append(",");
                }
                paramsList.Append(key);
            }

            string formatedString = string.Empty;
            if (paramsList.Length > 0)
            {
                StringBuilder queryCommand = new StringBuilder();

                queryCommand.AppendFormat(CultureInfo.InvariantCulture, "SELECT {0} FROM MediaObject {1}",
                                          paramsList, condition);                    
                formatedString = queryCommand.ToString();
            }
            return formatedString;
        }

        /// <summary>
        /// Convert executing exception to DBException.
        /// </summary>
        /// <param name="func">executing function name</param>
        /// <param name="ex">expections issued from db library</param>        
        public static void HandleDatabaseException(string func, DbException ex)
        {
            // This always ends in a throw, and callers rely on that: code after their catch blocks
            // runs only when no database error occurred.
            Trace.WriteLine("*******GMDS error*******"+func+":"+ex.Message);

            SQLiteException sqliteEx = ex as SQLiteException;
            // Busy, Locked, Interrupt and IOErr map to Busy, which marks the failure as worth
            // retrying. A DbException that is not a SQLiteException, or a result code of Ok, keeps
            // Unknown.
            DBErrorCode errcode = DBErrorCode.Unknown;
            string Message = string.Empty;
            if(sqliteEx != null)
            {
                switch(sqliteEx.ResultCode)
                {
                    case SQLiteErrorCode.Full:
                        errcode = DBErrorCode.DiskFull;
                        Message = "Disk is full of data.";
                        break;
                    case SQLiteErrorCode.Busy:
                    case SQLiteErrorCode.Locked:
                    case SQLiteErrorCode.Interrupt:
                    case SQLiteErrorCode.IoErr:
                        errcode = DBErrorCode.Busy;
                        Message = "The Operation can not be finished, please try it again later";
                        break;                        
                    case SQLiteErrorCode.Ok:
                        Message = "Exception with OK error code, strange!";
                        break;
                    default:
                        errcode = DBErrorCode.FatalError;
                        Message = "Fatal error interrupted the operation.";
                        break;
            }
            }
            Message += "Detailed information locates in GlobalMetadataStoreDatabaseException.InnerException.";
            throw new GlobalMetadataStoreDatabaseException(errcode, Message, ex);
        }

        /// <summary>
        /// Trace the executing exception.
        /// </summary>
        /// <param name="func">executing function name</param>
        /// <param name="ex">expections issued from db library</param>        
        public static void TraceDatabaseException(string func, DbException ex)
        {
            SQLiteException sqliteEx = ex as SQLiteException;
            int err = ex.ErrorCode;            
            if (sqliteEx != null)
            {
                // The SQLite result code replaces DbException.ErrorCode when it is available.
                // Unlike HandleDatabaseException, this only logs and returns, so the caller
                // carries on.
                err = (int)sqliteEx.ResultCode;
            }            
            Trace.TraceWarning(string.Format(CultureInfo.InvariantCulture,
                        "Database operation({0}) failed, message={1}, error code={2}", func, ex.Message, err));
        }

        // Update the version of the all the records whose version is lower.
        private static void UpgradeExtractorVersion(DbCommand cmd, int newVersion)
        {
            try
            {
              
                StringBuilder sb = new StringBuilder();

                sb.AppendFormat(CultureInfo.InvariantCulture, "UPDATE MediaObject SET ExtractorVersion = {0} WHERE ", newVersion);
                // The ISNULL branch is needed because "!=" against NULL yields NULL in SQL, and
                // WHERE treats that as false. Example with newVersion 3: rows holding 2 and rows
                // holding NULL are set to 3, while rows already at 3 are left alone.
                sb.AppendFormat(CultureInfo.InvariantCulture, " ExtractorVersion != {0} OR ExtractorVersion ISNULL", newVersion);

                cmd.CommandText = sb.ToString();                
                cmd.ExecuteNonQuery();
            }
            catch (DbException dbEx)
            {
                SQLiteAdapter.HandleDatabaseException("UpgradeExtractorVersion Failed", dbEx);
            }
        }

        private static int GetCurrentExtractorVersion(IDataStorageConnector connector)
        {
            using (DbCommand cmd = connector.Connection.CreateCommand())
            {
                string command = "SELECT ExtractorVersion FROM ExtractorVersionHistory";
                cmd.CommandText = command;
                object result = cmd.ExecuteScalar();
                int version = SQLiteAdapter.INVALID_DBVERSION;
                if (result != null)
                {
                    // SQLite returns integers boxed as Int64, and unboxing needs the exact type,
                    // so the value is unboxed to long before narrowing to int. When there is no
                    // row the method returns INVALID_DBVERSION, which callers read as "no history
                    // stored yet".
                    version = (int)(long)result;
                }
                return version;
            }
        }

        /// <summary>
        /// Get the version of the database scheme
        /// </summary>
        /// <returns>version of the database scheme</returns>
        private Version GetCurrentDataStoreSchemeVersion()
        {
            using (IDataStorageConnector connector = this.BeginActions(BeginActionTypes.None))
            {
                using (DbCommand cmd = connector.Connection.CreateCommand())
                {
                    Version dataStoreSchemeVersion = new Version();
                    cmd.CommandText = "PRAGMA user_version;";
                    object resultObject = cmd.ExecuteScalar();
                    if (resultObject != null)
                    {
                        dataStoreSchemeVersion = new Version((int)(long)resultObject, 0);
                    }
                    if (dataStoreSchemeVersion.Major == 0)
                    {
                       return dataStoreSchemeVersion;
                    }

                    DBConfiguration dbConfig = GetConfiguration(connector, DatabaseVersionKey);
                    if (dbConfig != null)
                    {
                        // The stored value is "major" or "major.minor", and appending ".0.0" pads
                        // it to a full Version. For example, "1.2" becomes 1.2.0.0. A value with
                        // three or more parts would give too many components, and the Version
                        // constructor throws.
                        Version versionInConfig = new Version(dbConfig.Value + ".0.0");
                        if (dataStoreSchemeVersion.Major != versionInConfig.Major)
                        {
                            throw new GlobalMetadataStoreDatabaseException(
                                string.Format(CultureInfo.InvariantCulture, "Mismatch between extended version({0}) information and user_version({1}) pragma found.", versionInConfig.Major, dataStoreSchemeVersion.Major));
                        }
                        dataStoreSchemeVersion = versionInConfig; // extended version. The major version number is same.
                    }
                    return dataStoreSchemeVersion;
                }
            }
        }

        /// <summary>
        /// Get the builtin required database version
        /// </summary>
        private Version RequiredDataStoreSchemeVersion
        {
            get
            {                
                // databaseVersions must not be empty, because First throws on an empty sequence.
                // The newest entry defines the required version.
                return databaseVersions.OrderByDescending(v => v.Version).First().Version;
            }
        }
        
        private void UpgradeDatabase()
        {
            Version currentVersion = GetCurrentDataStoreSchemeVersion();
            // The query is lazy, so Any() and the foreach each evaluate it again; both give the
            // same result only because databaseVersions does not change here. The versions run
            // oldest first.
            var versionsToApply = databaseVersions.Where(v => currentVersion < v.Version).OrderBy(v => v.Version);
            // handling whether the schema needs to be upgraded.
            if (!versionsToApply.Any())
            {
                // Returning here also skips the compatibility check below. A database already at
                // or above every listed version is accepted as it is.
                return;
            }

            //first apply all versions and setup scripts one by one.
            foreach (DatabaseVersion versionDefine in versionsToApply)
            {
                using (IDataStorageConnector connector = this.BeginActions(BeginActionTypes.StartTransaction))
                {
                    if(versionDefine.SetupScriptResource != null)
                    { 
                        using (DbCommand cmd = connector.Connection.CreateCommand())
                        {
                            cmd.CommandText = SQLiteAdapter.GetSqlScriptFromResources(versionDefine.SetupScriptResource);                        
                            // The whole script goes through one command, so a script with several
                            // statements relies on System.Data.SQLite running them in sequence.
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // The flag is set only after the script ran without throwing. A failing script
                    // leaves it false, and the exception leaves the loop before any later version
                    // runs.
                    connector.NeededToCommit = true;
                }
                // The custom action runs after the script's connector is disposed, so it works
                // through its own connector outside that transaction.
                versionDefine.CustomSetupAction(this, versionDefine.Version);
            }

            // check the scheme version is equal to the latest one in the configuration defined.
            Version requiredVersion = RequiredDataStoreSchemeVersion;
            Version currentVersion2 = GetCurrentDataStoreSchemeVersion();
            if (requiredVersion.Major != currentVersion2.Major || requiredVersion > currentVersion2)
            {
                throw new GlobalMetadataStoreDatabaseException(string.Format(CultureInfo.InvariantCulture, "Incompatible database version\nExpected version: {0}\nFound version: {1}", requiredVersion, currentVersion2));
            }
        }

        /// <summary>
        /// Action when the DB is created. Generate and store uuid for this DB for debug usage.
        /// </summary>
        /// <param name="adapter">the db adapter</param>
        /// <param name="version">the version number</param>
        private static void SetupActionStoreDbId(IDataStorageAdapter adapter, Version version)
        {
            using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
            {
                // A new random GUID is made each time this runs. StoreConfiguration updates an
                // existing key, so a rerun replaces the identifier. Storage errors are only
                // traced, and a missing identifier reads back as Guid.Empty from
                // GetDatabaseIdentifier.
                DBConfiguration dbId = new DBConfiguration { Key = "DatabaseIdentifier", Value = Guid.NewGuid().ToString() };
                adapter.StoreConfiguration(connector, dbId);
            }
        }
    }
}
