/*
 * Lists the local library's photo or video albums grouped by album type, tracks which of them the
 * user has selected, and turns that selection into navigation or drag data. The constructor defers
 * Initialize through BeginInvoke. Initialize builds an AlbumsQuery for the first supported media
 * kind and routes its Started and Finished events, plus external library updates, back through
 * BeginInvoke. Each query run clears the shared items collection, refills it and rebuilds the
 * grouped collection view over it. SwitchToDetailView picks a target view from the album type, and
 * Create collects file keys and existing file paths from the albums for drag and drop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using MiniHub.Enums;
using MiniHub.Helper;
using Ellemex.Library;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Helper;

using LibraryAdapter = Ellemex.Framework.MediaLibrary.LibraryAdapter;
using System.Collections.Specialized;
using System.Globalization;

namespace MiniHub.ViewModels
{
    public class PhotoVideoAlbumsViewModel : MainViewModelBase, IDragSource, ISelectedItemsProvider, ISelectionProvider,IDragDataProvider
    {
        /// <summary>
        /// Stays null until the deferred Initialize runs, so nothing may call Refresh on it before
        /// then.
        /// </summary>
        private AlbumsQuery query;
        private readonly ICoreSettings coreSettings;
        private ICollectionView collectionView;
        /// <summary>
        /// SetSelectedItems stores the caller's list by reference, so later edits to that list show
        /// through here without any change notification.
        /// </summary>
        private IList<IAlbum> selectedItems = new List<IAlbum>();

        /// <summary>
        /// This one instance backs every collection view built here: query start clears it and
        /// query finish refills it.
        /// </summary>
        private readonly ObservableCollection<IAlbum> items = new ObservableCollection<IAlbum>();

        /// <summary>
        /// Starts with an empty handler so OnSelectionChanged can raise the event without a null
        /// check, even when nobody has subscribed.
        /// </summary>
        private event EventHandler selectionChanged = new EventHandler((sender, e) => { });

        public PhotoVideoAlbumsViewModel(ICoreSettings coreSettings)
        {
            if (coreSettings == null)
            {
                throw new ArgumentNullException("coreSettings");
            }
            this.coreSettings = coreSettings;
            // Posting Initialize rather than calling it keeps the virtual LibraryAdapter and
            // GetAlbumQuery overrides out of the constructor and delays query setup until the
            // invoke runs.
            BeginInvoke(Initialize);
        }

        /// <summary>
        /// Factory hook that lets a subclass substitute its own query. It is called once, from
        /// Initialize.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "coreSettings")]
        protected virtual AlbumsQuery GetAlbumQuery(LibraryAdapter libraryAdapter, ICoreSettings coreSettings, MediaKind mediaKind)
        {
            return new AlbumsQuery(libraryAdapter, coreSettings, mediaKind);
        }

        protected void Initialize()
        {
            if (LibraryAdapter == null)
            {
                throw new InvalidOperationException("Browsing view models must provide Library Adapter");
            }
            // First() throws InvalidOperationException when MediaKinds yields nothing, which
            // happens when neither image nor video browsing is supported.
            query = GetAlbumQuery(LibraryAdapter, coreSettings, MediaKinds.First());
            // Both handlers post their work through BeginInvoke instead of running it inline, so
            // items is only changed from invoked callbacks.
            query.Started += (s, e) => BeginInvoke(OnQueryStarted);
            query.Finished += (s, e) => BeginInvoke(() => OnQueryFinished(e.Items));
            // An external library update simply reruns the query, which goes through the same
            // clear-and-refill cycle as the first load.
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += (sender, args) =>
                BeginInvoke(() =>
                {
                    query.Refresh();
                });

            // The view is created over items straight away, while items may still be empty;
            // OnQueryFinished replaces it once results arrive.
            query.Refresh();
            CreateCollectionView(items);
        }

        protected virtual void CreateCollectionView(ObservableCollection<IAlbum> albums)
        {
            var result = new ListCollectionView(albums);
            // The grouping is attached here, so a subclass overriding CreateCollectionView decides
            // for itself whether albums are grouped.
            result.GroupDescriptions.Add(new AlbumTypeGroupDescription());
            CollectionView = result;
        }

        protected override void OnActivated()
        {
            base.OnActivated();
        }

        private void OnQueryStarted()
        {
            IsLoading = true;
            // Clearing when the query starts keeps a repeated Refresh from appending a second copy
            // of every album.
            items.Clear();
        }

        private void OnQueryFinished(IEnumerable<IAlbum> albums)
        {
            // ToList materializes the result once, and each Add then raises its own collection
            // change on items.
            albums.ToList().ForEach(playlist => items.Add(playlist));

            IsLoading = false;
            // A new ListCollectionView is built after every query, so the setter always sees a
            // different instance and reports the change.
            CreateCollectionView(items);
            MiniHubBrowsingViewModel.StartScannerOnce();
        }

        public ICollectionView CollectionView
        {
            get
            {
                return collectionView;
            }
            set
            {
                // The reference comparison suppresses notifications when the same view is assigned
                // again.
                if (collectionView != value)
                {
                    collectionView = value;
                    ReportPropertyChanged("CollectionView");
                }
            }
        }

        /// <summary>
        /// Image is yielded before Video, so callers using First() get Image when both are
        /// supported. Example: both flags set gives [Image, Video] and First() is Image; only video
        /// set gives [Video].
        /// </summary>
        protected virtual IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                if (ArgumentProcessor.Instance.IsImageBrowsingSupported)
                {
                    yield return MediaKind.Image;
                }
                if (ArgumentProcessor.Instance.IsVideoBrowsingSupported)
                {
                    yield return MediaKind.Video;
                }
            }
        }

        protected override string ContentType
        {
            get { return "ContentType.ImageVideo"; }
        }

        public IList<IAlbum> SelectedItems
        {
            get
            {
                return selectedItems;
            }
        }

        [ViewModelBase.PropertyDependency("SelectedItems")]
        public bool IsMultipleSelection
        {
            // True for two or more entries. Example: a count of 1 gives false, and 2 or 3 give
            // true.
            get { return selectedItems != null && selectedItems.Count >= 2; }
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

        [ViewModelBase.PropertyDependency("SelectedItems")]
        public IAlbum SelectedItem
        {
            // The first selected album, or null when the selection is empty; SwitchToDetailView
            // works only on this entry.
            get { return selectedItems.FirstOrDefault(); }
        }

        [ViewModelBase.PropertyDependency("SelectedItems")]
        public bool IsSelectionContainingOnlineItems
        {
            get
            {
                // Only entries that also implement IMediaItem are checked, so an empty selection,
                // or one with no such entries, yields false.
                return selectedItems.OfType<IMediaItem>().Any(item =>
                            !item.IsFileOffline ||
                            item is LibraryItemViewModel && ((LibraryItemViewModel)item).IsOneDriveFileOffline);
            }
        }

        [ViewModelBase.PropertyDependency("SelectedItems")]
        public bool IsSelectionContainingOneDrivePhotos
        {
            get
            {
                return selectedItems.OfType<LibraryItemViewModel>().Any(item => item.IsOneDriveFileOffline);
            }
        }

        public void SetSelectedItems(IList<IAlbum> value)
        {
            // Rejecting null keeps the count-based properties from ever reading a null list after
            // this call.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            selectedItems = value;

            ReportPropertyChanged("SelectedItems");
            // Raising the event after the property notification means subscribers read the already
            // replaced list.
            OnSelectionChanged();
        }

        public virtual void SwitchToDetailView()
        {
            var album = SelectedItem;
            // With nothing selected there is nowhere to navigate, so the method returns without
            // side effects.
            if (album == null)
            {
                return;
            }

            // Smart and rated types navigate at once with a prebuilt MiniHubSmartAlbum. Album
            // types that need a library entity post a key and a callback to LibraryAdapter, and
            // the callback posts the navigation back through BeginInvoke.
            switch (album.Type)
            {
                case AlbumType.Rated:
                    // The photo or video view name comes from the first media kind, as it does in
                    // the other non-movie smart branches.
                    MainView.TrySelectView(MediaKinds.First() == MediaKind.Image ? "MainViewMode.PhotoRatedSmartAlbum" : "MainViewMode.VideoRatedSmartAlbum", new MiniHubSmartAlbum() { SmartAlbumType = MiniHubSmartAlbumType.Rated, MediaKind = MediaKinds.First() });
                    break;
                case AlbumType.RecentlyAdded:
                    MainView.TrySelectView(MediaKinds.First() == MediaKind.Image ? "MainViewMode.PhotoRecentlySmartAlbum" : "MainViewMode.VideoRecentlySmartAlbum", new MiniHubSmartAlbum() { SmartAlbumType = MiniHubSmartAlbumType.RecentlyAdded, MediaKind = MediaKinds.First() });
                    break;
                case AlbumType.RecentlyModified:
                    // RecentlyModified shares its view name with RecentlyAdded; only the
                    // SmartAlbumType on the context tells the two apart.
                    MainView.TrySelectView(MediaKinds.First() == MediaKind.Image ? "MainViewMode.PhotoRecentlySmartAlbum" : "MainViewMode.VideoRecentlySmartAlbum", new MiniHubSmartAlbum() { SmartAlbumType = MiniHubSmartAlbumType.RecentlyModified, MediaKind = MediaKinds.First() });
                    break;

                // Movie group
                case AlbumType.MovieRated:
                    MainView.TrySelectView("MainViewMode.MovieRatedSmartAlbum", new MiniHubSmartAlbum() { SmartAlbumType = MiniHubSmartAlbumType.Rated, MediaKind = MediaKinds.First() });
                    break;
                case AlbumType.MovieLatelyReleased:
                    MainView.TrySelectView("MainViewMode.MovieRecentlyModifiedSmartAlbum", new MiniHubSmartAlbum() { SmartAlbumType = MiniHubSmartAlbumType.RecentlyModified, MediaKind = MediaKinds.First() });
                    break;
                case AlbumType.MovieRecentlyAdded:
                    MainView.TrySelectView("MainViewMode.MovieRecentlyAddedSmartAlbum", new MiniHubSmartAlbum() { SmartAlbumType = MiniHubSmartAlbumType.RecentlyAdded, MediaKind = MediaKinds.First() });

                    break;
                case AlbumType.MovieRecentlyViewed:
                    MainView.TrySelectView("MainViewMode.MovieRecentlyPlayedSmartAlbum", new MiniHubSmartAlbum() { SmartAlbumType = MiniHubSmartAlbumType.RecentlyPlayed, MediaKind = MediaKinds.First() });
                    break;
                case AlbumType.MovieMarked:
                    // The MediaKinds sequence itself is passed as the view context rather than a
                    // smart album object.
                    MainView.TrySelectView("MainViewMode.MovieMarked", MediaKinds);
                    break;
                case AlbumType.MovieAlbum:
                    // The tuple packs the album key with the continuation. LoadPlaylist looks the
                    // playlist up and hands it to the continuation, which posts the view switch.
                    LibraryAdapter.BeginInvoke(new Tuple<long, Action<Playlist>>(album.AlbumKey, (itemContext) => BeginInvoke(() => MainView.TrySelectView("MainViewMode.MovieAlbum", itemContext))), LoadPlaylist);
                    break;

                // TvShow group
                case AlbumType.TVShowRated:
                    MainView.TrySelectView("MainViewMode.TVShowRatedSmartAlbum", new MiniHubSmartAlbum() { SmartAlbumType = MiniHubSmartAlbumType.Rated, MediaKind = MediaKinds.First() });
                    break;
                case AlbumType.TVShowLatelyReleased:
                    MainView.TrySelectView("MainViewMode.TVShowRecentlyModifiedSmartAlbum", new MiniHubSmartAlbum() { SmartAlbumType = MiniHubSmartAlbumType.RecentlyModified, MediaKind = MediaKinds.First() });
                    break;
                case AlbumType.TVShowRecentlyAdded:
                    MainView.TrySelectView("MainViewMode.TVShowRecentlyAddedSmartAlbum", new MiniHubSmartAlbum() { SmartAlbumType = MiniHubSmartAlbumType.RecentlyAdded, MediaKind = MediaKinds.First() });
                    break;
                case AlbumType.TVShowRecentlyViewed:
                    MainView.TrySelectView("MainViewMode.TVShowRecentlyPlayedSmartAlbum", new MiniHubSmartAlbum() { SmartAlbumType = MiniHubSmartAlbumType.RecentlyPlayed, MediaKind = MediaKinds.First() });
                    break;
                case AlbumType.TVShowMarked:
                    MainView.TrySelectView("MainViewMode.TVShowMarked", MediaKinds);
                    break;
                case AlbumType.TVShowAlbum:
                    LibraryAdapter.BeginInvoke(new Tuple<long, Action<Playlist>>(album.AlbumKey, (itemContext) => BeginInvoke(() => MainView.TrySelectView("MainViewMode.TVShowAlbum", itemContext))), LoadPlaylist);
                    break;

                // All three marked types share one branch and are split only by the first media
                // kind.
                case AlbumType.Marked:
                case AlbumType.PhotoMarked:
                case AlbumType.VideoMarked:
                    MainView.TrySelectView(MediaKinds.First() == MediaKind.Image ? "MainViewMode.ImageMarked" : "MainViewMode.VideoMarked", MediaKinds);
                    break;
                case AlbumType.Smart:
                    // The view name is computed now and captured by the lambda, so the later
                    // callback does not evaluate MediaKinds again.
                    string viewMode = MediaKinds.First() == MediaKind.Image ? "MainViewMode.PhotoNormalSmartAlbum" : "MainViewMode.VideoNormalSmartAlbum";
                    LibraryAdapter.BeginInvoke(new Tuple<long, Action<MiniHubSmartAlbum>>(album.AlbumKey,
                            itemContext => BeginInvoke(() => MainView.TrySelectView(viewMode, itemContext))), LoadSmartAlbum);
                    break;
                case AlbumType.Normal:
                case AlbumType.PhotoNormal:
                case AlbumType.VideoNormal:
                    string viewMode1 = MediaKinds.First() == MediaKind.Image ? "MainViewMode.PhotoAlbum" : "MainViewMode.VideoAlbum";
                    LibraryAdapter.BeginInvoke(new Tuple<long, Action<Playlist>>(album.AlbumKey,
                            itemContext => BeginInvoke(() => MainView.TrySelectView(viewMode1, itemContext))), LoadPlaylist);
                    break;
                case AlbumType.PersonGroup:
                    // Group types pass the album itself as context with no library lookup, but
                    // navigation is still deferred through BeginInvoke.
                    BeginInvoke(() => MainView.TrySelectView("MainViewMode.FacesGroup", album));
                    break;
                case AlbumType.ImagePlaceGroup:
                    BeginInvoke(() => MainView.TrySelectView("MainViewMode.ImpagePlacesGroup", album));
                    break;
                case AlbumType.VideoPlaceGroup:
                    BeginInvoke(() => MainView.TrySelectView("MainViewMode.VideoPlacesGroup", album));
                    break;
                default:
                    // An unhandled album type only raises a trace failure; no view is selected.
                    Trace.Fail("Unknown album type!");
                    break;
            }
        }

        private void LoadSmartAlbum(MediaLibrary mediaLibrary, Tuple<long, Action<MiniHubSmartAlbum>> argument)
        {
            mediaLibrary.CheckAccess();
            long smartAlbumKey = argument.Item1;
            Action<MiniHubSmartAlbum> lastTask = argument.Item2;

            // The smart album is filtered by primary key and FirstOrDefault takes the first match.
            var nationalSmartAlbums = mediaLibrary.Entities.SmartAlbum
                .Where(smartAlbum => smartAlbum.PKSmartAlbum == smartAlbumKey);

            var item = nationalSmartAlbums.FirstOrDefault();

            // When the key is missing, a warning is traced and the callback is never invoked, so
            // no navigation happens.
            if (item == null)
            {
                Trace.TraceWarning("SmartAlbum with key \"{0}\" not found.", smartAlbumKey);
                return;
            }

            if (lastTask != null)
            {
                // The found entity is wrapped as a Normal smart album carrying the first media
                // kind, which the navigation callback then receives.
                lastTask(new MiniHubSmartAlbum() { SmartAlbum = item, SmartAlbumType = MiniHubSmartAlbumType.Normal, MediaKind = MediaKinds.First() });
            }
        }

        /// <summary>
        /// Static, so it reads nothing from this instance; everything it needs arrives in the
        /// tuple.
        /// </summary>
        private static void LoadPlaylist(MediaLibrary mediaLibrary, Tuple<long, Action<Playlist>> argument)
        {
            mediaLibrary.CheckAccess();
            long playlistKey = argument.Item1;
            Action<Playlist> lastTask = argument.Item2;

            var playlists = mediaLibrary.Entities.Playlist
                .Where(playlist => playlist.PKPlaylist == playlistKey);

            // A missing playlist traces a warning below and skips the callback, which leaves the
            // current view unchanged.
            var item = playlists.FirstOrDefault();

            if (item == null)
            {
                Trace.TraceWarning("Playlist with key \"{0}\" not found.", playlistKey);
                return;
            }

            if (lastTask != null)
            {
                lastTask(item);
            }
        }

        public override string Title
        {
            get { return string.Empty; }
        }

        public override bool IsBrowsingView
        {
            get { return true; }
        }

        protected override LibraryAdapter LibraryAdapter
        {
            // Always the local library, so the check in Initialize fails only when LocalLibrary
            // itself is null.
            get { return MediaLibraries.LocalLibrary; }
        }

        #region Implementation of ISelectionProvider

        /// <summary>
        /// The explicit interface members below forward to the public properties, so both paths see
        /// the same selection.
        /// </summary>
        IEnumerable ISelectionProvider.SelectedItems
        {
            get { return SelectedItems; }
        }

        bool ISelectionProvider.IsSingleSelection
        {
            get { return IsSingleSelection; }
        }

        bool ISelectionProvider.IsEmptySelection
        {
            get { return IsEmptySelection; }
        }

        public virtual SelectionSource SelectionSource
        {
            get { return SelectionSource.BrowsingsAlbumsView; }
        }

        IEnumerable ISelectionProvider.Items
        {
            get { return Items; }
        }

        GroupDescription ISelectionProvider.Description
        {
            // In views built by CreateCollectionView here, this is the AlbumTypeGroupDescription;
            // it is null before any view exists.
            get { return CollectionView == null ? null : CollectionView.GroupDescriptions.FirstOrDefault(); }
        }

        SortDescription? ISelectionProvider.SortDescription
        {
            // Views built by CreateCollectionView here add no sort descriptions, so this yields
            // null unless a subclass adds one.
            get { return CollectionView != null && CollectionView.SortDescriptions.Any() ? CollectionView.SortDescriptions.First() : (SortDescription?)null; }
        }

        event EventHandler ISelectionProvider.SelectionChanged
        {
            // Subscriptions made through the interface land on the private event field that
            // OnSelectionChanged raises.
            add { selectionChanged += value; }
            remove { selectionChanged -= value; }
        }

        protected virtual void OnSelectionChanged()
        {
            selectionChanged(this, EventArgs.Empty);
            ReportPropertyChanged("SelectedItems");
        }

        #endregion Implementation of ISelectionProvider

        #region IDragSource members

        public IList Items
        {
            // Each call builds a new list, so callers get a snapshot that later selection changes
            // do not alter.
            get { return SelectedItems.OfType<IAlbum>().ToList(); }
        }

        public bool CanSingleSelect
        {
            get { return true; }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "CS$<>8__locals1")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "items", Justification = "we have to keep the same name with interface")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification = "can't split to functions")]
        public DataObject Create(IList items)
        {
            if (items == null)
            {
                // A null list still yields a usable, empty DataObject instead of an exception.
                return new DataObject();
            }

            var shellFileKeys  = new StringCollection();  // store the paths of the albumItems
            var fileKeys = new FileKeyList();    //store the keys of the mediaItems

            // Only AlbumStub entries are examined; any other album implementations in the list are
            // ignored.
            var albumStubs = items.OfType<AlbumStub>();  // contain many albums

            // Deferred query: the lowercased names are recomputed each time the helper enumerates
            // them inside the loop.
            var mediaKindStrings = MediaKinds.Select(mediaKind => mediaKind.ToString().ToLower(CultureInfo.CurrentCulture));

            foreach (var albumStub in albumStubs) // every album is an albumSub, iterate the albums 
            {

                // find the keys and paths of the mediaItems and store them into the ValueGroup<long, string>
                var itemGroups = MediaLibraries.LocalLibrary.Invoke(
                    mediaItem =>
                    MediaLibraryHelper.GetPhotoVideoAlbumItems(
                        mediaItem.Entities, albumStub.AlbumKey, mediaItem, mediaKindStrings),
                    System.Windows.Threading.DispatcherPriority.Normal);

                foreach (var itemGroup in itemGroups)  // itemGroup is the ValueGroup<long, string>
                {
                    
                    //itemGroup.Item2 is the paths, itemGroup.Item1 is the keys
                    if (!fileKeys.Keys.Contains(itemGroup.Item1))
                    {
                        fileKeys.Add(itemGroup.Item1);

                        if (System.IO.File.Exists(itemGroup.Item2))
                        {
                            shellFileKeys.Add(itemGroup.Item2);
                        }
                    }
                }
            }

            System.Diagnostics.Trace.TraceInformation("============Get file list: " + fileKeys.Keys.Count());

            var dataObject = new DataObject();

            // Each format is set only when it has data, so a drag with no matches carries an empty
            // DataObject.
            if (!fileKeys.Empty)
            {
                dataObject.SetData(fileKeys);
            }

            if (shellFileKeys.Count > 0)
            {
                // The shell ID list and the file drop list are built from the same existing paths,
                // so both formats describe the same files.
                dataObject.SetData("Shell IDList Array", NativeMethods.CreateShellIDList(shellFileKeys));
                dataObject.SetFileDropList(shellFileKeys);
            }
           
            // The tracking event fires on every call that reaches this point, even when no files
            // were found.
            GAnalyticsHelper.TrackEvent("Happend Screen", "General", "Handover files from NMB to applications", "Handover files from NMB to applications via D&D");

            return dataObject;
        }
        #endregion
    }
}
