/*
 * Checks GlobalMetadataStoreCore on its own database file in a fresh temporary folder. Metadata is
 * keyed by MediaObjectId and a file modification time, alongside change indexes, deleted keys,
 * per-property storage files and id changes. Put wraps a single-key store, so a test can build up
 * an object's metadata one key at a time.
 */
using System;
using System.IO;
using System.Linq;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Xunit;

namespace Ellemex.Framework.GlobalMetadataStore.Tests
{
    public class GlobalMetadataStoreCoreTests : IDisposable
    {
        private static readonly DateTime Modified = new DateTime(2021, 3, 4, 5, 6, 7, DateTimeKind.Utc);
        private static readonly IPropertyKey Title = PropertyKeyFactory.Create(PredefinedPropertyKey.Title);
        private static readonly IPropertyKey Rating = PropertyKeyFactory.Create(PredefinedPropertyKey.Rating);
        private readonly string folder = Path.Combine(Path.GetTempPath(), "gmdscore-" + Guid.NewGuid().ToString("N"));
        private readonly GlobalMetadataStoreCore store;

        public GlobalMetadataStoreCoreTests()
        {
            store = new GlobalMetadataStoreCore(Path.Combine(folder, "smm_gmds.db"), null);
        }

        public void Dispose()
        {
            store.Dispose();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Each call starts from empty metadata holding one key and the given modification time. A
        /// second Put for the same version adds to what is stored rather than replacing it, as the
        /// first test shows.
        /// </summary>
        private void Put(MediaObjectId id, DateTime modified, IPropertyKey key, object value)
        {
            var metadata = store.CreateEmptyObjectMetadata();
            ((PropertyContainer)metadata.GeneralMetadata).SetObject(key, value);
            metadata.ExtractionInfo.FileModificationTime = modified;
            store.Store(id, metadata);
        }

        [Fact]
        public void Store_IsReadBackForItsFileVersion_AddsToIt_AndIsReplacedByANewerVersion()
        {
            var id = new MediaObjectId(3, "beach.jpg");
            Put(id, Modified, Title, "Beach");
            Put(id, Modified, Rating, 4.5);

            // A null key list returns every stored key, while a list returns only those keys.
            var read = store.GetMetadata(id, Modified, null);
            Assert.Equal("Beach", read.GeneralMetadata.GetString(Title));
            Assert.Equal(4.5, read.GeneralMetadata.TryGetObject(Rating));
            Assert.False(store.GetMetadata(id, Modified, new[] { Title }).GeneralMetadata.HasProperty(Rating));
            // A time even one second off the stored one finds nothing.
            Assert.Null(store.GetMetadata(id, Modified.AddSeconds(1), null));

            // Storing under a newer modification time replaces the older version entirely, so
            // Title is gone and only the new Rating remains.
            Put(id, Modified.AddDays(1), Rating, 2.0);
            var newer = store.GetMetadata(id, Modified.AddDays(1), null);
            Assert.False(newer.GeneralMetadata.HasProperty(Title));
            Assert.Equal(2.0, newer.GeneralMetadata.TryGetObject(Rating));
        }

        [Fact]
        public void EachStore_TakesTheNextChangeIndex_AndIsListedForItsRange()
        {
            var first = new MediaObjectId(1, "a.jpg");
            var second = new MediaObjectId(1, "b.jpg");
            Put(first, Modified, Title, "a");
            long afterFirst = store.LastChangeIndex;
            Put(second, Modified, Title, "b");

            // Each store advances LastChangeIndex by exactly one. The range from afterFirst to the
            // last index lists only the second id, so the lower bound is excluded.
            Assert.Equal(afterFirst + 1, store.LastChangeIndex);
            Assert.Equal(new[] { second }, store.GetChangedObjectIds(afterFirst, store.LastChangeIndex));
        }

        [Fact]
        public void DeletedKeys_AreRemovedFromTheStoredMetadata()
        {
            var id = new MediaObjectId(2, "song.mp3");
            Put(id, Modified, Title, "Song");
            // An empty key list still returns the metadata object. Adding Title to its DeletedKeys
            // and storing it removes Title.
            var metadata = (ObjectMetadata)store.GetMetadata(id, Modified, new IPropertyKey[0]);
            metadata.DeletedKeys.Add(Title);
            store.Store(id, metadata);

            Assert.False(store.GetMetadata(id, Modified, null).GeneralMetadata.HasProperty(Title));
        }

        [Fact]
        public void AFileOfAProperty_CountsOnlyOnceItIsMarkedAndPresent()
        {
            var id = new MediaObjectId(4, "clip.mp4");
            var key = PropertyKeyFactory.CreateFromCustomKey("Thumb:Large");
            // The storage file is written straight to disk, yet GetFile returns null until
            // SetFileChanged records it for that modification time. It still returns null for any
            // other time.
            string file = store.GetStorageFile(id, key).FindUri().LocalPath;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new byte[] { 1 });
            Assert.Null(store.GetFile(id, key, Modified));

            store.SetFileChanged(id, key, Modified, PropertySource.MediaAgent);
            Assert.Equal(file, store.GetFile(id, key, Modified).FindUri().LocalPath);
            Assert.Null(store.GetFile(id, key, Modified.AddHours(1)));
        }

        [Fact]
        public void ApplyChanges_MovesTheMetadataToTheNewId()
        {
            var oldId = new MediaObjectId(5, "old.jpg");
            var newId = new MediaObjectId(6, "new.jpg");
            Put(oldId, Modified, Title, "Kept");

            // After the change is applied, the old id has nothing and the new id carries the same
            // metadata.
            store.ApplyChanges(new[] { new MediaObjectIdChange { OldValue = oldId, NewValue = newId, Timestamp = DateTime.UtcNow } });

            Assert.Null(store.GetMetadata(oldId, Modified, null));
            Assert.Equal("Kept", store.GetMetadata(newId, Modified, null).GeneralMetadata.GetString(Title));
        }
    }
}
