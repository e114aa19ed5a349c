/*
 * Shows the contents of one playlist or album from the local media library and keeps that list
 * current as the library changes. When the item context is set, the context is taken as the
 * current Playlist. The title is then read on the library adapter, and PlaylistQuery runs there
 * too, with its results materialized with ToList. The results are posted to the dispatcher, which
 * replaces Items and rebuilds a sorted collection view. Folder, external and file-change
 * notifications either rerun the whole query or patch Items by file key. Selection is replaced as
 * a whole through SetSelectedItems and forwarded to the explicit ISelectionProvider members, and
 * Create builds drag-and-drop data from the dragged or loaded items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using MiniHub.Helper;
using MiniHub.Views;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    [ExportViewModel("MainViewMode.PlaylistEdit")]
    [ExportViewModel("MainViewMode.PhotoVideoAlbum")]
    public partial class PlaylistViewModel : CommandsViewModelBase, IBrowsingViewModel, ISelectionProvider, ISelectedItemsProvider, IDragDataProvider, IBrowsingExtension, IItemInfoSupportingViewModel
    {
        /// <summary>
        /// Built in the constructor with UpdateQuery handed to the wrapper, so it holds a path back
        /// into a full requery.
        /// </summary>
        private CoreSettingsWrapper coreSettings;
        private MediaItemDisplayMode mediaItemDisplayMode;
        private ICollectionView filteringModes;
        /// <summary>
        /// Last filter mode taken from FilteringModes; filteringModes_CurrentChanged compares
        /// against it so that a CurrentChanged without a real change of mode does not requery.
        /// </summary>
        private ImageVideoFilterModes currentFilterMode;

        /// <summary>
        /// Never null: SetSelectedItems replaces null with EmptyItemsList, so the Count and
        /// FirstOrDefault calls in the selection properties need no null check.
        /// </summary>
        private IList<IUIMediaItem> selectedItems = EmptyItemsList;
        private string title = string.Empty;

        /// <summary>
        /// Starts with an empty delegate, so SetSelectedItems can raise it without a null check;
        /// ISelectionProvider.SelectionChanged adds and removes handlers here.
        /// </summary>
        private event EventHandler selectionChanged = delegate { };

        #region Init

        /// <summary>
        /// The order of this array is the order shown by FilteringModes, and MoveCurrentToFirst
        /// makes All the starting mode.
        /// </summary>
        private readonly ImageVideoFilterModes[] rawFilterModes =
        {
            ImageVideoFilterModes.All,
            ImageVideoFilterModes.Photos,
            ImageVideoFilterModes.Videos
        };

        /// <summary>
        /// Subscribes to indexed-folder changes of the local library, the same library that
        /// LibraryAdapter returns, for the life of the instance.
        /// </summary>
        protected PlaylistViewModel()
        {
            coreSettings = new CoreSettingsWrapper(UpdateQuery);
            MediaLibraries.LocalLibrary.IndexedFoldersChanged += LibraryAdapter_IndexedFoldersChanged;
        }

        /// <summary>
        /// ItemContext must be a Playlist; the cast throws for any other type, and a null context
        /// makes the PKPlaylist read below throw.
        /// </summary>
        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            CurrentPlaylist = (Playlist)ItemContext;

            // The id is copied into a local so the background lambda uses the playlist that was
            // current at this call, even if CurrentPlaylist changes before the lambda runs.
            var playlistId = CurrentPlaylist.PKPlaylist;
            LibraryAdapter.BeginInvoke(
                medialibrary =>
                {
                    title = GetTitle(medialibrary, playlistId);
                    ReportPropertyChanged("Title");
                });
            // The item query starts right away and is not ordered after the title read; both are
            // queued on the library adapter.
            UpdateQuery();
        }

        /// <summary>
        /// Yields at most one string. The subclass checks come before the playlist type, so both
        /// album subclasses report Movie. A playlist type that matches nothing gives Track only
        /// when music browsing is supported, and an empty sequence otherwise.
        /// </summary>
        public IEnumerable<string> MediaKindStrings
        {
            get
            {
                if(this is TVShowAlbumViewModel)
                    yield return MediaKind.Movie.ToString();
                else if(this is MovieAlbumViewModel)
                    yield return MediaKind.Movie.ToString();
                else if(this.CurrentPlaylist.PlaylistType == PlaylistType.PhotoAlbum || this.CurrentPlaylist.PlaylistType == PlaylistType.SmartPhotoAlbum)
                    yield return MediaKind.Photo.ToString();
                else if(this.CurrentPlaylist.PlaylistType == PlaylistType.VideoAlbum || this.CurrentPlaylist.PlaylistType == PlaylistType.SmartVideoAlbum)
                    yield return MediaKind.Movie.ToString();
                else if(MiniHub.Helper.ArgumentProcessor.Instance.IsMusicBrowsingSupported)
                    yield return MediaKind.Track.ToString();
            }
        }

        /// <summary>
        /// Yields at most one kind. Smart photo-video albums report Movie, photo albums Photo, and
        /// video albums Movie. Anything else gives Track or nothing, depending on music browsing
        /// support. OverviewCommand and ContentType read this.
        /// </summary>
        public IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                if(this.CurrentPlaylist.PlaylistType == PlaylistType.SmartPhotoVideoAlbum || this.CurrentPlaylist.PlaylistType == PlaylistType.SmartPhotoVideoAlbumBackgroundTask)
                {
                    yield return MediaKind.Movie;
                }
                else if(this.CurrentPlaylist.PlaylistType == PlaylistType.PhotoAlbum || this.CurrentPlaylist.PlaylistType == PlaylistType.SmartPhotoAlbum)
                    yield return MediaKind.Photo;
                else if(this.CurrentPlaylist.PlaylistType == PlaylistType.VideoAlbum || this.CurrentPlaylist.PlaylistType == PlaylistType.SmartVideoAlbum)
                    yield return MediaKind.Movie;
                else if(MiniHub.Helper.ArgumentProcessor.Instance.IsMusicBrowsingSupported)
                    yield return MediaKind.Track;
            }
        }

        /// <summary>
        /// Requeries when any folder changed. Video content also requeries when a folder scanning
        /// "video" is added or removed, and movie content when one scanning "video/movie" is. The
        /// requery is posted through the dispatcher, and UpdateQuery then moves the work onto the
        /// library adapter.
        /// </summary>
        private void LibraryAdapter_IndexedFoldersChanged(object sender, IndexedFoldersChangedEventArgs e)
        {
            if(e.Result.ChangedFolders.Any() ||
               (ContentType == "ContentType.Video" &&
                   (e.Result.NewFolders.Any(folder => folder.ScannedMediaKindsStrings.Contains("video")) ||
                    e.Result.RemovedFolders.Any(folder => folder.ScannedMediaKindsStrings.Contains("video")))) ||
               (ContentType == "ContentType.Movie" &&
                   (e.Result.NewFolders.Any(folder => folder.ScannedMediaKindsStrings.Contains("video/movie")) ||
                    e.Result.RemovedFolders.Any(folder => folder.ScannedMediaKindsStrings.Contains("video/movie")))))
                Dispatcher.BeginInvoke(new Action(() => UpdateQuery()));
        }

        protected Playlist CurrentPlaylist { get; set; }

        public override string SearchEmptyText
        {
            get
            {
                return Elnolin.Sdk.Resources.Strings.IDS_MEDIAITEM_SEARCHEMPTY;
            }
        }

        /// <summary>
        /// Maps the view mode to a content type. Example: with ViewMode
        /// "MainViewMode.PhotoVideoAlbum", a PhotoAlbum playlist yields Photo and gives
        /// "ContentType.Image", while a SmartPhotoVideoAlbum yields Movie and gives
        /// "ContentType.Video". Every other mode, including PlaylistEdit, gives
        /// "ContentType.Music".
        /// </summary>
        protected override string ContentType
        {
            get
            {
                if(this.ViewMode == "MainViewMode.PhotoAlbum")
                    return "ContentType.Image";
                if(this.ViewMode == "MainViewMode.VideoAlbum")
                    return "ContentType.Video";
                if(this.ViewMode == "MainViewMode.PhotoVideoAlbum")
                    return this.MediaKinds.First() == MediaKind.Photo ? "ContentType.Image" : "ContentType.Video";
                return "ContentType.Music";
            }
        }

        /// <summary>
        /// Null until the first query result arrives. In this code it is always replaced by a fresh
        /// list on the dispatcher and never changed in place, and each replacement is followed by
        /// CreateCollectionView.
        /// </summary>
        public IEnumerable<IMediaItem> Items
        {
            get;
            private set;
        }

        /// <summary>
        /// Rebuilt by CreateCollectionView each time Items is replaced; views bind to this rather
        /// than to Items directly.
        /// </summary>
        public ICollectionView CurrentCollectionView
        {
            get;
            private set;
        }
        #endregion

        #region ISelectionProvider
        public override ISelectedItemsProvider SelectedItemsProvider
        {
            get
            {
                return this;
            }
        }

        public IList<IUIMediaItem> SelectedItems
        {
            get
            {
                return selectedItems;
            }
        }

        /// <summary>
        /// Declared as depending on SelectedItems, like the two selection flags below, since all
        /// three are computed from selectedItems.
        /// </summary>
        [ViewModelBase.PropertyDependency("SelectedItems")]
        public IUIMediaItem SelectedItem
        {
            get
            {
                return selectedItems.FirstOrDefault();
            }
        }

        [ViewModelBase.PropertyDependency("SelectedItems")]
        public bool IsSingleSelection
        {
            get
            {
                return selectedItems.Count == 1;
            }
        }

        [ViewModelBase.PropertyDependency("SelectedItems")]
        public bool IsEmptySelection
        {
            get
            {
                return selectedItems.Count == 0;
            }
        }

        /// <summary>
        /// Compares by reference: passing the same list instance again, even after changing its
        /// contents, raises nothing. The event fires before the property notification, and a null
        /// value is stored as EmptyItemsList.
        /// </summary>
        public void SetSelectedItems(IList<IUIMediaItem> value)
        {
            if(value != selectedItems)
            {
                selectedItems = value ?? EmptyItemsList;
                selectionChanged(this, EventArgs.Empty);
                ReportPropertyChanged("SelectedItems");
            }
        }
        #endregion

        #region View title

        protected override LibraryAdapter LibraryAdapter
        {
            get
            {
                return MediaLibraries.LocalLibrary;
            }
        }

        public override string Title
        {
            get
            {
                return title;
            }
        }

        public override bool IsBrowsingView
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns a new command on each read. Execution picks the overview view by checking the
        /// subclass type first, then whether MediaKinds holds Track, then Photo, and falls back to
        /// the video albums view, also when MediaKinds is empty.
        /// </summary>
        public override ICommand OverviewCommand
        {
            get
            {
                return new GenericCommand()
                {
                    ExecuteCallback = action =>
                    {
                        if(this is TVShowAlbumViewModel)
                            this.MainView.TrySelectView("MiniHubSpecificViewMode.TVShowAlbums");
                        else if(this is MovieAlbumViewModel)
                            this.MainView.TrySelectView("MiniHubSpecificViewMode.MovieAlbums");
                        else if(this.MediaKinds.Contains(MediaKind.Track))
                            this.MainView.TrySelectView("MiniHubSpecificViewMode.MusicPlaylists");
                        else if(this.MediaKinds.Contains(MediaKind.Photo))
                            this.MainView.TrySelectView("MiniHubSpecificViewMode.ImageAlbums");
                        else
                            this.MainView.TrySelectView("MiniHubSpecificViewMode.VideoAlbums");
                    }
                };
            }
        }

        /// <summary>
        /// Runs the playlist query on the library adapter and posts the results to the dispatcher.
        /// QueryFinished is in a finally block, so it also runs if the query throws. It runs once
        /// the results are posted, which can be before the dispatcher has applied them to Items.
        /// </summary>
        private void UpdateQuery()
        {
            LibraryAdapter.BeginInvoke(medialibrary =>
            {
                try
                {
                    this.QueryStarted();
                    // ToList enumerates the query here on the library adapter, so the dispatcher
                    // only receives a finished list.
                    var items = PlaylistQuery(medialibrary).ToList();
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Items = items;
                        ReportPropertyChanged("Items");
                        CreateCollectionView();
                    }));
                }
                finally
                {
                    this.QueryFinished();
                }
            });
        }

        /// <summary>
        /// Builds a sorted view over the current Items. The cast to ListCollectionView depends on
        /// Items being a list, which every assignment in this code ensures. Because Items is a new
        /// list each time, the default view is new too, so sort descriptions do not pile up across
        /// rebuilds.
        /// </summary>
        protected virtual void CreateCollectionView()
        {
            var collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(this.Items);
            if(CurrentPlaylist != null)
            {
                // Music playlists are sorted by a custom comparer. It gets an empty collection,
                // the descriptions read from the view setting named "Main.MusicPlaylistView" plus
                // the playlist name, and Position ascending.
                if(CurrentPlaylist.PlaylistType == PlaylistType.MusicPlaylist || CurrentPlaylist.PlaylistType == PlaylistType.SmartMusicPlaylist)
                {
                    var settings = MiniHubViewSettingsHelper.Value.GetSettingDefaultDetail("Main.MusicPlaylistView" +
                                                                                           CurrentPlaylist.Name);
                    var customSortDescriptions = SortDescriptionsHelper.CreateSortDescriptionsByViewSetting(settings);
                    collectionView.CustomSort = new MusicCustomSort(new SortDescriptionCollection(),
                                                                    customSortDescriptions,
                                                                    new SortDescriptionCollection
                                                                    {new SortDescription("Position", ListSortDirection.Ascending)});
                }
                else
                {
                    // The stored sorting mode is cast to the SDK sort enum. A value matching none
                    // of the branches adds no sort, and the items keep the order the query
                    // returned.
                    var sortMode = (Elnolin.Sdk.ViewModels.ItemSortMode)CurrentPlaylist.SortingMode;

                    if(sortMode == Elnolin.Sdk.ViewModels.ItemSortMode.FileCreationTime)
                        collectionView.SortDescriptions.Add(new SortDescription("ItemCreationTime", ListSortDirection.Ascending));
                    else if(sortMode == Elnolin.Sdk.ViewModels.ItemSortMode.FileType)
                    {
                        // File-type sorting orders by MimeType and then by FileName within each
                        // type.
                        collectionView.SortDescriptions.Add(new SortDescription("MimeType", ListSortDirection.Ascending));
                        collectionView.SortDescriptions.Add(new SortDescription("FileName", ListSortDirection.Ascending));
                    }
                    else if(sortMode == Elnolin.Sdk.ViewModels.ItemSortMode.Title)
                        collectionView.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
                    else if(sortMode ==  Elnolin.Sdk.ViewModels.ItemSortMode.FileName)
                        collectionView.SortDescriptions.Add(new SortDescription("FileName", ListSortDirection.Ascending));
                    else if(sortMode == Elnolin.Sdk.ViewModels.ItemSortMode.PlaylistPosition)
                        collectionView.SortDescriptions.Add(new SortDescription("Position", ListSortDirection.Ascending));
                }
            }

            // With no current playlist the view is published unsorted.
            CurrentCollectionView = collectionView;
            ReportPropertyChanged("CurrentCollectionView");
        }

        /// <summary>
        /// Returns null when no playlist has that id, and Title then reads null.
        /// </summary>
        private string GetTitle(MediaLibrary mediaLibrary, long playlistId)
        {
            return mediaLibrary.Entities.Playlist
                .Where(playlist => playlist.PKPlaylist == playlistId)
                .Select(playlist => playlist.Name).FirstOrDefault();
        }

        /// <summary>
        /// Rereads the title on each activation, since the playlist may have been renamed. It also
        /// subscribes to external library updates, and OnDeactivated removes that subscription.
        /// </summary>
        protected override void OnActivated()
        {
            if(CurrentPlaylist != null)
            {
                var playlistId = CurrentPlaylist.PKPlaylist;
                LibraryAdapter.BeginInvoke(
                    medialibrary =>
                    {
                        title = GetTitle(medialibrary, playlistId);
                        ReportPropertyChanged("Title");
                    });
            }
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += ExternalMediaLibraryUpdateReceived;
        }

        protected override void OnDeactivated()
        {
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate -= ExternalMediaLibraryUpdateReceived;
        }

        /// <summary>
        /// Refreshes the title and reruns the whole query on the library adapter, like UpdateQuery
        /// but without the QueryStarted and QueryFinished calls. CurrentPlaylist is read inside the
        /// lambda, so it uses whatever playlist is current when the work runs.
        /// </summary>
        private void ExternalMediaLibraryUpdateReceived(object sender, EventArgs e)
        {
            LibraryAdapter.BeginInvoke(
                medialibrary =>
                {
                    if(CurrentPlaylist != null)
                    {
                        title = GetTitle(medialibrary, CurrentPlaylist.PKPlaylist);
                        ReportPropertyChanged("Title");
                    }
                    var items = PlaylistQuery(medialibrary).ToList();
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Items = items;
                        ReportPropertyChanged("Items");
                        CreateCollectionView();
                    }));
                });
        }

        /// <summary>
        /// Patches Items for file changes instead of reloading. The queries run on the calling
        /// thread against sender, and every change to Items is posted to the dispatcher. Deleted,
        /// modified and added files are handled in that order, each with its own post.
        /// </summary>
        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            if(e == null || sender == null)
                return;

            if(e.Deleted.Any() == true)
            {
                var deletedFileKeys = e.Deleted.Select(f => f.PKFile).ToList();
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    DeleteItemsFromCollection(deletedFileKeys);
                }));
            }
            if(e.Modified.Any() == true)
            {
                // && binds tighter than ||, so this passes when a file changed IsHidden, or when
                // it changed StateInternal together with IsRemovedChanged.
                if(e.Modified.Any(f => f.ChangedProperties.Contains("IsHidden") || f.ChangedProperties.Contains("StateInternal") && f.IsRemovedChanged == true) == true)
                {
                    // Once the check above passes, every modified file in the event is sorted into
                    // removed and kept, not only the files that triggered it.
                    var deletedFileKeys = e.Modified.Where(f => f.IsRemoved == true || f.IsHidden == true).Select(f => f.PKFile).ToList();
                    if(deletedFileKeys.Any() == true)
                    {
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            DeleteItemsFromCollection(deletedFileKeys);
                        }));
                    }
                    var addedFileKeys = e.Modified.Where(f => f.IsRemoved == false && f.IsHidden == false).Select(f => f.PKFile).ToList();
                    if(addedFileKeys.Any() == true)
                    {
                        // The whole playlist query is run and filtered to the changed keys.
                        // Example: keys {5, 9} and a query returning files 5 and 12 add only file
                        // 5, since 9 is not part of this playlist's result.
                        var newItems = PlaylistQuery(sender).Where(f => addedFileKeys.Contains(f.FileKey)).ToList();
                        if(newItems.Any() == true)
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AddItemsToCollection(newItems);
                            }));
                        }
                    }
                }
            }
            if(e.Added.Any() == true)
            {
                // Added files that are already removed or hidden are dropped before querying.
                var addedFileKeys = e.Added.Where(f => f.IsRemoved == false && f.IsHidden == false).Select(f => f.PKFile).ToList();
                if(addedFileKeys.Any() == true)
                {
                    var newItems = PlaylistQuery(sender).Where(f => addedFileKeys.Contains(f.FileKey)).ToList();
                    if(newItems.Any() == true)
                    {
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AddItemsToCollection(newItems);
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing before the first load or for no keys. Only LibraryItemViewModel entries can
        /// match a key. When something matches, a new list without those entries replaces Items,
        /// and the view is rebuilt.
        /// </summary>
        private void DeleteItemsFromCollection(IList<long> fileKeys)
        {
            if(fileKeys.IsNullOrEmpty() == true || this.Items == null)
                return;

            var deletedItems = this.Items.OfType<LibraryItemViewModel>().Where(item => fileKeys.Contains(item.FileKey)).ToList();
            if(deletedItems.Any() == true)
            {
                var newItems = this.Items.ToList();
                if(newItems.IsNullOrEmpty() == true)
                    return;

                // List.Remove takes out the first equal entry for each matched item.
                foreach(var item in deletedItems)
                    newItems.Remove(item);

                this.Items = newItems;
                ReportPropertyChanged("Items");
                CreateCollectionView();
            }
        }

        /// <summary>
        /// Does nothing before the first load, so changes that arrive before UpdateQuery completes
        /// are covered by that query's result. New items are appended at the end, and
        /// CreateCollectionView then reapplies sorting.
        /// </summary>
        private void AddItemsToCollection(IList<LibraryItemViewModel> items)
        {
            if(items.IsNullOrEmpty() == true || this.Items == null)
                return;

            var newItems = this.Items.ToList();

            foreach(var item in items)
            {
                // Duplicates are skipped with List.Contains, which relies on the item type's
                // equality.
                if(newItems.Contains(item) == false)
                    newItems.Add(item);
            }
            this.Items = newItems.ToList();
            ReportPropertyChanged("Items");
            CreateCollectionView();
        }

        #endregion

        #region IDragDataProvider
        /// <summary>
        /// Builds drag data from the dragged items. A ViewModeInfo among them stands for the whole
        /// playlist, so the loaded Items are used instead. If nothing has loaded yet, the query
        /// runs synchronously through LibraryAdapter.Invoke.
        /// </summary>
        public DataObject Create(IList items)
        {
            var dataExchangeObject = new DataObject();
            var fileList = new System.Collections.Specialized.StringCollection();
            var fileKeyList = new FileKeyList();

            // By default only the IMediaItem entries of the dragged list are used; other entries
            // are ignored.
            IEnumerable<IMediaItem> mediaItems = items.OfType<IMediaItem>();
            if(items.OfType<ViewModeInfo>().FirstOrDefault() != null)
            {
                if(Items == null)
                {
                    LibraryAdapter.Invoke(
                        medialibrary =>
                        {
                            mediaItems = PlaylistQuery(medialibrary).ToList();
                        }, DispatcherPriority.Normal);
                }
                else
                {
                    mediaItems = Items;
                }
            }
            foreach(var item in mediaItems)
            {
                // Online files give their local path. Offline files give only their file key,
                // unless they are OneDrive offline files, which give both.
                if(item.IsFileOffline == false)
                {
                    var filePath = item.Uri.LocalPath;
                    fileList.Add(filePath);
                }
                var itemViewModel = item as LibraryItemViewModel;
                if(itemViewModel != null)
                {
                    fileKeyList.Add(itemViewModel.FileKey);
                    if(item.IsFileOffline && itemViewModel.IsOneDriveFileOffline)
                        fileList.Add(item.Uri.LocalPath);

                }
            }

            // Each format is attached only when it has content, so a drag of offline-only items
            // carries file keys but no file drop list.
            if(fileKeyList.Empty == false)
                dataExchangeObject.SetData(fileKeyList);

            if(fileList.Count > 0)
            {
                // The shell ID list is set next to the plain file drop list for the same paths.
                dataExchangeObject.SetData(@"Shell IDList Array", NativeMethods.CreateShellIDList(fileList));
                dataExchangeObject.SetFileDropList(fileList);
            }
            // An analytics event is recorded on every call, even when the returned object carries
            // no data.
            GAnalyticsHelper.TrackEvent("Happend Screen", "General", "Handover files from TELREVIO to applications", "Handover files from TELREVIO to applications via D&D");

            return dataExchangeObject;
        }
        #endregion


        #region ISelectedItemsProvider
        /// <summary>
        /// Single selection is always allowed here.
        /// </summary>
        bool ISelectedItemsProvider.CanSingleSelect
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region ISelectionProvider
        /// <summary>
        /// The explicit ISelectionProvider members forward to the public selection state above.
        /// </summary>
        System.Collections.IEnumerable ISelectionProvider.SelectedItems
        {
            get
            {
                return SelectedItems;
            }
        }

        bool ISelectionProvider.IsSingleSelection
        {
            get
            {
                return IsSingleSelection;
            }
        }

        bool ISelectionProvider.IsEmptySelection
        {
            get
            {
                return IsEmptySelection;
            }
        }

        SelectionSource ISelectionProvider.SelectionSource
        {
            get
            {
                return SelectionSource.MediaItems;
            }
        }

        System.Collections.IEnumerable ISelectionProvider.Items
        {
            get
            {
                return Items;
            }
        }

        /// <summary>
        /// No grouping is offered to selection consumers.
        /// </summary>
        GroupDescription ISelectionProvider.Description
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// No sort description is offered; sorting lives in CurrentCollectionView.
        /// </summary>
        SortDescription? ISelectionProvider.SortDescription
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Handlers go straight onto the private event that SetSelectedItems raises.
        /// </summary>
        event EventHandler ISelectionProvider.SelectionChanged
        {
            add
            {
                this.selectionChanged += value;
            }
            remove
            {
                this.selectionChanged -= value;
            }
        }
        #endregion


        #region ZOOM
        /// <summary>
        /// True once any loaded item is a photo or a movie, and false before the first load. The
        /// display-mode flags below use the same test.
        /// </summary>
        [ViewModelBase.PropertyDependency("Items")]
        public virtual bool CanZoom
        {
            get
            {
                return this.Items == null ? false : this.Items.Any(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo || item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Movie);
            }
        }
        [ViewModelBase.PropertyDependency("Items")]
        public virtual bool IsZoomVisible
        {
            get
            {
                return this.Items == null ? false : this.Items.Any(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo || item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Movie);
            }
        }
        #endregion

        #region MEDIAITEM_DISPLAY_MODE
        [ViewModelBase.PropertyDependency("Items")]
        public virtual bool CanChangeMediaItemDisplayMode
        {
            get
            {
                return this.Items == null ? false : this.Items.Any(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo || item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Movie);
            }
        }
        [ViewModelBase.PropertyDependency("Items")]
        public virtual bool IsMediaItemDisplayModesSelectorVisible
        {
            get
            {
                return this.Items == null ? false : this.Items.Any(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo || item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Movie);
            }
        }
        /// <summary>
        /// Raises a change only when the value actually differs.
        /// </summary>
        public virtual MediaItemDisplayMode MediaItemDisplayMode
        {
            get
            {
                return this.mediaItemDisplayMode;
            }
            set
            {
                if(value != this.mediaItemDisplayMode)
                {
                    this.mediaItemDisplayMode = value;
                    ReportPropertyChanged("MediaItemDisplayMode");
                }
            }
        }
        #endregion

        #region FILTER
        /// <summary>
        /// Reports that the base media filter is not supported.
        /// </summary>
        public override bool IsMediaFilterSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Created on first read: the default view over rawFilterModes is moved to All,
        /// CurrentChanged is hooked up, and currentFilterMode is set. Before that first read,
        /// currentFilterMode holds the enum's default value.
        /// </summary>
        public ICollectionView FilteringModes
        {
            get
            {
                if(filteringModes == null)
                {
                    filteringModes = CollectionViewSource.GetDefaultView(rawFilterModes);
                    filteringModes.MoveCurrentToFirst();
                    filteringModes.CurrentChanged += filteringModes_CurrentChanged;
                    currentFilterMode = (ImageVideoFilterModes)filteringModes.CurrentItem;
                }

                return filteringModes;
            }
        }

        /// <summary>
        /// Requeries only on a real change: moving from All to Photos stores Photos and calls
        /// UpdateQuery, while reselecting the same mode does nothing.
        /// </summary>
        private void filteringModes_CurrentChanged(object sender, EventArgs e)
        {
            if(this.currentFilterMode == (ImageVideoFilterModes)this.filteringModes.CurrentItem)
                return;

            this.currentFilterMode = (ImageVideoFilterModes)this.filteringModes.CurrentItem;
            UpdateQuery();
        }
        #endregion
    }
}
