using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Ellemex.Framework.SmmContracts;
using Xunit;

namespace Ellemex.Framework.GlobalThumbnailProvider.Tests
{
    public class ThumbnailStoreTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "gtnp-" + Guid.NewGuid().ToString("N"));
        private static readonly DateTime Modified = new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Utc);

        public ThumbnailStoreTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        private ThumbnailStreamProvider Open()
        {
            return new ThumbnailStreamProvider(Path.Combine(folder, "gmds.db"), new FakeGmds(), new FakePathMapper(), new FakeBroadcast());
        }

        private static byte[] Read(Stream stream)
        {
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
            var bytes = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();

            using (var provider = Open())
            {
                provider.PutThumbnail(id, ThumbnailSize.Small, Modified, new MemoryStream(bytes));
                Assert.Equal(bytes, Read(provider.GetThumbnailStream(new ThumbnailQuery(id, Modified, ThumbnailSize.Small))));
            }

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
                Assert.False(provider.IsThumbnailAlreadyExtracted(new ThumbnailQuery(id, Modified.AddHours(3), ThumbnailSize.Large)));
                Assert.False(provider.IsThumbnailAlreadyExtracted(new ThumbnailQuery(id, Modified, ThumbnailSize.Small)));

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
                provider.PutThumbnail(first, ThumbnailSize.Small, Modified, new MemoryStream(new byte[] { 1 }));
                long before = provider.LastChangeIndex;
                provider.PutThumbnail(second, ThumbnailSize.Small, Modified, new MemoryStream(new byte[] { 2 }));

                var changed = provider.GetChangesBetween(before + 1, provider.LastChangeIndex).ToList();
                Assert.Contains(changed, c => c.LongHash == second.LongHash);
                Assert.DoesNotContain(changed, c => c.LongHash == first.LongHash);
            }
        }

        [Fact]
        public void PutThumbnail_OverTheStorageLimit_IsScaledDownBeforeItIsStored()
        {
            var id = new MediaObjectId(3, "big.jpg");
            byte[] big;
            using (var image = new Bitmap(1600, 1200))
            {
                var random = new Random(5);
                for (int y = 0; y < image.Height; y += 2)
                    for (int x = 0; x < image.Width; x += 2)
                        image.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
                var output = new MemoryStream();
                image.Save(output, ImageFormat.Png);
                big = output.ToArray();
            }
            Assert.True(big.Length > 262144);

            using (var provider = Open())
            {
                provider.PutThumbnail(id, ThumbnailSize.Large, Modified, new MemoryStream(big));
                var stored = Read(provider.GetThumbnailStream(new ThumbnailQuery(id, Modified, ThumbnailSize.Large)));

                Assert.True(stored.Length < 262144);
                using (var thumbnail = new Bitmap(new MemoryStream(stored)))
                    Assert.True(thumbnail.Width <= 320 && thumbnail.Height <= 320);
            }
        }
    }
}
