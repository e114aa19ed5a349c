/*
 * Keeps media-object metadata, along with per-property files and configuration values, behind one
 * adapter connection, and serializes every access on one lock. Stores read the current row in a
 * transaction, merge the new metadata onto it and write it back. Each write draws a new change
 * index from a counter kept as a configuration value, so change queries can find what was touched.
 * Renames move both the row and the object's file folder, and leave a stamped tombstone under the
 * old id. Readers get nothing when the recorded file modification time differs from the one they
 * ask for.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// The Global Metadata Store: the metadata of every media object in one MediaObject row of the
    /// SQLite database (through SQLiteAdapter), the files kept for the objects' properties
    /// (thumbnails) in a folder beside the database, and the configuration values. Every store
    /// gives the row the next change index, so readers can ask what changed between two indexes.
    /// A row holds the metadata of one file version (its modification time); a store for the same
    /// version adds to it, a store for another version replaces it.
    /// </summary>
    [Export(typeof(IGlobalMetadataStore))]
    public class GlobalMetadataStoreCore : IGlobalMetadataStore, IDisposable
    {
        /// <summary>
        /// The database's name in the shared data folder, where it is kept unless a path is configured.
        /// </summary>
        public const string DatabaseFileName = "smm_gmds.db";

        /// <summary>
        /// A configuration key that holds the last change index handed out, stored as an
        /// invariant-culture number string.
        /// </summary>
        private const string LastChangeIndexKey = "Gmds.LastChangeIndex";
        private const string FilesFolderName = "GmdsFiles";

        /// <summary>
        /// A single lock guards every public operation. SetFileChanged holds it while calling
        /// GetMetadata and Store, which lock again; Monitor is re-entrant, so that
        /// read-modify-write runs without another caller interleaving.
        /// </summary>
        private readonly object sync = new object();
        private readonly IDataStorageAdapter adapter;
        private readonly string filesFolder;

        [ImportingConstructor]
        public GlobalMetadataStoreCore([Import("SmmConfiguration.GmdsDatabasePath", AllowDefault = true)] string databasePath, [Import(AllowDefault = true)] ISimpleIpc messenger)
        {
            // A null or empty configured path falls back to the shared data folder.
            if (string.IsNullOrEmpty(databasePath))
            {
                databasePath = Path.Combine(DefaultSettings.BaseDirectoryForSharedData, DatabaseFileName);
            }
            // Made absolute so the files folder below is resolved beside the database, not
            // relative to the current directory.
            databasePath = Path.GetFullPath(databasePath);
            this.adapter = new SQLiteAdapter(databasePath, messenger);
            this.filesFolder = Path.Combine(Path.GetDirectoryName(databasePath), FilesFolderName);
        }

        public long LastChangeIndex
        {
            get
            {
                lock (sync)
                {
                    using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
                    {
                        // Returns 0 while no index has been handed out yet.
                        return ReadLastChangeIndex(connector);
                    }
                }
            }
        }

        public IObjectMetadata GetMetadata(IMediaObjectId objectId, DateTime fileModificationTime, IEnumerable<IPropertyKey> keySet)
        {
            if (objectId == null)
            {
                throw new ArgumentNullException("objectId");
            }
            lock (sync)
            {
                using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
                {
                    // The key set is copied into a list, and null is passed through as null.
                    ObjectMetadata metadata = ReadMetadata(connector, IdOf(objectId), keySet == null ? null : keySet.ToList());
                    // A row for another file version counts as missing. For example, metadata
                    // stored with modification time T1 gives null when asked for with T2.
                    if (metadata == null || metadata.ExtractionInfo.FileModificationTime != fileModificationTime)
                    {
                        return null;
                    }
                    return metadata;
                }
            }
        }

        public IObjectMetadata CreateEmptyObjectMetadata()
        {
            return new ObjectMetadata();
        }

        public void Store(IMediaObjectId objectId, IObjectMetadata metadata)
        {
            if (objectId == null)
            {
                throw new ArgumentNullException("objectId");
            }
            if (metadata == null)
            {
                throw new ArgumentNullException("metadata");
            }
            lock (sync)
            {
                // The read, the merge and the write, including the change-index increment, all run
                // on one transactional connector.
                using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.StartTransaction))
                {
                    string id = IdOf(objectId);
                    // The row is read with no key set so that the merge starts from all of its
                    // properties.
                    ObjectMetadata stored = ReadMetadata(connector, id, null);
                    // For example, if the stored row is at T1 with A and B, a store at T1 with B'
                    // and C leaves A, B' and C. A store at T2 with just C leaves only C.
                    ObjectMetadata merged = stored != null && stored.ExtractionInfo.FileModificationTime == metadata.ExtractionInfo.FileModificationTime
                        ? stored
                        : new ObjectMetadata();
                    Merge(merged, metadata);
                    WriteMetadata(connector, id, merged);
                    // Set only after the write has returned. An exception before this point leaves
                    // the flag unset.
                    connector.NeededToCommit = true;
                }
            }
        }

        public IGlobalMetadataStoreWriter GetGmdsWriter(int timeoutSeconds)
        {
            return new GlobalMetadataStoreWriter(this, timeoutSeconds);
        }

        public IMediaPath GetStorageFile(IMediaObjectId objectId, IPropertyKey key)
        {
            // Only builds the path; it neither checks that the file exists nor creates its folder.
            return new MediaPath(StorageFileName(objectId, key), false);
        }

        public IMediaPath GetFile(IMediaObjectId objectId, IPropertyKey key, DateTime fileModificationTime)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            // Asks for just this key and for the given file version, so a file kept for an older
            // version is not returned.
            IObjectMetadata metadata = GetMetadata(objectId, fileModificationTime, new[] { key });
            if (metadata == null || !metadata.GeneralMetadata.HasProperty(key))
            {
                return null;
            }
            string fileName = StorageFileName(objectId, key);
            // Both checks must pass: metadata must exist for this version with the key, and the
            // file must be on disk.
            return File.Exists(fileName) ? new MediaPath(fileName, false) : null;
        }

        public void SetFileChanged(IMediaObjectId objectId, IPropertyKey key, DateTime fileModificationTime, PropertySource source)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            lock (sync)
            {
                // With no metadata for this version, it starts from empty metadata. Store will
                // then replace the older row instead of merging into it.
                IObjectMetadata metadata = GetMetadata(objectId, fileModificationTime, null) ?? CreateEmptyObjectMetadata();
                if (!metadata.GeneralMetadata.HasProperty(key))
                {
                    // An empty string acts as a placeholder, so that HasProperty is true and
                    // GetFile will hand out the file.
                    metadata.GeneralMetadata.SetString(key, string.Empty);
                }
                metadata.ExtractionInfo.FileModificationTime = fileModificationTime;
                metadata.ExtractionInfo.SetPropertySourceType(key, source);
                Store(objectId, metadata);
            }
        }

        public IEnumerable<MediaObjectId> GetChangedObjectIds(long start, long end)
        {
            lock (sync)
            {
                using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
                {
                    // ToList runs the query before the connector is disposed, so callers never
                    // enumerate over a closed connector.
                    return adapter.GetMetadataIdsBetween(connector, start, end).Select(id => new MediaObjectId(id)).ToList();
                }
            }
        }

        public string GetConfiguration(string key)
        {
            lock (sync)
            {
                using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
                {
                    DBConfiguration configuration = adapter.GetConfiguration(connector, key);
                    return configuration == null ? null : configuration.Value;
                }
            }
        }

        public void SetConfiguration(string key, string value)
        {
            lock (sync)
            {
                // Configuration writes run without a transaction, unlike Store.
                using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.None))
                {
                    adapter.StoreConfiguration(connector, new DBConfiguration { Key = key, Value = value });
                }
            }
        }

        /// <summary>
        /// Moves the metadata (and the kept files) of each old id to its new id, for objects whose
        /// id changed (renamed, moved to another folder or volume). An old id without metadata is
        /// skipped.
        /// </summary>
        public void ApplyChanges(IEnumerable<IMediaObjectIdChange> changes)
        {
            if (changes == null)
            {
                throw new ArgumentNullException("changes");
            }
            lock (sync)
            {
                // Changes with a null side, or whose old and new ids are equal, are dropped.
                foreach (var change in changes.Where(c => c.OldValue != null && c.NewValue != null && !c.OldValue.Equals(c.NewValue)))
                {
                    using (IDataStorageConnector connector = adapter.BeginActions(BeginActionTypes.StartTransaction))
                    {
                        string oldId = IdOf(change.OldValue);
                        ObjectMetadata metadata = ReadMetadata(connector, oldId, null);
                        if (metadata == null)
                        {
                            // The connector is disposed without NeededToCommit. Skipping the rest
                            // of the loop body also leaves the file folder untouched.
                            continue;
                        }
                        // The new row takes change index n+1, and the tombstone below takes n+2,
                        // so both ids appear in a change query.
                        WriteMetadata(connector, IdOf(change.NewValue), metadata);
                        var tombstone = new DBMetadata();
                        tombstone.AvailableValues["LastChangedIndex"] = NextChangeIndex(connector);
                        // The old id is deleted with a tombstone that carries its own change
                        // index.
                        adapter.DeleteMetadata(connector, oldId, tombstone);
                        connector.NeededToCommit = true;
                    }

                    string oldFolder = ObjectFolder(change.OldValue);
                    string newFolder = ObjectFolder(change.NewValue);
                    // An existing target folder is never overwritten; in that case the old folder
                    // stays where it is.
                    if (Directory.Exists(oldFolder) && !Directory.Exists(newFolder))
                    {
                        // Creates the hash bucket folder, which Directory.Move needs as the
                        // destination parent.
                        Directory.CreateDirectory(Path.GetDirectoryName(newFolder));
                        Directory.Move(oldFolder, newFolder);
                    }
                }
            }
        }

        public void Dispose()
        {
            adapter.Dispose();
        }

        private static string IdOf(IMediaObjectId objectId)
        {
            // A foreign IMediaObjectId implementation is rebuilt as MediaObjectId, so that the
            // same object always gives the same key string.
            return (objectId as MediaObjectId ?? new MediaObjectId(objectId.FolderId, objectId.BaseName, objectId.IsNewWifiDevice)).ToString();
        }

        /// <summary>
        /// The folder of the object's kept files: one of 256 folders picked by the id's hash, then
        /// one folder per object, named by its escaped id.
        /// </summary>
        private string ObjectFolder(IMediaObjectId objectId)
        {
            if (objectId == null)
            {
                throw new ArgumentNullException("objectId");
            }
            var id = objectId as MediaObjectId ?? new MediaObjectId(objectId.FolderId, objectId.BaseName, objectId.IsNewWifiDevice);
            // The hash is cast to uint so the remainder is never negative. For example, a hash of
            // -1 becomes 4294967295, and 4294967295 % 256 is 255, which gives "ff". Buckets run
            // from "00" to "ff".
            string bucket = ((uint)id.FileStoreDistributionHash % 256).ToString("x2", System.Globalization.CultureInfo.InvariantCulture);
            // Escaping keeps the id to a single path segment, even when it contains separators.
            return Path.Combine(filesFolder, bucket, Uri.EscapeDataString(id.ToString()));
        }

        private string StorageFileName(IMediaObjectId objectId, IPropertyKey key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            // The escaped key becomes the file name inside the object's folder.
            return Path.Combine(ObjectFolder(objectId), Uri.EscapeDataString(key.ToString()));
        }

        private static void Merge(ObjectMetadata target, IObjectMetadata source)
        {
            // Only metadata built by CreateEmptyObjectMetadata, or read from this store, carries
            // PropertyContainer, so anything else is rejected.
            var general = source.GeneralMetadata as PropertyContainer;
            if (general == null)
            {
                throw new ArgumentException("The metadata was not made by the metadata store.", "source");
            }
            var targetGeneral = (PropertyContainer)target.GeneralMetadata;
            // General properties overwrite one key at a time, and keys the source lacks keep their
            // stored values.
            foreach (var key in general.Keys)
            {
                targetGeneral.SetObject(key, general.TryGetObject(key));
            }
            // Streams are replaced all together, and only when the source has some. A source with
            // zero streams keeps the stored ones.
            if (source.StreamCount > 0)
            {
                target.ClearStreams();
                for (int i = 0; i < source.StreamCount; i++)
                {
                    var stream = (PropertyContainer)source.GetStreamMetadata(i);
                    var targetStream = target.AddStream();
                    foreach (var key in stream.Keys)
                    {
                        targetStream.SetObject(key, stream.TryGetObject(key));
                    }
                }
            }
            var sourceObject = source as ObjectMetadata;
            var targetInfo = (ExtractionInfo)target.ExtractionInfo;
            if (sourceObject != null)
            {
                // Deletions are applied after the copy, so a key that is both set and deleted ends
                // up removed, together with its source type.
                foreach (var key in sourceObject.DeletedKeys)
                {
                    targetGeneral.Remove(key);
                    targetInfo.SourceTypes.Remove(key);
                }
                foreach (var pair in ((ExtractionInfo)sourceObject.ExtractionInfo).SourceTypes)
                {
                    targetInfo.SetPropertySourceType(pair.Key, pair.Value);
                }
            }
            // The poisoned flag and the file version always come from the source, never from the
            // stored row.
            targetInfo.IsPoisoned = source.ExtractionInfo.IsPoisoned;
            targetInfo.FileModificationTime = source.ExtractionInfo.FileModificationTime;
        }

        /// <summary>
        /// The object's stored metadata (null when none or deleted); with a key set, only those properties.
        /// </summary>
        private ObjectMetadata ReadMetadata(IDataStorageConnector connector, string id, ICollection<IPropertyKey> keySet)
        {
            var row = new DBMetadata();
            // Each column to fetch is requested by adding it with a null value, which the adapter
            // fills in.
            foreach (var column in new[] { "Metadata", "FileModificationTime", "IsPoisoned", "SourceTypes", "IsDeleted" })
            {
                row.AvailableValues[column] = null;
            }
            if (!adapter.GetMetadata(connector, id, row))
            {
                return null;
            }
            object isDeleted;
            // A tombstone left by ApplyChanges reads as no metadata.
            if (row.AvailableValues.TryGetValue("IsDeleted", out isDeleted) && (bool)isDeleted)
            {
                return null;
            }
            var metadata = new ObjectMetadata();
            var extractionInfo = (ExtractionInfo)metadata.ExtractionInfo;
            object value;
            if (row.AvailableValues.TryGetValue("FileModificationTime", out value))
            {
                extractionInfo.FileModificationTime = (DateTime)value;
            }
            if (row.AvailableValues.TryGetValue("IsPoisoned", out value))
            {
                extractionInfo.IsPoisoned = (bool)value;
            }
            MetadataSerializer.ReadProperties(row.Metadata, metadata, keySet);
            MetadataSerializer.ReadSourceTypes(row.SourceTypes, extractionInfo);
            return metadata;
        }

        private void WriteMetadata(IDataStorageConnector connector, string id, ObjectMetadata metadata)
        {
            var streams = new List<PropertyContainer>();
            for (int i = 0; i < metadata.StreamCount; i++)
            {
                streams.Add((PropertyContainer)metadata.GetStreamMetadata(i));
            }
            var row = new DBMetadata();
            // General properties and all streams are serialized into one Metadata column.
            row.AvailableValues["Metadata"] = MetadataSerializer.WriteProperties((PropertyContainer)metadata.GeneralMetadata, streams);
            row.AvailableValues["FileModificationTime"] = metadata.ExtractionInfo.FileModificationTime;
            row.AvailableValues["IsPoisoned"] = metadata.ExtractionInfo.IsPoisoned;
            row.AvailableValues["SourceTypes"] = MetadataSerializer.WriteSourceTypes(((ExtractionInfo)metadata.ExtractionInfo).SourceTypes);
            // Clears any tombstone, so an id that was deleted earlier can be stored again.
            row.AvailableValues["IsDeleted"] = false;
            // Every write draws a fresh index, even when nothing in the row changed.
            row.AvailableValues["LastChangedIndex"] = NextChangeIndex(connector);
            adapter.StoreMetadata(connector, id, row);
        }

        private long ReadLastChangeIndex(IDataStorageConnector connector)
        {
            DBConfiguration configuration = adapter.GetConfiguration(connector, LastChangeIndexKey);
            return configuration == null ? 0 : long.Parse(configuration.Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private long NextChangeIndex(IDataStorageConnector connector)
        {
            // Read and increment go through the caller's connector. Under the lock and within a
            // transaction, no two writes get the same index. The first call returns 1.
            long next = ReadLastChangeIndex(connector) + 1;
            adapter.StoreConfiguration(connector, new DBConfiguration { Key = LastChangeIndexKey, Value = next.ToString(System.Globalization.CultureInfo.InvariantCulture) });
            return next;
        }
    }
}
