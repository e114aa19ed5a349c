using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Threading;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Thumbnail cache of lru algorithm.
    /// </summary>
    /// <typeparam name="TThumbnailCacheKey">The type of the key is string or long type.</typeparam>
    public class ThumbnailCache<TThumbnailCacheKey>
    {
        /// <summary>
        /// Current cache size.
        /// </summary>
        private int currentCacheSize = 0;

        /// <summary>
        /// The max size of the cache.
        /// </summary>
        private long MaxCacheSize = 0;

        /// <summary>
        /// The default chunk size of small
        /// </summary>
        private const int DefaultSmallChunkSize = 1;

        /// <summary>
        /// Internal cache container.
        /// </summary>
        private ConcurrentDictionary<TThumbnailCacheKey, ThumbnailCacheItem> cache = new ConcurrentDictionary<TThumbnailCacheKey, ThumbnailCacheItem>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbnailCache&lt;TThumbnailCacheKey&gt;"/> class.
        /// </summary>
        /// <param name="maxSize">Max size of the cache. Note: The unit is MB.</param>
        public ThumbnailCache(long maxSize)
        {
            // Converts megabytes to bytes by shifting 20 bits; for example 64 becomes 67108864.
            this.MaxCacheSize = maxSize << 20;
        }

        /// <summary>
        /// Adds the specified item to cache.
        /// </summary>
        /// <param name="key">The key of the item.</param>
        /// <param name="thumbnail">The thumbnail of the item.</param>
        /// <returns>True if add successfully; fasle if nothing update.</returns>
        public bool Add(TThumbnailCacheKey key, ImageSource thumbnail)
        {
            // A null image is rejected so every stored item has a thumbnail whose size can be
            // taken.
            if (thumbnail == null)
            {
                return false;
            }

            ThumbnailCacheItem cacheItem = new ThumbnailCacheItem()
            {
                Key = key,
                Thumbnail = thumbnail,
                LastAccessTime = DateTime.Now
            };

            // An existing key is not replaced; the call returns false and the old image and its
            // access time stay.
            if (this.cache.TryAdd(key, cacheItem))
            {
                // Size is estimated at 4 bytes per pixel from Width times Height; for example a
                // 160 by 120 image counts as 76800 bytes.
                this.currentCacheSize += (int)(thumbnail.Width * thumbnail.Height * 4);
                this.CleanUp();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the thumbnail according to the key.
        /// </summary>
        /// <param name="key">The key of the mapped thubmnail.</param>
        /// <returns>Imagesource instance.</returns>
        public ImageSource GetThumbnail(TThumbnailCacheKey key)
        {
            ThumbnailCacheItem targetItem;
            if (this.cache.TryGetValue(key, out targetItem))
            {
                // Refreshing the access time on each read is what keeps frequently shown
                // thumbnails out of eviction.
                targetItem.LastAccessTime = DateTime.Now;

                return targetItem.Thumbnail;
            }

            return null;
        }

        /// <summary>
        /// Removes the thumbnail of the specified key.
        /// </summary>
        /// <param name="key">The key of the thumbnail.</param>
        public void Remove(TThumbnailCacheKey key)
        {
            ThumbnailCacheItem cache;
            if (this.cache.TryRemove(key, out cache))
            {
                // The subtracted amount is recomputed from the stored image, so it matches what
                // Add counted only if Width and Height have not changed.
                this.currentCacheSize -= (int)(cache.Thumbnail.Width * cache.Thumbnail.Height * 4);
            }
        }

        /// <summary>
        /// Removes every thumbnail from the cache.
        /// </summary>
        public void ClearAll()
        {
            this.DeleteItemFromCache(this.cache.Values.ToList());
        }

        /// <summary>
        /// Cut down the cache that satisfied with the specified percent.
        /// </summary>
        /// <param name="reservedPercent">The reserved percent size of the max cache size.</param>
        public void CutDown(double reservedPercent)
        {
            // Percentages at or below zero or above 1 are ignored, so the cache is never cut to
            // nothing by this method.
            if ((reservedPercent < double.Epsilon) || (reservedPercent > 1))
            {
                return;
            }

            // Save the old largest size.
            double oldLargestSize = this.MaxCacheSize * reservedPercent;
            // Evicts about a tenth of the items per pass, at least one; for example 250 items give
            // batches of 25.
            int smallChunkSize = Math.Max(this.cache.Count / 10, DefaultSmallChunkSize);
            
            while (this.currentCacheSize > oldLargestSize)
            {
                // set it to 1 if the size is much bigger than 1; otherwise we will have to loop a dozen times for small batch.
                if (smallChunkSize > 1 && currentCacheSize < oldLargestSize * 1.1)
                {
                    // Within 10 percent of the target, single-item steps avoid evicting far more
                    // than needed.
                    smallChunkSize = 1;
                }

                // Take 10% small part from the whole cache.
                var chunkItems = this.cache.Values.OrderBy(value => value.LastAccessTime).Take(smallChunkSize).ToList();
                this.DeleteItemFromCache(chunkItems);

                // Stops once the cache is empty, since the size counter may not reach the target
                // exactly.
                if (this.cache.Count <= 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Clean up the cache with lru algorithm.
        /// </summary>
        private void CleanUp()
        {
            // Exceeding the limit evicts the least recently used third of the items in one batch;
            // with fewer than three items the batch is empty and nothing is removed.
            if (this.currentCacheSize > this.MaxCacheSize)
            {
                int smallChunkSize = this.cache.Count / 3;
                var newChunkItems = this.cache.Values.OrderBy(item => item.LastAccessTime).Take(smallChunkSize).ToList();
                this.DeleteItemFromCache(newChunkItems);
            }
        }

        /// <summary>
        /// Removes each item only if still present, so items already removed by another caller are
        /// not subtracted twice.
        /// </summary>
        private void DeleteItemFromCache(IEnumerable<ThumbnailCacheItem> deletedItems)
        {
            foreach (var cacheItem in deletedItems)
            {
                ThumbnailCacheItem item;
                if (this.cache.TryRemove(cacheItem.Key, out item))
                {
                    Interlocked.Add(ref this.currentCacheSize, -(int)(item.Thumbnail.Width * item.Thumbnail.Height * 4));
                }
            }
        }

        /// <summary>
        /// Thumbnail cache item used internally.
        /// </summary>
        private class ThumbnailCacheItem
        {
            /// <summary>
            /// Gets or sets the key.
            /// </summary>
            public TThumbnailCacheKey Key { get; set; }

            /// <summary>
            /// Gets or sets the thumbnail.
            /// </summary>
            public ImageSource Thumbnail { get; set; }

            /// <summary>
            /// Gets or sets the last access time to trace the lru algorithm of cache.
            /// </summary>
            public DateTime LastAccessTime { get; set; }
        }
    }
}
