using System;
using Ellemex.Framework.SmmContracts;
using Xunit;

namespace Ellemex.Framework.SmmContracts.Tests
{
    public class ThumbnailQueryTests
    {
        private static readonly MediaObjectId Id = new MediaObjectId(1, "a.jpg");

        [Fact]
        public void SizesMustBeDistinctAndRunFromLargeToSmall()
        {
            var larger = ThumbnailSize.Small + 1;

            var query = new ThumbnailQuery(Id, DateTime.UtcNow, new[] { larger, ThumbnailSize.Small }, GmdsUpdate.Lazy);

            Assert.Equal(larger, query.FirstSize);
            Assert.Throws<ArgumentException>(() => new ThumbnailQuery(Id, DateTime.UtcNow, new[] { ThumbnailSize.Small, larger }, GmdsUpdate.Lazy));
            Assert.Throws<ArgumentException>(() => new ThumbnailQuery(Id, DateTime.UtcNow, new[] { ThumbnailSize.Small, ThumbnailSize.Small }, GmdsUpdate.Lazy));
            Assert.Throws<ArgumentNullException>(() => new ThumbnailQuery(Id, DateTime.UtcNow, null, GmdsUpdate.Lazy));
        }

        [Fact]
        public void LocalModificationTimeIsTurnedIntoUtc()
        {
            var local = new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Local);

            var query = new ThumbnailQuery(Id, local, ThumbnailSize.Small);

            Assert.Equal(DateTimeKind.Utc, query.FileModificationTimeUtc.Kind);
            Assert.Equal(local.ToUniversalTime(), query.FileModificationTimeUtc);
        }

        [Fact]
        public void ComSizesAreReadBackAsThumbnailSizes()
        {
            var query = new ThumbnailQuery();

            query.ComSizes = new object[] { ThumbnailSize.Small };
            Assert.Equal(ThumbnailSize.Small, query.FirstSize);

            query.ComSizes = null;
            Assert.Throws<InvalidOperationException>(() => query.FirstSize);
        }
    }
}
