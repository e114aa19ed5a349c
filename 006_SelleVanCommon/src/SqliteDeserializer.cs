/*
 * Opens a SqliteAdapter, loads every row of the table named after T's full name and builds one new
 * T per row, each reading its fields from that row's DataRecord in column order; returns null when
 * no such table exists.
 */
using System;
using System.Collections.Generic;

namespace SelleVan.Common
{
    public class SqliteDeserializer<T> where T : ISerializable , new()
    {
        public IList<T> DeserializeAll()
        {
            var sqlitedb = new SqliteAdapter();
            sqlitedb.Create();

            Type t = typeof(T);
            var all_dataRecords = sqlitedb.LoadAll(t.FullName);

            if (all_dataRecords == null)
            {
                return null;
            }

            var all_ts = new List<T>(all_dataRecords.Count);
            foreach (var dataRecord in all_dataRecords)
            {
                T item = new T();
                item.Read(dataRecord);
                all_ts.Add(item);
            }

            return all_ts;
        }
    }
}
