using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Base of the smart album views (recently added/modified/played, rated, normal): the album is
    /// the item context (a MiniHubSmartAlbum); its items are the library's files that PrefixFilter
    /// keeps, read on the library's thread (RefreshItems) into AlbumItems and shown through
    /// CurrentCollectionView. While active, the view follows the library's file changes and the
    /// updates that other processes broadcast.
    /// </summary>
    public abstract class SmartAlbumViewModelBase : CommandsViewModelBase, IBrowsingViewModel, ISelectedItemsProvider, IItemInfoSupportingViewModel
    {
        private IList<IUIMediaItem> selectedItems = EmptyItemsList;
        private EventHandler selectionChanged = delegate { };
        private string title;
        private readonly ObservableCollection<LibraryItemViewModel> albumItems = new ObservableCollection<LibraryItemViewModel>();

        protected SmartAlbumViewModelBase()
        {
            CurrentCollectionView = CollectionViewSource.GetDefaultView(albumItems);
        }

        /// <summary>
        /// The album shown (the item context when it is a smart album).
        /// </summary>
        public MiniHubSmartAlbum MiniHubSmartAlbum { get; protected set; }

        /// <summary>
        /// The media kinds of the album's items, as the library names them.
        /// </summary>
        public abstract IEnumerable<string> MediaKindStrings { get; }

        protected abstract IEnumerable<MediaKind> MediaKinds { get; }

        public ObservableCollection<LibraryItemViewModel> AlbumItems
        {
            get { return albumItems; }
        }

        public ICollectionView CurrentCollectionView { get; private set; }

        /// <summary>
        /// The filter choices the view shows above the items (ranges, star levels); none by default.
        /// </summary>
        public virtual ICollectionView CommonFilterCollectionView
        {
            get { return null; }
        }

        public override ISelectedItemsProvider SelectedItemsProvider
        {
            get { return this; }
        }

        public override bool IsBrowsingView
        {
            get { return true; }
        }

        public override string Title
        {
            get
            {
                if (title != null)
                    return title;

                return MiniHubSmartAlbum != null && MiniHubSmartAlbum.SmartAlbum != null ? MiniHubSmartAlbum.SmartAlbum.Name : string.Empty;
            }
        }

        /// <summary>
        /// The files of the album, before they become items.
        /// </summary>
        protected abstract IQueryable<File> PrefixFilter(IQueryable<File> files);

        /// <summary>
        /// Narrows the album's items further; all pass by default.
        /// </summary>
        protected virtual IQueryable<LibraryItemViewModel> BaseFilter(MediaLibrary mediaLibrary, IQueryable<LibraryItemViewModel> items)
        {
            return items;
        }

        /// <summary>
        /// The album's items (movies and TV show episodes as their view models), read at once on the
        /// library's thread.
        /// </summary>
        protected IQueryable<LibraryItemViewModel> BaseQuery(MediaLibrary mediaLibrary)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            var fileKeys = PrefixFilter(mediaLibrary.Entities.File).Select(file => file.PKFile);
            var items = TimelineBrowsingViewModelBase.BaseQuery(mediaLibrary.Entities).Where(item => fileKeys.Contains(item.FileKey));
            return MovieAndTVShowItems.Convert(mediaLibrary, BaseFilter(mediaLibrary, items)).AsQueryable();
        }

        /// <summary>
        /// The album's items among the files <paramref name="fileKeys"/> (all of the album's items
        /// when null).
        /// </summary>
        protected IQueryable<LibraryItemViewModel> BaseQuery(MediaLibrary mediaLibrary, IList<long> fileKeys)
        {
            var items = BaseQuery(mediaLibrary);
            return fileKeys == null ? items : items.Where(item => fileKeys.Contains(item.FileKey));
        }

        /// <summary>
        /// The album's items among the files <paramref name="fileKeys"/>.
        /// </summary>
        protected IQueryable<LibraryItemViewModel> ItemQuery(IList<long> fileKeys, MediaLibrary mediaLibrary)
        {
            if (fileKeys == null)
                throw new ArgumentNullException("fileKeys");

            return BaseQuery(mediaLibrary, fileKeys);
        }

        /// <summary>
        /// The start of a range of recent days (today, yesterday, the last one, two or four weeks).
        /// </summary>
        protected static DateTime GetRecentlyTime(RecentlySmartAlbumGroupingMode mode)
        {
            switch (mode)
            {
                case RecentlySmartAlbumGroupingMode.Yesterday:
                    return DateTime.Today.AddDays(-1);
                case RecentlySmartAlbumGroupingMode.LastWeek:
                    return DateTime.Today.AddDays(-7);
                case RecentlySmartAlbumGroupingMode.Last2Weeks:
                    return DateTime.Today.AddDays(-14);
                case RecentlySmartAlbumGroupingMode.Last4Weeks:
                    return DateTime.Today.AddDays(-28);
                default:
                    return DateTime.Today;
            }
        }

        /// <summary>
        /// The start of a range of recent months (the last one, two or six months, one or two years).
        /// </summary>
        protected static DateTime GetRecentlyTime(RecentlyMovieSmartAlbumFilter filter)
        {
            switch (filter)
            {
                case RecentlyMovieSmartAlbumFilter.Last2Months:
                    return DateTime.Today.AddMonths(-2);
                case RecentlyMovieSmartAlbumFilter.Last6Months:
                    return DateTime.Today.AddMonths(-6);
                case RecentlyMovieSmartAlbumFilter.LastYear:
                    return DateTime.Today.AddYears(-1);
                case RecentlyMovieSmartAlbumFilter.Last2Years:
                    return DateTime.Today.AddYears(-2);
                default:
                    return DateTime.Today.AddMonths(-1);
            }
        }

        /// <summary>
        /// Shows another title than the album's name.
        /// </summary>
        protected void SetTitle(string value)
        {
            title = value;
            ReportPropertyChanged("Title");
        }

        /// <summary>
        /// Reads the album's items again.
        /// </summary>
        protected abstract void RefreshItems();

        /// <summary>
        /// Reads the items again when the view shows an album.
        /// </summary>
        protected void UpdateData()
        {
            if (MiniHubSmartAlbum != null)
            {
                RefreshItems();
            }
        }

        /// <summary>
        /// Replaces the shown items (on the view model's thread).
        /// </summary>
        protected virtual void ResetCollectionWithItems(IEnumerable<LibraryItemViewModel> newItems)
        {
            albumItems.Clear();
            foreach (var item in newItems)
            {
                albumItems.Add(item);
            }

            SetSelectedItems(null);
            ReportPropertyChanged("AlbumItems");
        }

        /// <summary>
        /// The number of items of the album <paramref name="newContext"/> (call on the library's
        /// thread); the album list shows it beside the album's name.
        /// </summary>
        public virtual int GetItemsCount(MediaLibrary mediaLibrary, object oldContext, object newContext)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            return BaseQuery(mediaLibrary).Count();
        }

        /// <summary>
        /// Files were added to or changed in the library: the album takes in the items that now
        /// belong to it.
        /// </summary>
        protected virtual void OnFilesChanged(IEnumerable<LibraryItemViewModel> addedItems, IEnumerable<LibraryItemViewModel> modifiedItems)
        {
        }

        /// <summary>
        /// Another process changed the library.
        /// </summary>
        protected virtual void OnExternalMediaLibraryUpdated()
        {
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);
            MiniHubSmartAlbum = newValue as MiniHubSmartAlbum;
            title = null;
            ReportPropertyChanged("Title");
            if (IsActive)
            {
                UpdateData();
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += ExternalMediaLibraryUpdateReceived;
            UpdateData();
        }

        protected override void OnDeactivated()
        {
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate -= ExternalMediaLibraryUpdateReceived;
            base.OnDeactivated();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate -= ExternalMediaLibraryUpdateReceived;
            }

            base.Dispose(disposing);
        }

        private void ExternalMediaLibraryUpdateReceived(object sender, EventArgs e)
        {
            BeginInvoke(OnExternalMediaLibraryUpdated);
        }

        /// <summary>
        /// Deleted files leave the album; added and changed files are read as items (library
        /// thread) and handed to OnFilesChanged on the view model's thread.
        /// </summary>
        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            if (sender == null || e == null || MiniHubSmartAlbum == null)
                return;

            var deletedKeys = e.Deleted.Select(file => file.PKFile).ToList();
            var addedKeys = e.Added.Select(file => file.PKFile).ToList();
            var modifiedKeys = e.Modified.Select(file => file.PKFile).ToList();
            var changedKeys = addedKeys.Concat(modifiedKeys).ToList();
            var changedItems = changedKeys.Count == 0
                ? new List<LibraryItemViewModel>()
                : BaseQuery(sender).Where(item => changedKeys.Contains(item.FileKey)).ToList();
            var addedItems = changedItems.Where(item => addedKeys.Contains(item.FileKey)).ToList();
            var modifiedItems = changedItems.Where(item => !addedKeys.Contains(item.FileKey)).ToList();

            BeginInvoke(() =>
            {
                foreach (var item in albumItems.Where(item => deletedKeys.Contains(item.FileKey)).ToList())
                {
                    albumItems.Remove(item);
                }

                OnFilesChanged(addedItems, modifiedItems);
            });
        }

        #region Selection
        public IList<IUIMediaItem> SelectedItems
        {
            get { return selectedItems; }
        }

        [ViewModelBase.PropertyDependency("SelectedItems")]
        public bool IsSingleSelection
        {
            get { return selectedItems.Count == 1; }
        }

        [ViewModelBase.PropertyDependency("SelectedItems")]
        public bool IsEmptySelection
        {
            get { return selectedItems.Count == 0; }
        }

        public bool CanSingleSelect
        {
            get { return true; }
        }

        public void SetSelectedItems(IList<IUIMediaItem> value)
        {
            if (value != selectedItems)
            {
                selectedItems = value ?? EmptyItemsList;
                selectionChanged(this, EventArgs.Empty);
                ReportPropertyChanged("SelectedItems");
            }
        }

        IEnumerable ISelectionProvider.SelectedItems
        {
            get { return SelectedItems; }
        }

        SelectionSource ISelectionProvider.SelectionSource
        {
            get { return SelectionSource.MediaItems; }
        }

        IEnumerable ISelectionProvider.Items
        {
            get { return albumItems; }
        }

        GroupDescription ISelectionProvider.Description
        {
            get { return null; }
        }

        SortDescription? ISelectionProvider.SortDescription
        {
            get { return null; }
        }

        event EventHandler ISelectionProvider.SelectionChanged
        {
            add { selectionChanged += value; }
            remove { selectionChanged -= value; }
        }
        #endregion
    }
}
