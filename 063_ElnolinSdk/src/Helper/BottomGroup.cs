/*
 * Keeps the leaf items of a grouping tree in one observable list (ProtectedItems) and copies its
 * size into ProtectedItemCount after every change. An item is either appended at the end or placed
 * by binary search under a comparer. Unsorted bulk adds write straight into the collection's
 * non-public Items list through reflection and then raise a single Add notification for the whole
 * batch. Adds and removes change the local list first and then forward to the base class.
 * GetNextThumbnailItem picks the first item in a usable thumbnail state, and Thumbnail reads a
 * picture of the group's ThumbnailSize from that item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows.Media;

using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper
{
    public class BottomGroup : CustomThumbnailGroup
    {
        public override bool IsBottomLevel
        {
            get { return true; }
        }

        /// <summary>
        /// Leaf items are the group's own list, so the live ProtectedItems instance is returned and
        /// not a copy.
        /// </summary>
        public override IList<object> BottomItems
        {
            get { return ProtectedItems; }
        }

        public override ImageSource Thumbnail
        {
            get 
            {
                ImageSource image = null;
                // Anything that is not an IUIMediaItem, null included, leaves image null and falls
                // through to the default below.
                IUIMediaItem media = ThumbnailItem as IUIMediaItem;

                if (media != null)
                {
                    // Small and Large map to fixed thumbnails; any other size takes
                    // AutoSizeThumbnail.
                    if (Size == ThumbnailSize.Small)
                    {
                        image = media.SmallThumbnail;
                    }
                    else if (Size == ThumbnailSize.Large)
                    {
                        image = media.Thumbnail;
                    }
                    else
                    {
                        image = media.AutoSizeThumbnail;
                    }
                }

                // Also covers a media item whose thumbnail for the chosen size is null.
                if (image == null)
                {
                    image = ImageProvider.DefaultMusicThumbnail;
                }
             
                return image;
            }
        }

        public BottomGroup(object name, ThumbnailSize size)
            : base(name, size)
        {            
        }

        public override void AddItem(object newItem)
        {
            AddItem(newItem, null);
        }

        /// <summary>
        /// Without a comparer the virtual Find(newItem) picks the index, which is the end unless a
        /// subclass overrides it. With a comparer, the binary search keeps the list ordered.
        /// </summary>
        public override void AddItem(object newItem, IComparer sort)
        {
            ProtectedItems.Insert(
                sort == null ? Find(newItem) : Find(newItem, sort),
                newItem);

            // Must follow every change, because the unsorted Find returns ProtectedItemCount as
            // the append index.
            ProtectedItemCount = ProtectedItems.Count;

            base.AddItem(newItem);
        }

        public override void AddItems(IEnumerable<object> items, IComparer sort)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (sort == null)
            {
                // Adding through the inner list skips ObservableCollection's per-item
                // CollectionChanged events; the single notification below replaces them.
                // startindex is read first, so it is the index of the first new item.
                var protecteed = GetProtectedItems(ProtectedItems);
                var startindex = ProtectedItems.Count;
                foreach (object newItem in items)
                {
                    protecteed.Add(newItem);
                }

                // One Add event carries all new items at startindex. For example, 3 existing items
                // plus 2 new ones give index 3 with a two-item list. The call goes through
                // reflection because OnCollectionChanged is protected.
                OnCollectionChangedMethod(ProtectedItems, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items.ToList(), startindex));

            }
            else
            {
                // Items are inserted one by one, so each search already sees the items inserted
                // before it.
                foreach (object newItem in items)
                {
                    ProtectedItems.Insert(Find(newItem, sort), newItem);
                }
            }

            ProtectedItemCount = ProtectedItems.Count;

            base.AddItems(items, sort);
        }

        public override void RemoveItem(object oldItem)
        {
            // Removing an item that is not in the list changes nothing, but the count is refreshed
            // anyway.
            ProtectedItems.Remove(oldItem);
            ProtectedItemCount = ProtectedItems.Count;
            base.RemoveItem(oldItem);
        }

        public override IEnumerable<object> RemoveUpdatedItems(IEnumerable<object> items)
        {
            HashSet<object> updateItemSet = new HashSet<object>(items);
            List<object> removed = new List<object>();

            // search reversely, because updated item normally appended at tail
            for (int i = ProtectedItems.Count - 1; i >= 0; --i)
            {
                object subItem = ProtectedItems[i];
                if (updateItemSet.Contains(subItem))
                {
                    removed.Add(subItem);
                    ProtectedItems.RemoveAt(i);
                }
            }

            // When nothing matched, the base class is not called and null is returned, not an
            // empty sequence. The callers shown test the result with IsNullOrEmpty.
            if (!removed.IsNullOrEmpty())
            {                
                ProtectedItemCount = ProtectedItems.Count;
                return base.RemoveUpdatedItems(removed);
            }

            return null;
        }

        private static IList<object> GetProtectedItems(ObservableCollection<Object> collection)
        {
            // Returns the collection's inner list, whose changes raise no notifications.
            return (IList<Object>)_itemsProperty.GetValue(collection, null);
        }

        private static void OnCollectionChangedMethod(ObservableCollection<Object> collection, NotifyCollectionChangedEventArgs e)
        {
            _onCollectionChangedMethod.Invoke(collection, new[] { e });
        }
        /// <summary>
        /// The index where an item added without a comparer goes: at the end. A sorted group
        /// (BottomSortableGroup) puts it at its place in its own order.
        /// </summary>
        protected virtual int Find(object newItem)
        {
            return ProtectedItemCount;
        }

        /// <summary>
        /// Binary search for the insert index under sort. Example with [1,3,5] and new item 4:
        /// pivot 1 holds 3, and 4 &gt; 3 gives start=1. Pivot 2 holds 5, and 4 &lt; 5 gives end=2.
        /// The final check of 4 against 3 is not negative, so 2 is returned and the list becomes
        /// [1,3,4,5].
        /// </summary>
        private int Find(object newItem, IComparer sort)
        {
            int start = 0;
            int end = ProtectedItems.Count;
            while (end - start > 1)
            {
                int pivot = (start + end) / 2;
                object pivotItem = ProtectedItems[pivot];

                // A null entry counts as greater than newItem, so the search moves to its left.
                if (pivotItem != null)
                {
                    int result = sort.Compare(newItem, pivotItem);
                    if (result > 0)
                    {
                        start = pivot;
                    }
                    else if (result < 0)
                    {
                        end = pivot;
                    }
                    else
                    {
                        // On a tie the new item is inserted at the pivot, in front of the equal
                        // item.
                        return pivot;
                    }
                }
                else
                {
                    end = pivot;
                }
            }

            // start == end only for an empty list, giving index 0. Otherwise the one remaining
            // candidate decides whether to insert before it or after it.
            if (start == end || sort.Compare(newItem, ProtectedItems[start]) < 0)
            {
                return start;
            }
            else
            {
                return end;
            }
        }

        protected override object GetNextThumbnailItem(int startIndex)
        {
            // Past the end there is nothing to scan, and null is returned, just as FirstOrDefault
            // does when no item qualifies.
            if (startIndex >= ProtectedItems.Count)
            {
                return null;
            }

            return ProtectedItems.Skip(startIndex)
                .FirstOrDefault(item => HasThumbnail(item));
        }

        private static bool HasThumbnail(object item)
        {
            // Library items qualify in the Ok, Unsupported or NoMediaItem state, cloud files only
            // in NoMediaItem, and any other object never.
            LibraryItemViewModel libItem = item as LibraryItemViewModel;
            if (libItem != null)
            {
                return libItem.ThumbnailState == ThumbnailState.Ok ||
                    libItem.ThumbnailState == ThumbnailState.Unsupported ||
                    libItem.ThumbnailState == ThumbnailState.NoMediaItem;
            }

            CloudFileViewModel onlineItem = item as CloudFileViewModel;
            return onlineItem != null && onlineItem.ThumbnailState == ThumbnailState.NoMediaItem;
        }

        /// <summary>
        /// Reflection handles are resolved once per type and shared by every instance. They are
        /// bound to ObservableCollection&lt;object&gt;, so ProtectedItems must be of that type.
        /// </summary>
        private static readonly PropertyInfo _itemsProperty = typeof(ObservableCollection<object>).GetProperty("Items", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty);
        private static readonly MethodInfo _onCollectionChangedMethod = typeof(ObservableCollection<object>).GetMethod("OnCollectionChanged", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(NotifyCollectionChangedEventArgs) }, null);
    }
}
