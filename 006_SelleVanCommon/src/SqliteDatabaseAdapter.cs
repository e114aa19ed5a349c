/*
 * Keeps dictionary-shaped rows in the sqlite file at AppData.DatabaseFilePath using the fixed
 * FavoriteAssets layout: a "U.ID" key column holding a new GUID per row, then nine text columns.
 * The constructor opens the connection, creating the cache folder and the file if needed, and it
 * stays open until Dispose. LoadAll accepts only the FavoriteAssets name, creates that table on
 * first use and returns one dictionary per row. AddItem deletes rows equal to the item when the
 * table exists, then inserts it; DeleteItem and IsItemExist build WHERE clauses from the
 * dictionary's keys and values. Most methods catch SQLiteException and turn it into empty results,
 * false or no change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Text;
using System.Data.SQLite;
using System.Linq;

namespace SelleVan.Common
{
    /// <summary> This class provides easy-to-use methods to operate sqlite database. </summary> 
    public class SqliteDatabaseAdapter : IDisposable
    {
        /// <summary>
        /// Opened in the constructor and shared by every method until Dispose closes it.
        /// </summary>
        private SQLiteConnection _conn;

        public SqliteDatabaseAdapter()
        {
            // The file is created and opened right away, so a failure there surfaces from the
            // constructor.
            _conn = CreateConnection();
        }

        #region sqlite3 help method

        /// <summary>
        /// table name values
        /// </summary>
        public const string PredefinedTableName = "FavoriteAssets";

        /// <summary>
        /// string constants content.
        /// </summary>
        sealed class SqliteHelpStrings
        {
            /// <summary>
            /// The key field name of the FavoriteAssets table.
            /// </summary>
            public const string TableKeyName = "U.ID";

            /// <summary>
            ///     Key file id value is string,
            ///     Version value is string,
            ///     MediaType value is string,
            ///     CategoryType value is string,
            ///     FilePath value is string,
            ///     DisplayName value is string,
            ///     MarkIn value is string,
            ///     MarkOut value is string,
            ///     IsGoodScene value is string,
            ///     IsSubClip value is string,
            /// </summary>
            public const string PredefinedCreateFavoriteTableString = "CREATE TABLE [FavoriteAssets] (\n" +
                "   [U.ID]         NVARCHAR PRIMARY KEY NOT NULL,\n" +
                "   [Version]      NVARCHAR,\n" +
                "   [MediaType]    NVARCHAR,\n" +
                "   [CategoryType] NVARCHAR,\n" +
                "   [FilePath]     NVARCHAR,\n" +
                "   [DisplayName]  NVARCHAR,\n" +
                "   [MarkIn]       NVARCHAR,\n" +
                "   [MarkOut]      NVARCHAR,\n" +
                "   [IsGoodScene]  NVARCHAR,\n" +
                "   [IsSubClip]    NVARCHAR\n" +
                ")";

            /// <summary>
            /// insert statement for the predefined table 'FavoriteAssets'.
            /// </summary>
            public const string PredefinedInsertIntoFavoriteString = "INSERT INTO [FavoriteAssets] VALUES (\n{0}\n)";

            /// <summary>
            ///  <see cref="PredefinedInsertIntoFavoriteString"/>
            /// </summary>
            public const string PredefinedQueryAllFavoritesString = "Select * from [FavoriteAssets]";

            /// <summary>
            /// predefined table fields name.
            /// </summary>
            public static IList<string> fields = new List<string>()
                                                {
                                                    "Version",
                                                    "MediaType",
                                                    "CategoryType",
                                                    "FilePath",
                                                    "DisplayName",
                                                            "MarkIn",
                                                            "MarkOut",
                                                            "IsGoodScene",
                                                            "IsSubClip"
                                                };
        }
        #endregion

        #region loaded from db

        /// <summary>
        /// load all data from database file. 
        /// </summary>
        /// <returns>
        /// A list that consists of record.
        /// </returns>
        public IList<IDictionary<string, string>> LoadAll(string tableName)
        {
            // The name check ignores case, so "favoriteassets" also passes; any other name gives
            // null.
            if (string.Compare(tableName, PredefinedTableName, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return null;
            }

            if (_conn == null)
            {
                return null;
            }

            if (!GetAllTables().Contains(tableName))
            {
                // A missing table is created first, so the first call on a new file returns an
                // empty list rather than null.
                CreateTable(tableName);
            }

            return QueryAllDatasFromTable(tableName);
        }

        /// <summary>
        /// get all predefined data of favorites
        /// </summary>
        /// <returns></returns>
        IList<IDictionary<string, string>> QueryAllDatasFromTable(string tableName)
        {
            var dataPool = new List<IDictionary<string, string>>();
            SQLiteCommand cmd = null;
            SQLiteDataReader rdr=null;
            try
            {
                cmd = new SQLiteCommand(SqliteHelpStrings.PredefinedQueryAllFavoritesString, _conn);
                rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    var filedValues = new Dictionary<string, string>();
                    // Only the nine names in SqliteHelpStrings.fields are read, so the key column
                    // never appears in the dictionaries.
                    foreach (var fieldName in SqliteHelpStrings.fields)
                    {
                        var fieldValue = rdr[fieldName];
                        if (Convert.IsDBNull(fieldValue))
                        {
                            // NULL columns become null values, so each dictionary holds all nine
                            // keys.
                            filedValues[fieldName] = null;
                        }
                        else
                        {
                            filedValues[fieldName] = Convert.ToString(fieldValue, CultureInfo.CurrentCulture);
                        }
                    }
                    dataPool.Add(filedValues);
                }
                // The finally block still runs after this return, closing the reader and command
                // before the caller gets the list.
                return dataPool;
            }
            catch (SQLiteException)
            {
                // ignore exceptions.
            }
            finally
            {
                if (rdr != null) rdr.Close();
                if (cmd != null) cmd.Dispose();
            }

            // Reached only after a caught sqlite error, returning the rows read before it.
            return dataPool;
        }
        #endregion

        /// <summary>
        /// Add one item to the favorites table.
        /// </summary>
        public void AddItem(string tableName, IDictionary<string, string> dataItem)
        {
            if (dataItem == null)
            {
                return;
            }

            // A new table needs no delete; for an existing one, rows matching every key and value
            // of the item are removed first, so the insert below replaces them instead of adding a
            // duplicate.
            if (!GetAllTables().Contains(tableName))
            {
                CreateTable(tableName);
            }
            else
            {
                this.InternalDeleteRecord(dataItem);
            }

            var sbValueList = new StringBuilder();
            var parameters = new List<SQLiteParameter>();
            // Specific fixed field values(as primary key).
            sbValueList.AppendFormat(CultureInfo.CurrentCulture, "'{0}',\n", Convert.ToString(System.Guid.NewGuid().ToString(), CultureInfo.CurrentCulture));
            // Dynamic other field values.
            foreach (string fieldName in GetTableColums(tableName))
            {
                // ignore first field name('U.ID')
                if (string.Compare(fieldName, SqliteHelpStrings.TableKeyName, StringComparison.Ordinal) == 0)
                {
                    // The key column was already filled by the GUID written first, which relies on
                    // "U.ID" being the table's first column as in the CREATE statement.
                    continue;
                }

                // Values follow the table's column order, not the dictionary's: a column missing
                // from the item or holding null becomes NULL, and item keys that are not columns
                // are ignored. E.g. {DisplayName: "a"} gives the GUID, four NULLs, @p0 and four
                // more NULLs.
                string fieldValue = null;
                dataItem.TryGetValue(fieldName, out fieldValue);
                if (fieldValue == null)
                {
                    sbValueList.Append("NULL,\n");
                    continue;
                }

                // Numbering counts only non-null values, so names stay consecutive.
                var parameterName = "@p" + parameters.Count.ToString(CultureInfo.InvariantCulture);
                parameters.Add(new SQLiteParameter(parameterName, fieldValue));
                sbValueList.AppendFormat(CultureInfo.CurrentCulture, "{0},\n", parameterName);
            }
            // remove last comma
            sbValueList.Remove(sbValueList.Length - 2, 2);

            SQLiteCommand cmd = null;
            try
            {
                cmd = new SQLiteCommand(string.Format(CultureInfo.CurrentCulture, SqliteHelpStrings.PredefinedInsertIntoFavoriteString, sbValueList.ToString()), _conn);
                cmd.Parameters.AddRange(parameters.ToArray());
                cmd.ExecuteNonQuery();
            }
            catch (SQLiteException)
            {
                // ignore exceptions.
            }
            finally
            {
                if (cmd != null)
                {
                     cmd.Dispose();
                }
            }
        }

        /// <summary>
        /// Delete one item from this db file.
        /// </summary>
        public void DeleteItem(string tableName, IDictionary<string, string> dataItem)
        {
            if (!GetAllTables().Contains(tableName))
            {
                return;
            }

            // Nothing is deleted when the table is absent.
            InternalDeleteRecord(dataItem);
        }

        private void InternalDeleteRecord(IDictionary<string, string> dataItems)
        {
            // With no entries the statement would end as "WHERE 1", which matches every row, so an
            // empty item deletes nothing instead.
            if (dataItems.Count == 0)
            {
                return;
            }

            var sbQueryString = new StringBuilder();
            var parameters = new List<SQLiteParameter>();
            sbQueryString.Append("DELETE FROM [FavoriteAssets] WHERE \n");
            // Dynamic other field values.
            foreach (var item in dataItems)
            {
                // Null values use IS NULL because "= NULL" never matches in SQL.
                if (item.Value == null)
                {
                    // QuoteIdentifier wraps the key in double quotes so a name like U.ID is one
                    // identifier.
                    sbQueryString.AppendFormat(CultureInfo.CurrentCulture, "{0} is NULL\n AND ", QuoteIdentifier(item.Key));
                    continue;
                }

                var parameterName = "@p" + parameters.Count.ToString(CultureInfo.InvariantCulture);
                parameters.Add(new SQLiteParameter(parameterName, item.Value));

                sbQueryString.AppendFormat(CultureInfo.CurrentCulture, "{0} = {1}\n AND ", QuoteIdentifier(item.Key), parameterName);
            }
            // last 1 is true
            sbQueryString.Append("1");

            // E.g. {Version: "2", MarkIn: null} gives WHERE "Version" = @p0 AND "MarkIn" is NULL
            // AND 1; the closing 1 absorbs the last AND.
            SQLiteCommand cmd = null;
            try
            {
                cmd = new SQLiteCommand(sbQueryString.ToString(), _conn);
                cmd.Parameters.AddRange(parameters.ToArray());
                cmd.ExecuteNonQuery();
            }
            catch (SQLiteException)
            {
                // ignore expections.
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
            }
        }

        /// <summary>
        /// Is this item exist.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="dataItems"></param>
        /// <returns></returns>
        public bool IsItemExist(string tableName, IDictionary<string, string> dataItems)
        {
            // An empty item returns false instead of running "WHERE 1", which would match any row.
            if (dataItems.Count == 0)
            {
                return false;
            }

            if (!GetAllTables().Contains(tableName))
            {
                return false;
            }

            var sbQueryString = new StringBuilder();
            var parameters = new List<SQLiteParameter>();
            sbQueryString.AppendFormat("SELECT * FROM [{0}] WHERE \n", tableName);
            // Dynamic other field values.
            foreach (var item in dataItems)
            {
                if (item.Value == null)
                {
                    sbQueryString.AppendFormat(CultureInfo.CurrentCulture, "{0} is NULL\n AND ", QuoteIdentifier(item.Key));
                    continue;
                }

                var parameterName = "@p" + parameters.Count.ToString(CultureInfo.InvariantCulture);
                parameters.Add(new SQLiteParameter(parameterName, item.Value));

                sbQueryString.AppendFormat(CultureInfo.CurrentCulture, "{0} = {1}\n AND ", QuoteIdentifier(item.Key), parameterName);
            }
            // last 1 is true
            sbQueryString.Append("1");

            SQLiteCommand cmd = null;
            SQLiteDataReader reader = null;
            try
            {
                cmd = new SQLiteCommand(sbQueryString.ToString(), _conn);
                cmd.Parameters.AddRange(parameters.ToArray());
                // The reader is closed before the command is disposed; only HasRows is
                // used.
                reader = cmd.ExecuteReader();
                // HasRows is true when at least one row matches; no row is read.
                if (reader.HasRows)
                {
                    return true;
                }
            }
            catch (SQLiteException)
            {
            }
            finally
            {
                if (reader != null) reader.Close();
                if (cmd != null) cmd.Dispose();
            }

            return false;
        }

        private static string QuoteIdentifier(string name)
        {
            // Embedded double quotes are doubled, so a"b becomes "a""b".
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// create predefined or customized tables.
        /// </summary>
        /// <param name="tableName"></param>
        private bool CreateTable(string tableName)
        {
            SQLiteCommand cmd = null;
            try
            {
                // The statement has no IF NOT EXISTS, so it fails and false is returned when the
                // table is already there.
                cmd = new SQLiteCommand(SqliteHelpStrings.PredefinedCreateFavoriteTableString, _conn);
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (SQLiteException)
            {
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
            }

            return false;
        }

        #region sqlite method
        private static SQLiteConnection CreateConnection()
        {
            string filePath = AppData.DatabaseFilePath;
            // if database file not exist 
            if (File.Exists(filePath) == false)
            {
                // The folder is created first because creating the file fails when its directory
                // is missing.
                if (!Directory.Exists(AppData.AppDataCacheFolder))
                {
                    Directory.CreateDirectory(AppData.AppDataCacheFolder);
                }
                SQLiteConnection.CreateFile(filePath);
            }

            var connStrBuilder = new SQLiteConnectionStringBuilder();
            connStrBuilder.DataSource = filePath;
            SQLiteConnection conn = new SQLiteConnection(connStrBuilder.ToString());
            conn.Open();
            return conn;
        }
        /// <summary>
        /// Get all table names in the database file.
        /// </summary>
        /// <returns></returns>
        private IList<string> GetAllTables()
        {
            if (_conn == null)
            {
                return null;
            }

            // Unlike SqliteAdapter, the list is queried anew on each call, so tables created since
            // are seen.
            var retTableName = new List<string>();
            SQLiteCommand cmd = null;
            SQLiteDataReader rdr = null;
            try
            {
                cmd = new SQLiteCommand();
                cmd.Connection = _conn;
                string sqlString = "select * from sqlite_master";
                cmd.CommandText = sqlString;
                rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    // sqlite_master also lists indexes, views and triggers; only entries of type
                    // "table" are kept.
                    if (string.Compare(rdr["type"].ToString(), "table", StringComparison.Ordinal) == 0)
                    {
                        retTableName.Add(rdr["name"].ToString());
                    }
                }
                 return retTableName;
            }
            catch (SQLiteException)
            {
                // return empty content
            }
            finally
            {
                if (rdr != null) rdr.Close();
                if (cmd != null) cmd.Dispose();
            }

            // After a caught error this returns the names read before it.
            return retTableName;
        }

        /// <summary>
        /// Get all columns of 'tableName' in database file.
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private IList<string> GetTableColums(string tableName)
        {
            var retColums = new List<string>();
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(CultureInfo.CurrentCulture, "PRAGMA table_info([{0}])", tableName);
            SQLiteCommand cmd = null;
            SQLiteDataReader rdr = null;
            try
            {
                cmd = new SQLiteCommand(sbSql.ToString(), _conn);

                rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    retColums.Add(rdr["name"].ToString());
                }
                return retColums;
            }
            catch (SQLiteException)
            {
                // ignore exceptions.
            }
            finally
            {
                if (rdr != null) rdr.Close();
                if (cmd != null) cmd.Dispose();
            }

            return retColums;
        }

        #endregion

        #region IDisposable
        /// <remarks>
        /// This Dispose method isn't thread safe.
        /// </remarks> 
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            // Closes only an open connection, so a second Dispose does nothing.
            if (disposing && _conn != null
                && _conn.State != System.Data.ConnectionState.Closed)
            {
                _conn.Close();
            }
        }
        #endregion
    }
}
