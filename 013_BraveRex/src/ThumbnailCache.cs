/*
 * Keeps a bounded set of decoded images keyed by file id, with two separate 30-entry caches behind
 * ImageThumbnailCache and ExifThumbnailCache. ThumbnailCache pairs a dictionary for lookup with a
 * linked list of ids in insertion order. Adding past capacity evicts from the front of the list,
 * and all access is serialized by locking the dictionary.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace BraveRex
{
    /// <summary>
    /// Decoded thumbnails by file, at most Capacity of them; the oldest entry goes first.
    /// </summary>
    internal sealed class ThumbnailCache
    {
        private readonly int capacity;
        private readonly Dictionary<string, ImageSource> images = new Dictionary<string, ImageSource>();
        private readonly LinkedList<string> order = new LinkedList<string>();

        internal ThumbnailCache(int capacity)
        {
            this.capacity = capacity;
        }

        internal void Add(string fileID, ImageSource image)
        {
            lock (images)
            {
                // Adding an id again moves it to the back, so it counts as newest; the list search
                // makes this linear in the number of entries.
                if (images.ContainsKey(fileID))
                {
                    order.Remove(fileID);
                }
                images[fileID] = image;
                order.AddLast(fileID);
                // With capacity 30, the 31st distinct id evicts the oldest one; a capacity of 0 or
                // less keeps nothing.
                while (order.Count > capacity)
                {
                    images.Remove(order.First.Value);
                    order.RemoveFirst();
                }
            }
        }

        internal ImageSource TryGetThumbnail(string fileID)
        {
            lock (images)
            {
                ImageSource image;
                // Lookups don't change the order, so eviction follows when an id was last added,
                // not last used; a null id returns null.
                return fileID != null && images.TryGetValue(fileID, out image) ? image : null;
            }
        }

        internal void ClearAll()
        {
            lock (images)
            {
                images.Clear();
                order.Clear();
            }
        }
    }

    internal static class ImageThumbnailCache
    {
        private static readonly ThumbnailCache cache = new ThumbnailCache(30);

        /// <summary>A null image is refused with false.</summary>
        internal static bool Add(string fileID, ImageSource image)
        {
            // A null fileID is not checked here; the dictionary rejects it in Add with
            // ArgumentNullException.
            if (image == null)
            {
                return false;
            }
            cache.Add(fileID, image);
            return true;
        }

        internal static void ClearAll()
        {
            cache.ClearAll();
        }

        internal static ImageSource TryGetThumbnail(string fileID)
        {
            return cache.TryGetThumbnail(fileID);
        }
    }

    internal static class ExifThumbnailCache
    {
        private static readonly ThumbnailCache cache = new ThumbnailCache(30);

        internal static bool Add(string fileID, ImageSource image)
        {
            if (image == null)
            {
                // Unlike ImageThumbnailCache, a null image throws here rather than returning
                // false.
                throw new System.ArgumentNullException("image");
            }
            cache.Add(fileID, image);
            return true;
        }

        internal static void ClearAll()
        {
            cache.ClearAll();
        }

        internal static ImageSource TryGetThumbnail(string fileID)
        {
            return cache.TryGetThumbnail(fileID);
        }
    }
}
