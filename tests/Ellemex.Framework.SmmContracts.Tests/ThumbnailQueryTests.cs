/*
 * Checks the rules ThumbnailQuery keeps on its inputs. The size list must be non-null, strictly
 * descending and free of repeats. The modification time is stored in UTC. Sizes set through the
 * object array ComSizes are read back as ThumbnailSize. It also pins the ThumbnailSize enum
 * layout: reordering or inserting members between Pico16x12 and Large320x240, or moving the Small
 * and Large aliases, breaks these tests.
 */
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
            // By the ordering pinned in ExtractedSizesGrowOneStepAtATime, Small + 1 is
            // Large320x240.
            var larger = ThumbnailSize.Small + 1;

            var query = new ThumbnailQuery(Id, DateTime.UtcNow, new[] { larger, ThumbnailSize.Small }, GmdsUpdate.Lazy);

            // FirstSize is the first entry of the list, which the descending rule makes the
            // largest requested size.
            Assert.Equal(larger, query.FirstSize);
            // Ascending order and a repeated size both give ArgumentException, while a null list
            // gives ArgumentNullException instead.
            Assert.Throws<ArgumentException>(() => new ThumbnailQuery(Id, DateTime.UtcNow, new[] { ThumbnailSize.Small, larger }, GmdsUpdate.Lazy));
            Assert.Throws<ArgumentException>(() => new ThumbnailQuery(Id, DateTime.UtcNow, new[] { ThumbnailSize.Small, ThumbnailSize.Small }, GmdsUpdate.Lazy));
            Assert.Throws<ArgumentNullException>(() => new ThumbnailQuery(Id, DateTime.UtcNow, null, GmdsUpdate.Lazy));
        }

        [Fact]
        public void ExtractedSizesGrowOneStepAtATime()
        {
            // The thumbnail store walks from its size down one enum step at a time to S128x128;
            // every step it passes must be an extracted size.
            var sizes = new[] { ThumbnailSize.Pico16x12, ThumbnailSize.Nano32x24, ThumbnailSize.Micro64x48, ThumbnailSize.Mini80x60, ThumbnailSize.S128x128, ThumbnailSize.Small160x120, ThumbnailSize.Large320x240 };
            for (int i = 1; i < sizes.Length; i++)
            {
                // Each member is exactly one enum step above the previous one; for example,
                // Nano32x24 equals Pico16x12 + 1.
                Assert.Equal(sizes[i - 1], sizes[i] - 1);
            }
            // Large and Small are aliases sharing the values of the named sizes, so code using
            // either name gets the same step.
            Assert.Equal(ThumbnailSize.Large320x240, ThumbnailSize.Large);
            Assert.Equal(ThumbnailSize.Small160x120, ThumbnailSize.Small);
        }

        [Fact]
        public void LocalModificationTimeIsTurnedIntoUtc()
        {
            var local = new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Local);

            // The three-argument constructor takes a single size in place of a list.
            var query = new ThumbnailQuery(Id, local, ThumbnailSize.Small);

            Assert.Equal(DateTimeKind.Utc, query.FileModificationTimeUtc.Kind);
            // The instant is kept and only the Kind changes: the local noon is shifted by the
            // machine's UTC offset at that time.
            Assert.Equal(local.ToUniversalTime(), query.FileModificationTimeUtc);
        }

        [Fact]
        public void ComSizesAreReadBackAsThumbnailSizes()
        {
            var query = new ThumbnailQuery();

            // ComSizes holds boxed values in an object array, and FirstSize unboxes its first
            // element as ThumbnailSize.
            query.ComSizes = new object[] { ThumbnailSize.Small };
            Assert.Equal(ThumbnailSize.Small, query.FirstSize);

            query.ComSizes = null;
            // With no sizes, FirstSize throws InvalidOperationException instead of returning a
            // default size.
            Assert.Throws<InvalidOperationException>(() => query.FirstSize);
        }
    }
}
