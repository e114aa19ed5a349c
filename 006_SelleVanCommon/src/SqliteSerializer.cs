using System.Collections.Generic;

namespace SelleVan.Common
{
    /// <summary> Serializer that saves objects to the sqlite database. </summary>
    /// <see cref="SqliteAdapter"/>
    public class SqliteSerializer<T> where T : ISerializable, new()
    {
        /// <summary>
        /// Not used by Serialize.
        /// </summary>
        private List<DataRecordUnit> _dataPool = new List<DataRecordUnit>();

        /// <summary>
        /// Serialize an object to the database (manual Serialization).
        /// </summary>
        /// <returns>the key of the inserted record.</returns>
        /// <param name="obj">the object to serialize.</param>
        public string Serialize(ISerializable obj)
        {
            // Every call opens its own connection and closes it before returning.
            var sqlitedb = new SqliteAdapter();
            sqlitedb.Create();
            var t = typeof(T);
            var iser = new DataRecord();
            obj.Write(iser);
            // Returns the row key, which is the DateTime.Now tick count, as a string.
            var tm=sqlitedb.InsertSingleRecord(t.FullName, iser);
            sqlitedb.Dispose();
            return tm;
        }
    }
}
