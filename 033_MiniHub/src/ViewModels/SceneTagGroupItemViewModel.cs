/*
 * Holds one scene tag and the sorted list of library items tagged with it, for display in a WPF
 * list and for the tag and virtualizing interfaces. SetItems, AddItems and RemoveItems replace or
 * edit the list, then notify Subtitle, Items and IsFileOffline and set a flag that
 * RetrieveRelatedFiles clears again. Subtitle, IsFileOffline and the ITagItem members are computed
 * from that list on each read. Notifications also come from the local media library's
 * DeviceChanged event, which is joined only while PropertyChanged has at least one handler.
 * Equality and hashing use the scene tag key alone.
 */
using MiniHub.Resources;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace MiniHub.ViewModels
{
    public class SceneTagGroupItemViewModel: INotifyPropertyChanged, ITagItem, IVirtualizingAware
    {
        #region constructors
        /// <summary>
        /// Device changes make bindings re-read IsFileOffline when a device comes or goes.
        /// IsFileOffline is computed on every read, so a notification is all it needs. The library
        /// event is joined only while PropertyChanged has subscribers.
        /// </summary>
        public SceneTagGroupItemViewModel()
        {
        }

        /// <summary>
        /// Updates the file offline indicator when there are changes to the
        /// media library device
        /// </summary>
        /// <param name="sender">The sender who triggered the event</param>
        /// <param name="e">The event parameters</param>
        private void LibraryAdapter_DeviceChanged(object sender, MediaLibraryDeviceChangedEventArgs e)
        {
            ReportPropertyChanged("IsFileOffline");
        }
        #endregion
        #region properties
        /// <summary>
        /// Equality, hashing and ITagItem.EntityKey all use this key, so changing it on an instance
        /// held in a hash set or dictionary would make that entry unreachable.
        /// </summary>
        public long SceneTagKey
        {
            get;
            set;
        }
        
        /// <summary>
        /// The group description files this item under this name; setting it raises no
        /// notification.
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        
        /// <summary>
        /// Returns the internal list itself; SetItems, AddItems and UpdateItemsSorting replace it
        /// with a new list, so a caller keeping an earlier reference misses later sorting and
        /// additions.
        /// </summary>
        public IList<LibraryItemViewModel> Items
        {
            get
            {
                return items;
            }
        }
        #endregion
        #region methods
        public void SetItems(IList<LibraryItemViewModel> mediaItems)
        {
            // The passed list is not kept; its items are copied into a new sorted list, so later
            // changes to mediaItems do not reach this group.
            items = SortingMediaItems(mediaItems).ToList();

            ReportPropertyChanged(
                        "Subtitle",
                        "Items",
                        "IsFileOffline");

            // Keeps ITagItem.IsRelatedFilesChanged true until the next RetrieveRelatedFiles call.
            isRelatedFilesChanged = true;
        }

        public void AddItems(IList<LibraryItemViewModel> mediaItems)
        {
            if (mediaItems == null)
            {
                return;
            }

            // An item already in the list, by its Equals, is skipped; a duplicate inside
            // mediaItems is also skipped, since it is checked after the earlier copy was added.
            foreach (var item in mediaItems)
            {
                if (!items.Contains(item))
                {
                    items.Add(item);
                }
            }

            // Added items land at the end, so the whole list is sorted again and replaced.
            items = SortingMediaItems(items.ToList()).ToList();

            ReportPropertyChanged(
                        "Subtitle",
                        "Items",
                        "IsFileOffline");

            isRelatedFilesChanged = true;
        }

        public void RemoveItems(IList<LibraryItemViewModel> mediaItems)
        {
            if (mediaItems == null)
            {
                return;
            }

            // Removal keeps the rest in sorted order, so no re-sort is needed; an item not in the
            // list changes nothing.
            foreach (var item in mediaItems)
            {
                items.Remove(item);
            }

            ReportPropertyChanged(
                        "Subtitle",
                        "Items",
                        "IsFileOffline");

            isRelatedFilesChanged = true;
        }

        /// <summary>
        /// Re-sorts with the current IsTimelineSortAscending setting; the set of files is
        /// unchanged, so isRelatedFilesChanged is left as it is.
        /// </summary>
        public void UpdateItemsSorting()
        {
            var oldItems = items.ToList();
            items = SortingMediaItems(oldItems).ToList();
            ReportPropertyChanged(
                        "Subtitle",
                        "Items",
                        "IsFileOffline");
        }

        /// <summary>
        /// Returns a lazy ordered sequence that callers materialize with ToList; an empty input
        /// comes back as it is.
        /// </summary>
        private static IEnumerable<LibraryItemViewModel> SortingMediaItems(IEnumerable<LibraryItemViewModel> mediaItems)
        {
            if (mediaItems.IsNullOrEmpty())
            {
                return mediaItems;
            }

            // The mode is set to Timeline here, so the order comes from the
            // IsTimelineSortAscending setting.
            var itemSortMode = ItemSortMode.Timeline;

            switch (itemSortMode)
            {
                case ItemSortMode.Timeline:
                    {
                        if (Properties.Settings.Default.IsTimelineSortAscending)
                        {
                            // FileKey breaks ties in creation time, giving a repeatable order: two
                            // items with the same time and keys 7 and 3 come out 3, 7 ascending
                            // and 7, 3 descending.
                            return mediaItems.OrderBy(item => item.ItemCreationTime).ThenBy(item => item.FileKey);
                        }
                        else
                        {
                            return mediaItems.OrderByDescending(item => item.ItemCreationTime).ThenByDescending(item => item.FileKey);
                        }
                    }
                case ItemSortMode.FileName:
                    {
                        return mediaItems.OrderBy(item => item.DisplayName).ThenBy(item => item.FileKey);
                    }
                case ItemSortMode.MimeType:
                    {
                        return mediaItems.OrderBy(item => item.MimeType).ThenBy(item => item.FileKey);
                    }
                case ItemSortMode.Size:
                    {
                        return mediaItems.OrderBy(item => item.FileName).ThenBy(item => item.FileKey);
                    }
            }

            return mediaItems;
        }
        #endregion
        #region fields
        private bool isMarked;
        private bool isRelatedFilesChanged;
        #endregion
        #region properties
        public string Subtitle
        {
            get
            {
                var count = items.Count;
                // Count 1 gives the single-element string; any other count, including 0, fills the
                // plural pattern, so 5 items give IDS_ELEMENTS_FORMAT_STRING formatted with 5.
                return (count != 1 ? string.Format(CultureInfo.CurrentCulture, Strings.IDS_ELEMENTS_FORMAT_STRING, count) : Strings.IDS_ONE_ELEMENT);
            }
        }

        public bool IsMarked
        {
            get
            {
                return isMarked;
            }
            set
            {
                // Setting the same value again raises no notification.
                if (isMarked != value)
                {
                    isMarked = value;
                    ReportPropertyChanged("IsMarked");
                }
            }
        }

        /// <summary>
        /// Gets if at least one media item is in an offline file
        /// </summary>
        public bool IsFileOffline
        {
            get
            {
                // An empty list gives false; the value is not cached, so a notification for
                // IsFileOffline is what makes bindings read it again.
                return items.Any(item => item.IsFileOffline);
            }
        }
        #endregion
        #region fields
        private IList<LibraryItemViewModel> items = new List<LibraryItemViewModel>();
        #endregion
        #region INotifyPropertyChanged Members
        /// <summary>
        /// Backing delegate for the custom event accessors; both report methods invoke it directly.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                var before = propertyChanged;
                propertyChanged += value;
                // Joins the library event only on the change from no handlers to some, so several
                // subscribers share one library subscription and the library's event holds no
                // reference to this instance while nobody listens.
                if (before == null && propertyChanged != null)
                {
                    MediaLibraries.LocalLibrary.DeviceChanged += LibraryAdapter_DeviceChanged;
                }
            }
            remove
            {
                var before = propertyChanged;
                propertyChanged -= value;
                // Leaves the library event when the last handler goes; removing a handler that was
                // never added leaves the delegate as it was and does nothing here.
                if (before != null && propertyChanged == null)
                {
                    MediaLibraries.LocalLibrary.DeviceChanged -= LibraryAdapter_DeviceChanged;
                }
            }
        }

        /// <summary>
        /// Report the property change.
        /// </summary>
        public void ReportPropertyChanged(params string[] propertyNames)
        {
            // The local copy keeps a handler removed during the loop from making the delegate null
            // mid-call; with no handlers nothing runs, neither the null check on propertyNames nor
            // OnPropertyChanged.
            var hnd = this.propertyChanged;
            if (hnd != null)
            {
                if (propertyNames == null)
                {
                    throw new ArgumentNullException("propertyNames");
                }

                // report all changes to this instance
                foreach (var propertyName in propertyNames)
                {
                    // Raise the PropertyChanged event.
                    hnd(this, new PropertyChangedEventArgs(propertyName));
                    // Each name raises the event first, then the hook for derived classes.
                    this.OnPropertyChanged(propertyName);
                }
            }
        }

        /// <summary>
        /// Report that all properties of this object changed.
        /// </summary>
        protected void ReportAllPropertiesChanged()
        {
            var hnd = this.propertyChanged;
            if (hnd != null)
            {
                // Raises one notification per property that TypeDescriptor reports for this
                // instance, each followed by the hook.
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this))
                {
                    // Raise the PropertyChanged event.
                    hnd(this, new PropertyChangedEventArgs(property.Name));
                    this.OnPropertyChanged(property.Name);
                }
            }
        }

        /// <summary>
        /// Base class notification that a notified property changed.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
        }
        #endregion

        #region override
        public override bool Equals(object obj)
        {
            // An object of another type becomes null here and compares unequal.
            return Equals(obj as SceneTagGroupItemViewModel);
        }

        public bool Equals(SceneTagGroupItemViewModel other)
        {
            if (other == null)
            {
                return false;
            }

            // Only the key is compared, so instances with the same key but different names or
            // items are equal.
            return this.SceneTagKey == other.SceneTagKey;
        }

        public override int GetHashCode()
        {
            return this.SceneTagKey.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
        #endregion override
        #region ITagItem Members

        string ITagItem.Title
        {
            get
            {
                return Name;
            }
        }

        long ITagItem.EntityKey
        {
            get
            {
                return SceneTagKey;
            }
        }

        Elnolin.Sdk.Composition.TagKind ITagItem.Kind
        {
            get
            {
                return Elnolin.Sdk.Composition.TagKind.SceneTag;
            }
        }

        int ITagItem.SubKind
        {
            get
            {
                return 0;
            }
        }

        int ITagItem.Occurrence
        {
            get
            {
                // Occurrence is the number of items in the group.
                return Items.Count;
            }
        }

        bool ITagItem.IsRelatedFilesChanged
        {
            get
            {
                return isRelatedFilesChanged;
            }
        }

        IEnumerable<long> ITagItem.RelatedFiles
        {
            get
            {
                // Returns a fresh list of file keys as a snapshot; unlike RetrieveRelatedFiles,
                // reading it leaves the changed flag set.
                return items.Select(item => item.FileKey).ToList();
            }
        }

        IEnumerable<long> ITagItem.RetrieveRelatedFiles(bool isReset)
        {
            // isReset is not read; the flag is cleared before the keys are returned and stays
            // false until the next SetItems, AddItems or RemoveItems.
            isRelatedFilesChanged = false;
            return items.Select(item => item.FileKey).ToList();
        }

        #endregion

        #region IVirtualizingAware Members

        public void RenderingStarted(FrameworkElement itemContainer)
        {
            if (items.Any())
            {
                // Only the first four items in sorted order get the call; each must implement
                // IVirtualizingAware or the cast throws InvalidCastException.
                foreach (var item in items.Take(4))
                {
                    ((IVirtualizingAware)item).RenderingStarted(itemContainer);
                }
            }
        }

        public void RenderingStopped(FrameworkElement itemContainer)
        {
            if (items.Any())
            {
                // Reaches the same first four items as RenderingStarted only if the list was not
                // changed in between.
                foreach (var item in items.Take(4))
                {
                    ((IVirtualizingAware)item).RenderingStopped(itemContainer);
                }
            }
        }

        #endregion
    }
}
