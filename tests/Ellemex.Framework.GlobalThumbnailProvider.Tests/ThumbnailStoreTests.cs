/*
 * Exercises the thumbnail stream provider against real stores kept in a temporary folder made for
 * each test. Thumbnails written with PutThumbnail are read back, checked for existence by size and
 * modification time, removed with Delete, and found through the change index. The StreamAdapter
 * copy is checked on its own. Open builds a provider over new store objects on every call, and
 * Keep records each disposable so Dispose can release them in reverse order before deleting the
 * folder. The databases live in that folder, so a second Open in the same test sees what the first
 * one wrote.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Ellemex.Framework.GlobalMetadataStore;
using Ellemex.Framework.ObjectIdPathMapper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Xunit;

namespace Ellemex.Framework.GlobalThumbnailProvider.Tests
{
    public class ThumbnailStoreTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each test instance keeps repeated or parallel runs from sharing
        /// databases; the "N" format gives 32 hex digits with no hyphens.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "gtnp-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A fixed UTC time lets a query match the stored modification time exactly, and an offset
        /// from it is used to miss.
        /// </summary>
        private static readonly DateTime Modified = new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Utc);
        private readonly List<IDisposable> opened = new List<IDisposable>();
        /// <summary>
        /// Set by Open so a test can seed the same metadata store the provider uses; after a second
        /// Open it points at the newer store.
        /// </summary>
        private GlobalMetadataStoreCore gmds;

        public ThumbnailStoreTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Reversing disposes the latest objects first: the IPC channel, then the path mapper,
            // then the metadata store, the reverse of the order Open made them.
            opened.Reverse();
            opened.ForEach(item => item.Dispose());
            // Deleting can still fail with an IOException while a database file is held open; the
            // failure is swallowed so cleanup does not hide the test's own result.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        // What the MEF host hands the provider: the metadata store and the path mapper on their
        // databases in the test folder, and the processes' message channel.
        private ThumbnailStreamProvider Open()
        {
            string gmdsPath = Path.Combine(folder, "gmds.db");
            // The database path goes to the provider as well as the store object built on it.
            gmds = Keep(new GlobalMetadataStoreCore(gmdsPath, null));
            var pathMapper = Keep(new PathMapper(Path.Combine(folder, "PathMapper.db"), null));
            // A new random channel GUID keeps this test's broadcasts apart from other tests and
            // processes.
            var ipc = Keep(new SimpleIpc(Guid.NewGuid(), 1));
            return new ThumbnailStreamProvider(gmdsPath, gmds, pathMapper, ipc);
        }

        /// <summary>
        /// Registers a disposable for Dispose and hands it back, so creating and registering stay
        /// one expression.
        /// </summary>
        private T Keep<T>(T item) where T : IDisposable
        {
            opened.Add(item);
            return item;
        }

        private static byte[] Read(Stream stream)
        {
            // The using takes ownership of the passed stream and disposes it after copying, so
            // callers can pass the provider's stream inline.
            using (stream)
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        [Fact]
        public void PutThumbnail_IsReturnedByQuery_AndKeptAcrossReopen()
        {
            var id = new MediaObjectId(7, "holiday.jpg");
            // 5000 bytes of i * 7 cut to a byte, for example i = 40 gives 280, stored as 24. A
            // partial or reordered read would fail the comparison.
            var bytes = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();

            using (var provider = Open())
            {
                provider.PutThumbnail(id, ThumbnailSize.Small, Modified, new MemoryStream(bytes));
                Assert.Equal(bytes, Read(provider.GetThumbnailStream(new ThumbnailQuery(id, Modified, ThumbnailSize.Small))));
            }

            // The second Open makes new store objects on the same database files, so the thumbnail
            // must have been persisted, not only held by the first provider.
            using (var provider = Open())
            {
                Assert.Equal(bytes, Read(provider.GetThumbnailStream(new ThumbnailQuery(id, Modified, ThumbnailSize.Small))));
            }
        }

        [Fact]
        public void StoredThumbnail_CountsOnlyForItsSizeAndModificationTime_AndGoesWithDelete()
        {
            var id = new MediaObjectId(7, "clip.mp4");
            using (var provider = Open())
            {
                provider.PutThumbnail(id, ThumbnailSize.Large, Modified, new MemoryStream(new byte[] { 1, 2, 3 }));

                Assert.True(provider.IsThumbnailAlreadyExtracted(new ThumbnailQuery(id, Modified, ThumbnailSize.Large)));
                // The same id and size with a modification time three hours later counts as not
                // extracted, so a changed file needs a new thumbnail.
                Assert.False(provider.IsThumbnailAlreadyExtracted(new ThumbnailQuery(id, Modified.AddHours(3), ThumbnailSize.Large)));
                Assert.False(provider.IsThumbnailAlreadyExtracted(new ThumbnailQuery(id, Modified, ThumbnailSize.Small)));

                // Delete takes only the id, and afterwards the Large thumbnail no longer counts.
                provider.Delete(id);
                Assert.False(provider.IsThumbnailAlreadyExtracted(new ThumbnailQuery(id, Modified, ThumbnailSize.Large)));
            }
        }

        [Fact]
        public void PutThumbnail_IsListedAmongTheChanges()
        {
            var first = new MediaObjectId(1, "a.jpg");
            var second = new MediaObjectId(1, "b.jpg");
            using (var provider = Open())
            {
                // The objects are in the metadata store, as the library's scan puts them there.
                foreach (var id in new[] { first, second })
                {
                    var metadata = gmds.CreateEmptyObjectMetadata();
                    // The stored modification time equals the one later given to PutThumbnail.
                    metadata.ExtractionInfo.FileModificationTime = Modified;
                    gmds.Store(id, metadata);
                }
                provider.PutThumbnail(first, ThumbnailSize.Small, Modified, new MemoryStream(new byte[] { 1 }));
                // The index is read after the first put and before the second, so the range
                // checked below covers only the second put.
                long before = provider.LastChangeIndex;
                provider.PutThumbnail(second, ThumbnailSize.Small, Modified, new MemoryStream(new byte[] { 2 }));

                // Changes at or before the lower bound are left out: the second id must appear and
                // the first must not.
                var changed = provider.GetChangesBetween(before, provider.LastChangeIndex).ToList();
                Assert.Contains(changed, c => c.LongHash == second.LongHash);
                Assert.DoesNotContain(changed, c => c.LongHash == first.LongHash);
            }
        }

        [Fact]
        public void StreamAdapterCopyTo_FromAShorterSource_LeavesTheTargetAsLongAsTheBytesCopied()
        {
            var target = new MemoryStream();
            using (var source = new StreamAdapter(new MemoryStream(new byte[] { 1, 2, 3 })))
            using (var destination = new StreamAdapter(target, false))
            {
                source.CopyTo(destination, 10, IntPtr.Zero, IntPtr.Zero);
            }

            // The copy asked for 10 bytes from a 3-byte source, yet the target must hold exactly
            // the three bytes read, not padding up to the count asked.
            Assert.Equal(new byte[] { 1, 2, 3 }, target.ToArray());
        }
    }
}
