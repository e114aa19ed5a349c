/*
 * Checks the comparers. RatedCustomSort and RecentlyModifiedCustomSort read named properties, and
 * CustomSort follows sort descriptions, including dotted paths. Plain test classes serve as items,
 * which shows the comparers find properties by name on any type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Elnolin.Sdk.Helper;
using Xunit;

namespace MediaHub.Sdk.Tests
{
    /// <summary>
    /// The music list orders: by rating (lowest first) and by modification date (newest first), read
    /// from the items' properties by name.
    /// </summary>
    public class CustomSortTests
    {
        /// <summary>
        /// Carries the Rating and FileModificationTime properties the two named sorts read.
        /// </summary>
        public class Item
        {
            public string Name { get; set; }

            public int Rating { get; set; }

            public DateTime FileModificationTime { get; set; }
        }

        /// <summary>
        /// Has no Rating, to show what the rated sort does when one side lacks it.
        /// </summary>
        public class Unrated
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// Album may be null, which stops the dotted path Album.Name part way.
        /// </summary>
        public class Track
        {
            public Item Album { get; set; }
        }

        [Fact]
        public void RatedSort_OrdersByRating_LowestFirst()
        {
            var items = new List<Item>
            {
                new Item { Name = "five", Rating = 5 },
                new Item { Name = "three", Rating = 3 },
                new Item { Name = "four", Rating = 4 }
            };

            // Comparing by rating ascending gives the order 3, 4, 5.
            items.Sort(new RatedCustomSort().Compare);

            Assert.Equal(new[] { "three", "four", "five" }, items.Select(item => item.Name));
        }

        [Fact]
        public void RatedSort_ItemWithoutARating_ComparesEqual()
        {
            // A missing Rating on either side makes the comparer return 0, leaving the pair
            // unordered.
            Assert.Equal(0, new RatedCustomSort().Compare(new Item { Rating = 4 }, new Unrated()));
        }

        [Fact]
        public void DottedPath_WithNullOnTheWay_SortsTheNullAfterTheValues()
        {
            var sort = new CustomSort(new SortDescriptionCollection { new SortDescription("Album.Name", ListSortDirection.Ascending) });
            var items = new List<Track> { new Track(), new Track { Album = new Item { Name = "b" } }, new Track { Album = new Item { Name = "a" } } };

            items.Sort(sort.Compare);

            // Names sort ascending, and the track whose Album is null sorts last.
            Assert.Equal(new[] { "a", "b", null }, items.Select(item => item.Album == null ? null : item.Album.Name));
        }

        [Fact]
        public void RecentlyModifiedSort_OrdersByModificationTime_NewestFirst()
        {
            var items = new List<Item>
            {
                new Item { Name = "old", FileModificationTime = new DateTime(2020, 1, 1) },
                new Item { Name = "new", FileModificationTime = new DateTime(2024, 1, 1) },
                new Item { Name = "mid", FileModificationTime = new DateTime(2022, 1, 1) }
            };

            // Later modification times come first, the opposite direction to the rated sort.
            items.Sort(new RecentlyModifiedCustomSort().Compare);

            Assert.Equal(new[] { "new", "mid", "old" }, items.Select(item => item.Name));
        }
    }
}
