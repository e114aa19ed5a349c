using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ViewModels;
using MiniHub.Properties;
using MiniHub.Resources;
using System.Windows;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Represents an instance of PlaceGroupItemViewModel.
    /// </summary>
    public class PlaceGroupItemViewModel : INotifyPropertyChanged, ITagItem, IVirtualizingAware
    {
        #region Fields
        private IList<LibraryItemViewModel> items = new List<LibraryItemViewModel>();
        private bool isMarked;
        private bool isRelatedFilesChanged;
        #endregion Fields

        #region Constructor
        public PlaceGroupItemViewModel()
        {
            // Device changes can take files offline or bring them back, so the offline state is
            // re-raised for bindings. The library event is joined only while PropertyChanged has
            // subscribers.
        }

        private void LibraryAdapter_DeviceChanged(object sender, MediaLibraryDeviceChangedEventArgs e)
        {
            // IsFileOffline is computed on each read, so this notification is what makes bindings
            // read it again.
            this.ReportPropertyChanged("IsFileOffline");
        }
        #endregion Constructor

        #region Public Properties
        /// <summary>
        /// Gets or sets the PlaceKey.
        /// </summary>
        public long PlaceKey { get; set; }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Country.
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the State.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the City.
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the County.
        /// </summary>
        public string County { get; set; }

        /// <summary>
        /// Gets or sets the Region.
        /// </summary>
        public string Region { get; set; }

        /// <summary>
        /// Gets or sets the CountryCode.
        /// </summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// Gets the Items.
        /// </summary>
        public IList<LibraryItemViewModel> Items => items;

        /// <summary>
        /// Replaces the items.
        /// </summary>
        /// <param name="mediaItems">The <see cref="IList{T}"/> objects to set.</param>       
        public void SetItems(IList<LibraryItemViewModel> mediaItems)
        {
            // Keeps a fresh sorted copy rather than the caller's list, so later changes to that
            // list do not reach this group.
            items = SortingMediaItems(mediaItems).ToList();

            this.ReportPropertyChanged("Subtitle", "Items", "IsFileOffline");
            // Tells tag consumers that RelatedFiles must be queried again.
            isRelatedFilesChanged = true;
        }

        /// <summary>
        /// Adds an array of items.
        /// </summary>
        /// <param name="mediaItems">The <see cref="IList{T}"/> objects to add.</param>       
        public void AddItems(IList<LibraryItemViewModel> mediaItems)
        {
            if (mediaItems == null)
            {
                return;
            }

            foreach (var mediaItem in mediaItems)
            {
                // Duplicates are skipped using the item type's own equality. Each check scans the
                // whole list.
                if (!items.Contains(mediaItem))
                {
                    items.Add(mediaItem);
                }
            }

            // The whole list is re-sorted after appending and replaced with a new list instance.
            items = SortingMediaItems(items.ToList()).ToList();

            this.ReportPropertyChanged("Subtitle", "Items", "IsFileOffline");
            isRelatedFilesChanged = true;
        }

        /// <summary>
        /// Removes an array of items.
        /// </summary>
        /// <param name="mediaItems">The <see cref="IList{T}"/> objects to remove.</param>
        public void RemoveItems(IList<LibraryItemViewModel> mediaItems)
        {
            if (mediaItems == null)
            {
                return;
            }

            foreach (var mediaItem in mediaItems)
            {
                // Removing keeps the existing order, so no re-sort is needed. Items not in the
                // group are ignored.
                items.Remove(mediaItem);
            }

            this.ReportPropertyChanged("Subtitle", "Items", "IsFileOffline");
            isRelatedFilesChanged = true;
        }

        /// <summary>
        /// Reapplies the current sort setting. Membership is unchanged, so the related-files flag
        /// is left as it is.
        /// </summary>
        public void UpdateItemsSorting()
        {
            var tempCollection = this.items.ToList();
            items = SortingMediaItems(tempCollection).ToList();
            this.ReportPropertyChanged("Subtitle", "Items", "IsFileOffline");
        }

        private static IEnumerable<LibraryItemViewModel> SortingMediaItems(IEnumerable<LibraryItemViewModel> mediaItems)
        {
            // Null or empty input is returned unchanged.
            if (mediaItems.IsNullOrEmpty())
            {
                return mediaItems;
            }

            var option = ItemSortMode.Time;

            switch (option)
            {
                case ItemSortMode.Time:
                    // The direction setting is read at each sort. FileKey breaks ties between
                    // equal creation times, and descending order reverses both keys: two items
                    // with the same time and keys 3 and 7 come out as 7, 3.
                    return Settings.Default.IsTimelineSortAscending ? mediaItems.OrderBy(item => item.ItemCreationTime).ThenBy(item => item.FileKey) : mediaItems.OrderByDescending(item => item.ItemCreationTime).ThenByDescending(item => item.FileKey);
                case ItemSortMode.Name:
                    return mediaItems.OrderBy(item => item.DisplayName).ThenBy(item => item.FileKey);
                case ItemSortMode.Filetype:
                    return mediaItems.OrderBy(item => item.MimeType).ThenBy(item => item.FileKey);
                case ItemSortMode.Folder:
                    return mediaItems.OrderBy(item => item.FileName).ThenBy(item => item.FileKey);

                default:
                    return mediaItems;
            }
        }
        #endregion Public Properties



        /// <summary>
        /// Gets the Subtitle.
        /// </summary>
        public string Subtitle
        {
            get
            {
                // Exactly one item uses the singular string. Zero and two or more use the count
                // format, e.g. 0 or 5 filled into the format string.
                var length = items.Count;
                if (length != 1)
                {
                    return string.Format(CultureInfo.CurrentCulture, Strings.IDS_ELEMENTS_FORMAT_STRING, length);
                }
                return Strings.IDS_ONE_ELEMENT;
            }
        }

        public bool IsMarked
        {
            get { return isMarked; }
            set
            {
                if (isMarked != value)
                {
                    isMarked = value;
                    this.ReportPropertyChanged("IsMarked");
                }
            }
        }

        /// <summary>
        /// True if any item is offline, so an empty group is never offline.
        /// </summary>
        public bool IsFileOffline => items.Any(item => item.IsFileOffline);

        #region INotifyPropertyChanged

        private PropertyChangedEventHandler propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                var before = propertyChanged;
                propertyChanged += value;
                if (before == null && propertyChanged != null)
                {
                    MediaLibraries.LocalLibrary.DeviceChanged += LibraryAdapter_DeviceChanged;
                }
            }
            remove
            {
                var before = propertyChanged;
                propertyChanged -= value;
                if (before != null && propertyChanged == null)
                {
                    MediaLibraries.LocalLibrary.DeviceChanged -= LibraryAdapter_DeviceChanged;
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged event.
        /// </summary>
        /// <param name="propertyNames">Property names that have changed.</param>
        public void ReportPropertyChanged(params string[] propertyNames)
        {
            // The handler is copied to a local so it cannot become null between the check and the
            // calls.
            var changedHandler = propertyChanged;
            if (changedHandler != null)
            {
                // Null names throw only when there is at least one subscriber.
                if (propertyNames == null)
                {
                    throw new ArgumentNullException("propertyNames");
                }

                foreach (var propertyName in propertyNames)
                {
                    changedHandler(this, new PropertyChangedEventArgs(propertyName));
                    // For each name, the subscribers run first and the overridable hook runs after
                    // them.
                    OnPropertyChanged(propertyName);
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged event for all properties.
        /// </summary>
        protected void ReportAllPropertiesChanged()
        {
            var changedHandler = propertyChanged;
            if (changedHandler != null)
            {
                // TypeDescriptor lists the runtime type's properties, so derived properties are
                // raised too.
                foreach (var item in TypeDescriptor.GetProperties(this))
                {
                    changedHandler(this, new PropertyChangedEventArgs(((PropertyDescriptor)item).Name));
                    OnPropertyChanged(((PropertyDescriptor)item).Name);
                }
            }
        }

        /// <summary>
        /// Raised when a property has changed.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>        
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // This seeemingly useless method is a necessary hook so the derived classes
            // can let their derived views of their own properties react easier to changes
            // in the base. If done as PropertyChanged handler instead, the derived
            // class would get the call after subscribers of its own instance, whereas this
            // way, the derived class can manipulate its own PropertyChanged invocation list in
            // its OnPropertyChanged override in a manner it sees fit.
        }
        #endregion INotifyPropertyChanged

        #region IEquatable
        public override bool Equals(object obj)
        {
            // Equality and the hash use PlaceKey alone. Name and items are ignored, so list
            // lookups treat groups with the same key as the same group.
            return Equals(obj as PlaceGroupItemViewModel);
        }

        public bool Equals(PlaceGroupItemViewModel other)
        {
            if (other == null)
            {
                return false;
            }

            return this.PlaceKey == other.PlaceKey;
        }

        public override int GetHashCode()
        {
            return this.PlaceKey.GetHashCode();
        }
        #endregion IEquatable

        #region Public Methods
        public override string ToString()
        {
            return Name;
        }
        #endregion Public Methods
        #region ITagItem members
        /// <summary>
        /// Title of tag
        /// </summary>
        string ITagItem.Title => Name;

        /// <summary>
        /// Unique key for a tag
        /// </summary>
        long ITagItem.EntityKey => PlaceKey;

        /// <summary>
        /// Category of tag
        /// </summary>
        Elnolin.Sdk.Composition.TagKind ITagItem.Kind => Elnolin.Sdk.Composition.TagKind.Places;

        /// <summary>
        /// Subkind of tag
        /// </summary>
        int ITagItem.SubKind => 0;

        /// <summary>
        /// Count of tags associated with a tag
        /// </summary>
        int ITagItem.Occurrence => items.Count;

        /// <summary>
        /// Flag indicating if the related files have changed.This is a performance improvement so related files to the tag
        /// is not queried again in case it has not changed.
        /// </summary>
        bool ITagItem.IsRelatedFilesChanged => isRelatedFilesChanged;

        /// <summary>
        /// Registered files when an item is tagged
        /// </summary>
        IEnumerable<long> ITagItem.RelatedFiles => items.Select(item => item.FileKey).ToList();

        /// <summary>
        /// Resets the related files to the tag
        /// </summary>
        /// <returns>Related files</returns>
        IEnumerable<long> ITagItem.RetrieveRelatedFiles(bool isReset)
        {
            // The flag is cleared first, then the file keys are snapshotted with ToList so later
            // item changes do not alter the returned sequence.
            isRelatedFilesChanged = false;
            return items.Select(item => item.FileKey).ToList();
        }
        #endregion

        #region IVirtualizingAware
        public void RenderingStarted(FrameworkElement itemContainer)
        {
            // Only the first four items in the current sort order receive the hint. Each item must
            // implement IVirtualizingAware or the cast throws InvalidCastException.
            if (items.Any())
            {
                foreach (var item in items.Take(4))
                {
                    ((IVirtualizingAware)item).RenderingStarted(itemContainer);
                }
            }
        }

        public void RenderingStopped(FrameworkElement itemContainer)
        {
            // Targets the first four items as the list stands now, which match those started only
            // if the items and their order have not changed since.
            if (items.Any())
            {
                foreach (var item in items.Take(4))
                {
                    ((IVirtualizingAware)item).RenderingStopped(itemContainer);
                }
            }
        }
        #endregion IVirtualizingAware
    }
}
