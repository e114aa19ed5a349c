/*
 * Stores DataRecord contents in a sqlite file, one table per type name, with a "U.ID" key column
 * followed by one "(type)(name)" column per storable value. Create must run first: it creates the
 * file at AppData.DatabaseFilePath if needed and opens the connection every other method uses.
 * InsertSingleRecord builds the table from the record's units when the name is not yet known and
 * inserts one row keyed by a tick count. LoadAll reads every row back into DataRecords, recovering
 * each unit's type and name from its column name. Table names are read from sqlite_master once and
 * then kept in allTablesName, which the table-creating paths add to.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace SelleVan.Common
{
    /// <summary>
    /// Stores data records in sqlite tables named after their types.
    /// </summary>
    internal class SqliteAdapter : IDisposable
    {
        /// <summary>
        /// Opened by Create and shared by every query; LoadAll returns null while it is still
        /// unset.
        /// </summary>
        private SQLiteConnection _conn;

        /// <summary>
        /// Key column name; every statement puts it in square brackets so sqlite reads "U.ID" as
        /// one identifier rather than a qualified name.
        /// </summary>
        private const string TableKeyName = "U.ID";

        /// <summary>
        /// Filled by the first GetAllTables call and returned as is afterwards, so tables made
        /// outside this instance after that call are not seen.
        /// </summary>
        private List<string> allTablesName = new List<string>();

        /// <summary>
        /// Static, so keys keep increasing across all adapter instances in the process.
        /// </summary>
        private static long lastKey;

        /// <summary>
        /// Creates an empty database file when none exists at the path, then opens the connection
        /// on it.
        /// </summary>
        public void Create()
        {
            string filePath = AppData.DatabaseFilePath;
            if (!File.Exists(filePath))
            {
                SQLiteConnection.CreateFile(filePath);
            }

            _conn = new SQLiteConnection();
            var connStrBuilder = new SQLiteConnectionStringBuilder();
            connStrBuilder.DataSource = filePath;
            _conn.ConnectionString = connStrBuilder.ToString();
            _conn.Open();
        }

        public void PrepareTable(Type type)
        {
            var tableNames = GetAllTables();
            // A type with no table gets one built from its instance fields; for an existing table,
            // columns for new fields are added by TryWashTable.
            if (!tableNames.Contains(type.ToString()))
            {
                string createdName = CreateTable(type);
                tableNames.Add(createdName);
                return;
            }

            TryWashTable(type);
        }

        internal string InsertSingleRecord(string tableName, IList<DataRecordUnit> dataPool)
        {
            // Returns at once when the name is already cached, so an existing table's columns are
            // not compared with this record.
            CreateTable(tableName, dataPool);

            var sbSql = new StringBuilder();
            var parameters = new List<SQLiteParameter>();
            sbSql.AppendFormat(CultureInfo.CurrentCulture, "INSERT INTO [{0}] VALUES(\n", tableName);
            // The key is the current tick count, raised past the last key when the clock has not moved on.
            long ticks = DateTime.Now.Ticks;
            // E.g. if lastKey is 1000 and two inserts land in the same tick of 1000, the first
            // gets 1001 and the next 1002.
            if (ticks <= lastKey)
            {
                ticks = lastKey + 1;
            }
            lastKey = ticks;
            string key = Convert.ToString(ticks);
            sbSql.AppendFormat("{0},\n", key);
            // Values follow dataPool order; units whose type maps to no SQL type have no column,
            // so they are skipped.
            foreach (var unit in dataPool)
            {
                // Uses the same type mapping as CreateTable so the values line up with its
                // columns, e.g. units of int, bool and string give key, @p0, @p1 because bool has
                // no column.
                if (string.IsNullOrEmpty(ConvertFieldTypeToDataType(unit.TargetType)))
                {
                    continue;
                }

                if (unit.Content == null)
                {
                    // Null Content becomes a literal NULL with no parameter, so numbering counts
                    // only non-null values: contents "5", null, "x" give @p0, NULL, @p1.
                    sbSql.Append("NULL,\n");
                    continue;
                }

                var parameterName = "@p" + parameters.Count.ToString(CultureInfo.InvariantCulture);
                parameters.Add(new SQLiteParameter(parameterName, unit.Content));
                sbSql.AppendFormat("{0},\n", parameterName);
            }
            // remove last comma
            sbSql.Remove(sbSql.Length - 2, 2);
            sbSql.Append(")");

            var cmd = new SQLiteCommand(sbSql.ToString(), _conn);
            cmd.Parameters.AddRange(parameters.ToArray());
            cmd.ExecuteNonQuery();
            // The key is the tick count as decimal text, the same value stored in the key column.
            return key;
        }

        internal IList<DataRecord> LoadAll(string tableName)
        {
            // Null means no open connection or no table of that name; an existing but empty table
            // gives an empty list.
            if (_conn == null)
            {
                return null;
            }

            if (!GetAllTables().Contains(tableName))
            {
                return null;
            }

            return QueryAllDatasFromTable(tableName);
        }

        private IList<string> GetTableColums(string tableName)
        {
            var retColums = new List<string>();
            var sbSql = new StringBuilder();
            sbSql.AppendFormat("PRAGMA table_info([{0}])", tableName);
            SQLiteDataReader rdr = new SQLiteCommand(sbSql.ToString(), _conn).ExecuteReader();
            while (rdr.Read())
            {
                retColums.Add(rdr["name"].ToString());
            }
            rdr.Close();
            return retColums;
        }

        /// <summary>
        /// Adds the columns for fields of the type that the table does not have yet.
        /// </summary>
        private bool TryWashTable(Type type)
        {
            // Compares the "(type)(name)" column names that CreateTable uses.
            string tableName = type.ToString();
            var columns = GetTableColums(tableName);
            var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var matchedColumns = new List<int>(columns.Count);
            foreach (var field in fields)
            {
                string dataType = ConvertFieldTypeToDataType(field.FieldType);
                if (string.IsNullOrEmpty(dataType))
                {
                    continue;
                }

                string propertyName = FieldToPropertyConvert.GetPropertyName(field.FieldType, field.Name);
                bool found = false;
                // Each column can match one field only; the key column is marked matched the first
                // time a scan passes it, so later scans skip it.
                for (int i = 0; i < columns.Count; i++)
                {
                    if (matchedColumns.Contains(i))
                    {
                        continue;
                    }

                    string columnName = columns[i];
                    if (string.Compare(columnName, TableKeyName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        matchedColumns.Add(i);
                    }
                    else if (string.Compare(columnName, propertyName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        matchedColumns.Add(i);
                        found = true;
                        break;
                    }
                }

                // A field with no matching column gets a new one; columns with no matching field
                // stay in place.
                if (!found)
                {
                    var sbSql = new StringBuilder();
                    sbSql.AppendFormat("ALTER TABLE [{0}]\n", tableName);
                    // Fields whose type maps to no SQL type are skipped above, as in CreateTable.
                    sbSql.AppendFormat("ADD [{0}] {1}", propertyName, dataType);
                    new SQLiteCommand(sbSql.ToString(), _conn).ExecuteNonQuery();
                }
            }

            return true;
        }

        /// <summary>
        /// Column names come from each unit's FriendlyName, e.g. an int unit named "3" gives
        /// "(System.Int32)(3)" INTEGER NOT NULL.
        /// </summary>
        private string CreateTable(string tableName, IList<DataRecordUnit> dataPool)
        {
            var tableNames = GetAllTables();
            if (tableNames.Contains(tableName))
            {
                return tableName;
            }

            var sbSql = new StringBuilder();
            sbSql.AppendFormat("CREATE TABLE [{0}]\n", tableName);
            sbSql.Append("(\n");
            sbSql.AppendFormat("\t[{0}] NUMERIC PRIMARY KEY NOT NULL,\n", TableKeyName);
            foreach (var unit in dataPool)
            {
                Type fieldType = unit.TargetType;
                string dataType = ConvertFieldTypeToDataType(fieldType);
                if (!string.IsNullOrEmpty(dataType))
                {
                    sbSql.AppendFormat("\t[{0}] {1} NOT NULL,\n", FieldToPropertyConvert.GetPropertyName(fieldType, unit.FriendlyName), dataType);
                }
            }
            // remove last comma
            sbSql.Remove(sbSql.Length - 2, 2);
            sbSql.Append("\n)");

            try
            {
                // A failed CREATE is caught and reported by an empty return; only on success is
                // the name added to the cache.
                new SQLiteCommand(sbSql.ToString(), _conn).ExecuteNonQuery();
                tableNames.Add(tableName);
                return tableName;
            }
            catch (SQLiteException)
            {
            }

            return string.Empty;
        }

        private string CreateTable(Type t)
        {
            // Reads public and non-public instance fields, which include the compiler-generated
            // backing fields of auto-properties; a type with none gets no table and an empty
            // return.
            var fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (fields.Length == 0)
            {
                return string.Empty;
            }

            var sbSql = new StringBuilder();
            sbSql.AppendFormat("CREATE TABLE [{0}]\n", t.ToString());
            sbSql.Append("(\n");
            sbSql.AppendFormat("\t[{0}] NUMERIC PRIMARY KEY NOT NULL,\n", TableKeyName);
            foreach (var field in fields)
            {
                Type fieldType = field.FieldType;
                string dataType = ConvertFieldTypeToDataType(fieldType);
                if (!string.IsNullOrEmpty(dataType))
                {
                    // E.g. an int field named Count gives the column "(System.Int32)(Count)"
                    // INTEGER NOT NULL.
                    sbSql.AppendFormat("\t[{0}] {1} NOT NULL,\n", FieldToPropertyConvert.GetPropertyName(fieldType, field.Name), dataType);
                }
            }
            // remove last comma
            sbSql.Remove(sbSql.Length - 2, 2);
            sbSql.Append("\n)");

            try
            {
                new SQLiteCommand(sbSql.ToString(), _conn).ExecuteNonQuery();
                return t.ToString();
            }
            catch (SQLiteException)
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps a type to its column type, with an empty result meaning no column: string, enums
        /// and any class give VARCHAR, int INTEGER, float FLOAT, long NUMERIC; bool, double,
        /// decimal, DateTime and other structs give nothing. The string check runs before IsClass,
        /// though both give VARCHAR.
        /// </summary>
        private string ConvertFieldTypeToDataType(Type fieldType)
        {
            if (fieldType == typeof(string))
            {
                return "VARCHAR";
            }

            if (fieldType == typeof(int))
            {
                return "INTEGER";
            }

            if (fieldType == typeof(float))
            {
                return "FLOAT";
            }

            if (fieldType == typeof(long))
            {
                return "NUMERIC";
            }

            if (fieldType.IsEnum)
            {
                return "VARCHAR";
            }

            if (fieldType.IsClass)
            {
                return "VARCHAR";
            }

            return string.Empty;
        }

        private IList<string> GetAllTables()
        {
            if (allTablesName.Count > 0)
            {
                return allTablesName;
            }

            var cmd = new SQLiteCommand();
            cmd.Connection = _conn;
            string sqlString = "select * from sqlite_master";
            cmd.CommandText = sqlString;
            SQLiteDataReader rdr = cmd.ExecuteReader();
            while (rdr.Read())
            {
                // sqlite_master also lists indexes, views and triggers; only entries of type
                // "table" are kept.
                if (string.Compare(rdr["type"].ToString(), "table", StringComparison.Ordinal) == 0)
                {
                    allTablesName.Add(rdr["name"].ToString());
                }
            }
            rdr.Close();
            return allTablesName;
        }

        private IList<DataRecord> QueryAllDatasFromTable(string tableName)
        {
            var dataPool = new List<DataRecord>();
            SQLiteCommand cmd = null;
            SQLiteDataReader rdr = null;
            try
            {
                cmd = new SQLiteCommand(string.Format("Select * from [{0}]", tableName), _conn);
                rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    var record = new DataRecord();
                    // skip the key column
                    for (int fieldCount = rdr.FieldCount, index = 1; index < fieldCount; index++)
                    {
                        // Each column after the key becomes one unit, in column order, which is
                        // the order Read will return them.
                        object value = rdr.GetValue(index);
                        string columnName = rdr.GetName(index);
                        string content;
                        if (Convert.IsDBNull(value))
                        {
                            content = null;
                        }
                        else
                        {
                            // Stored numbers come back as text formatted with the current culture.
                            content = Convert.ToString(value, CultureInfo.CurrentCulture);
                        }

                        Type fieldType = FieldToPropertyConvert.GetFieldType(columnName);
                        string fieldName = FieldToPropertyConvert.GetFieldName(columnName);
                        // The three-argument constructor keeps the recovered name and does not
                        // advance the static counter.
                        record.Add(new DataRecordUnit(fieldType, content, fieldName));
                    }
                    dataPool.Add(record);
                }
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

            // After a caught sqlite error this still returns the records read before it.
            return dataPool;
        }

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
    }
}
