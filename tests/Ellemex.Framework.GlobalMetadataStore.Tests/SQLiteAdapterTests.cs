/*
 * Tests SQLiteAdapter against a new database file that sits in a folder unique to each test
 * instance. Open records each adapter so Dispose can close it after the test. Values builds a
 * DBMetadata from key/value pairs. Read fills the requested columns for one object through a
 * connector without a transaction, and returns null when the object is absent. Most tests run
 * their calls through a connector from BeginActions; the version-record test also writes with a
 * plain SQLite connection.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using Xunit;

namespace Ellemex.Framework.GlobalMetadataStore.Tests
{
    // Each test opens the adapter on a new database file in a temporary folder; the adapter builds
    // the tables from its embedded script.
    public class SQLiteAdapterTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "gmds-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds every adapter returned by Open. Adapters made directly with new are closed by
        /// their own using blocks instead.
        /// </summary>
        private readonly List<SQLiteAdapter> adapters = new List<SQLiteAdapter>();

        private string DatabasePath
        {
            // Every call returns the same path, so a later Open or new SQLiteAdapter reopens the
            // file the test already created.
            get { return Path.Combine(this.folder, "db", "gmds.db"); }
        }

        private SQLiteAdapter Open()
        {
            SQLiteAdapter adapter = new SQLiteAdapter(this.DatabasePath, null);
            this.adapters.Add(adapter);
            return adapter;
        }

        /// <summary>
        /// xUnit calls this after each test because the class implements IDisposable.
        /// </summary>
        public void Dispose()
        {
            foreach (SQLiteAdapter adapter in this.adapters)
            {
                adapter.Dispose();
            }
        }

        private static DBMetadata Values(params object[] pairs)
        {
            DBMetadata md = new DBMetadata();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                // The indexer lets a later pair with the same key overwrite an earlier one. Keys
                // must be strings, or the cast throws InvalidCastException.
                md.AvailableValues[(string)pairs[i]] = pairs[i + 1];
            }
            return md;
        }

        private static DBMetadata Read(SQLiteAdapter adapter, string id, params string[] columns)
        {
            // Each requested column becomes a key with a null value, for example "Size",
            // "Metadata" gives {Size: null, Metadata: null}. GetMetadata then fills these keys in.
            DBMetadata md = Values(columns.SelectMany(c => new object[] { c, null }).ToArray());
            using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
            {
                // The connector is disposed before md is returned. An unknown id, such as "b2"
                // below, gives null.
                return adapter.GetMetadata(connector, id, md) ? md : null;
            }
        }

        [Fact]
        public void MetadataIsStoredReadUpdatedAndDeleted()
        {
            SQLiteAdapter adapter = this.Open();
            DateTime time = new DateTime(2024, 1, 31, 14, 5, 9, DateTimeKind.Utc);
            using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.StartTransaction))
            {
                // The values cover a blob, a long, a DateTime, a bool and an int, so each type is
                // checked on the way back.
                long objectId = adapter.StoreMetadata(connector, "a1", Values(
                    "Metadata", new byte[] { 1, 2, 3 }, "Size", 10L, "FileModificationTime", time,
                    "IsPoisoned", false, "ExtractorVersion", 2, "LastChangedIndex", 5L));
                Assert.NotEqual(SQLiteAdapter.INVALID_ID, objectId);
                // Without this flag the transaction stores nothing, as
                // AnUncommittedTransactionStoresNothing shows.
                connector.NeededToCommit = true;
            }

            DBMetadata md = Read(adapter, "a1", "Metadata", "Size", "FileModificationTime", "IsPoisoned", "ExtractorVersion", "SourceTypes");
            Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])md.AvailableValues["Metadata"]);
            Assert.Equal(10L, md.AvailableValues["Size"]);
            Assert.Equal(time, md.AvailableValues["FileModificationTime"]);
            Assert.Equal(false, md.AvailableValues["IsPoisoned"]);
            Assert.Equal(2, md.AvailableValues["ExtractorVersion"]);
            // A NULL column drops its key.
            Assert.False(md.AvailableValues.ContainsKey("SourceTypes"));
            Assert.Null(Read(adapter, "b2", "Size"));

            // A second store of the same id updates the row.
            using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
            {
                // Only Size and SourceTypes are passed. The Metadata blob read back below is still
                // {1, 2, 3}, so an update leaves columns that are not given as they were.
                adapter.StoreMetadata(connector, "a1", Values("Size", 20L, "SourceTypes", new byte[] { 9 }));
            }
            md = Read(adapter, "a1", "Size", "SourceTypes", "Metadata");
            Assert.Equal(20L, md.AvailableValues["Size"]);
            Assert.Equal(new byte[] { 9 }, (byte[])md.AvailableValues["SourceTypes"]);
            Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])md.AvailableValues["Metadata"]);

            // Deleting keeps a tombstone under the new change index, with the data cleared.
            using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
            {
                // The delete carries LastChangedIndex 7, and the range 6 to 7 finds a1, so the
                // tombstone sits under that index.
                adapter.DeleteMetadata(connector, "a1", Values("LastChangedIndex", 7L));
                Assert.Equal(new[] { "a1" }, adapter.GetMetadataIdsBetween(connector, 6, 7));
            }
            // Three columns are asked for, but only IsDeleted comes back. Size and Metadata are
            // now NULL, so their keys are dropped.
            md = Read(adapter, "a1", "IsDeleted", "Size", "Metadata");
            Assert.Equal(true, md.AvailableValues["IsDeleted"]);
            Assert.Equal(new[] { "IsDeleted" }, md.AvailableValues.Keys);
        }

        [Fact]
        public void AnUncommittedTransactionStoresNothing()
        {
            SQLiteAdapter adapter = this.Open();
            using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.StartTransaction))
            {
                // The connector is disposed without NeededToCommit, so the write is rolled back.
                adapter.StoreMetadata(connector, "a1", Values("Size", 1L));
            }
            Assert.Null(Read(adapter, "a1", "Size"));
        }

        [Fact]
        public void StoreWritesNothingForAnotherObjectsValuesOrNoValues()
        {
            SQLiteAdapter adapter = this.Open();
            using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
            {
                // The "ObjectId" value names a different object. Neither "a1" nor "other" gets a
                // row.
                adapter.StoreMetadata(connector, "a1", Values("ObjectId", "other", "Size", 1L));
                // Metadata with no values gives INVALID_ID instead of a row.
                Assert.Equal(SQLiteAdapter.INVALID_ID, adapter.StoreMetadata(connector, "a1", new DBMetadata()));
            }
            Assert.Null(Read(adapter, "a1", "Size"));
            Assert.Null(Read(adapter, "other", "Size"));
        }

        [Fact]
        public void ReopeningKeepsTheSchemeAndTheDatabaseIdentifier()
        {
            string id;
            // This adapter is made with new rather than Open. Its using closes it, along with its
            // connector, before the second adapter opens the same file.
            using (SQLiteAdapter first = new SQLiteAdapter(this.DatabasePath, null))
            using (IDataStorageConnector connector = first.BeginActions(BeginActionTypes.None))
            {
                id = first.GetConfiguration(connector, "DatabaseIdentifier").Value;
                first.StoreMetadata(connector, "a1", Values("Size", 1L));
            }
            // Guid.Parse throws FormatException unless the stored identifier is a GUID, so this
            // fails the test for any other value.
            Guid.Parse(id);

            SQLiteAdapter second = this.Open();
            using (IDataStorageConnector connector = second.BeginActions(BeginActionTypes.None))
            {
                Assert.Equal(id, second.GetConfiguration(connector, "DatabaseIdentifier").Value);
            }
            Assert.Equal(1L, Read(second, "a1", "Size").AvailableValues["Size"]);
        }

        [Fact]
        public void AVersionRecordThatDisagreesWithTheSchemeVersionIsRefused()
        {
            // Opening and disposing creates the file and its tables. The row below is then added
            // outside the adapter.
            this.Open().Dispose();
            using (System.Data.SQLite.SQLiteConnection connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + this.DatabasePath))
            {
                connection.Open();
                using (DbCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText = "INSERT INTO Configuration (VKey, VValue) VALUES ('Database.Version.Version', '2.0')";
                    cmd.ExecuteNonQuery();
                }
            }
            // Reopening over a version row that disagrees with the scheme version is expected to
            // throw.
            Assert.Throws<GlobalMetadataStoreDatabaseException>(() => new SQLiteAdapter(this.DatabasePath, null));
        }

        [Fact]
        public void ConfigurationIsInsertedUpdatedAndDeletedByKey()
        {
            SQLiteAdapter adapter = this.Open();
            using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
            {
                Assert.Null(adapter.GetConfiguration(connector, "Folder"));
                // The value holds an apostrophe and a backslash, so the round trip checks that
                // both are stored as given.
                adapter.StoreConfiguration(connector, new DBConfiguration { Key = "Folder", Value = "C:\\Ann's" });
                Assert.Equal("C:\\Ann's", adapter.GetConfiguration(connector, "Folder").Value);
                adapter.StoreConfiguration(connector, new DBConfiguration { Key = "Folder", Value = "D:\\" });
                Assert.Equal("D:\\", adapter.GetConfiguration(connector, "Folder").Value);
                adapter.DeleteConfguration(connector, "Folder");
                Assert.Null(adapter.GetConfiguration(connector, "Folder"));
            }
        }

        [Fact]
        public void ConfigurationStoredWithoutAValueIsReadBackAsNull()
        {
            SQLiteAdapter adapter = this.Open();
            using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
            {
                // A key stored with a null value comes back as a record with a null Value. A key
                // never stored comes back as a null record, as seen at the start of the previous
                // test.
                adapter.StoreConfiguration(connector, new DBConfiguration { Key = "Folder", Value = null });
                DBConfiguration read = adapter.GetConfiguration(connector, "Folder");
                Assert.NotNull(read);
                Assert.Null(read.Value);
            }
        }

        [Fact]
        public void ExtractorVersionHistoryKeepsOneRowAndStampsEveryObject()
        {
            SQLiteAdapter adapter = this.Open();
            using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
            {
                DBExtractorVersionHistory read = new DBExtractorVersionHistory();
                // On an empty database there is no history row, so the call reports false.
                Assert.False(adapter.GetExtractorVersionHistory(connector, read));

                adapter.StoreMetadata(connector, "a1", Values("Size", 1L, "ExtractorVersion", 1));
                adapter.StoreMetadata(connector, "b2", Values("Size", 2L));
                adapter.StoreExtractorVersionHistory(connector, new DBExtractorVersionHistory { ExtractorVersion = 3, FixedContent = new byte[] { 1 } });
                // The second store replaces the first. Only one row remains, holding version 4.
                adapter.StoreExtractorVersionHistory(connector, new DBExtractorVersionHistory { ExtractorVersion = 4, FixedContent = new byte[] { 2, 2 } });

                read = new DBExtractorVersionHistory { FixedContent = new byte[0] };
                Assert.True(adapter.GetExtractorVersionHistory(connector, read));
                Assert.Equal(4, read.ExtractorVersion);
                Assert.Equal(new byte[] { 2, 2 }, read.FixedContent);
                using (DbCommand cmd = connector.Connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT COUNT(*) FROM ExtractorVersionHistory";
                    // COUNT(*) comes back as a boxed Int64, so it is compared with 1L rather than
                    // 1.
                    Assert.Equal(1L, cmd.ExecuteScalar());
                }
            }
            // Storing the history also stamped version 4 on every object: on a1, which had 1, and
            // on b2, which had none.
            Assert.Equal(4, Read(adapter, "a1", "ExtractorVersion").AvailableValues["ExtractorVersion"]);
            Assert.Equal(4, Read(adapter, "b2", "ExtractorVersion").AvailableValues["ExtractorVersion"]);
        }

        [Fact]
        public void ObjectsAreMarkedAsDeletedOrRemoved()
        {
            SQLiteAdapter adapter = this.Open();
            using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
            {
                // The apostrophe in "b'2" checks that ids with quotes work in the id list.
                foreach (string id in new[] { "a1", "b'2", "c3" })
                {
                    adapter.StoreMetadata(connector, id, Values("LastChangedIndex", 1L));
                }
                adapter.DeleteMediaObjects(connector, new[] { "a1", "b'2" }, true);
                // true marks a1 and b'2 as deleted and keeps their rows. false removes c3, which
                // is missing from the rows listed below. The empty list that follows is expected
                // not to throw.
                adapter.DeleteMediaObjects(connector, new[] { "c3" }, false);
                adapter.DeleteMediaObjects(connector, new string[0], false);

                // All three rows share LastChangedIndex 1, yet 1 returns only "a1" and 10 returns
                // both. So the argument caps how many ids are returned.
                Assert.Equal(new[] { "a1" }, adapter.GetObjectIdsMarkingAsDeleted(connector, 1));
                Assert.Equal(new[] { "a1", "b'2" }, adapter.GetObjectIdsMarkingAsDeleted(connector, 10).OrderBy(s => s));
                Assert.Empty(adapter.GetMetadataIdsBetween(connector, 0, 10));
                // The keys with null values choose the columns to read, and the string is added to
                // the query as given.
                List<DBMetadata> all = adapter.GetAllMetadataWhere(connector, Values("ObjectId", null, "IsDeleted", null), "ORDER BY ObjectId").ToList();
                Assert.Equal(new object[] { "a1", "b'2" }, all.Select(m => m.AvailableValues["ObjectId"]));
                Assert.All(all, m => Assert.Equal(true, m.AvailableValues["IsDeleted"]));
            }
        }

        [Fact]
        public void QueryAndMetadataStoreErrorsThrowWithTheirKind()
        {
            SQLiteAdapter adapter = this.Open();
            using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
            {
                GlobalMetadataStoreDatabaseException ex = Assert.Throws<GlobalMetadataStoreDatabaseException>(
                    () => adapter.GetMetadata(connector, "a1", Values("NoSuchColumn", null)));
                // A column that does not exist surfaces as FatalError, with the SQLite DbException
                // kept as InnerException.
                Assert.Equal(DBErrorCode.FatalError, ex.ErrorCode);
                Assert.IsAssignableFrom<DbException>(ex.InnerException);

                ex = Assert.Throws<GlobalMetadataStoreDatabaseException>(
                    () => adapter.StoreMetadata(connector, "a1", Values("NoSuchColumn", 1L)));
                Assert.Equal(DBErrorCode.FatalError, ex.ErrorCode);
                // With empty metadata, delete throws InvalidOperationException, while store with
                // empty metadata returns INVALID_ID.
                Assert.Throws<InvalidOperationException>(() => adapter.DeleteMetadata(connector, "a1", new DBMetadata()));
            }
        }
    }
}
