/*
 * Drives the movie-album browsing view. It lists the movie-album playlists in the sidebar, loads
 * the movies of the album set as item context, and exposes selection, sorting, search filtering,
 * marking, drag-and-drop reordering and commands over them. Album contents are queried on the
 * media library through LibraryAdapter.BeginInvoke, and each result is handed back to the UI
 * dispatcher, where it replaces allItems and drops collectionView so that the lazily built, sorted
 * and filtered view is rebuilt on its next read. Library, device and settings events feed
 * StartTimerForQuery, which keeps at most one pending DispatcherTimer, so a burst of changes
 * collapses into one Reload. While the view is inactive those handlers only set needReload, and
 * OnActivated replays it. Selection changes go through SetSelectedItems, which handles poster
 * loading for single selections and raises the notifications that the selection-derived properties
 * and commands depend on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Ellemex.FileScannerLib.MovieAndTVShow;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.Dialogs;
using Elnolin.Features.LastView;
using Elnolin.Helper;
using Elnolin.Properties;
using Elnolin.Resources;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.CloudServices.FaceRecoModels;
using Elnolin.Sdk.CloudServices.OneDrive;
using Elnolin.Sdk.CloudServices.SignIn;
using Elnolin.Sdk.CloudServices.SignIn.Models;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk;
using Captions = Elnolin.Sdk.Resources.Strings;

namespace Elnolin.ViewModels
{
    [Export(), ExportViewModel(MainViewMode.MovieAlbumBrowsing)]
    public partial class MovieAlbumBrowsingViewModel : MainViewModelBase, IBrowsingExtension, IItemInfoSupportingViewModel, ISelectionProvider, ISearchResultViewModel, ILastViewSupport, IDropTargetExtension, IDropTarget, IHeaderBarControlsSupported
    {
        /// <summary>
        /// Resolved from the composition container only on first access to Value.
        /// OnItemContextChanged uses it to push the album's thumbnail size to the main view model.
        /// </summary>
        private readonly Lazy<MainViewModel> lazyMainViewModel = CompositionHelper.Default.Container.GetExport<MainViewModel>();

        /// <summary>
        /// Backing list of the current album's movies. Reload and RefreshSmartAlbum replace it with
        /// a new collection rather than editing it, so any view built over the old one must be
        /// discarded. RemoveAlbumItems edits it in place.
        /// </summary>
        private ObservableCollection<IUIMediaItem> allItems = new ObservableCollection<IUIMediaItem>();

        /// <summary>
        /// Starts as the shared empty list and is only replaced through SetSelectedItems, which
        /// rejects null, so readers can use Count without a null check.
        /// </summary>
        private IList<IUIMediaItem> selectedItems = MainViewModelBase.EmptyItemsList;

        /// <summary>
        /// Sidebar entries, one MovieAlbumSidebarItem per movie album. LoadAlbums and
        /// CreateAlbumWithName append to it, and RefreshAllAlbums walks it to requery counts.
        /// </summary>
        private readonly ObservableCollection<SidebarItem> customItems = new ObservableCollection<SidebarItem>();

        /// <summary>
        /// Entry appended after the album items in NonSelectedCustomItems. Its create command is
        /// wired to the main view's album command in the constructor.
        /// </summary>
        private NewGroupViewModel newAlbumViewModel = new NewGroupViewModel();

        /// <summary>
        /// Raised on the UI dispatcher after LoadAlbums has added every stored album to
        /// CustomItems. The events here start with an empty delegate, so they can be invoked
        /// without a null check.
        /// </summary>
        public event EventHandler AlbumsLoaded = delegate { };

        /// <summary>
        /// Private backing for the explicit ISelectionProvider.SelectionChanged event.
        /// ReportSelectionChanged invokes it after each selection change.
        /// </summary>
        private event EventHandler selectionChanged = delegate { };

        /// <summary>
        /// Raised only from OnSmartAlbumLoaded.
        /// </summary>
        public event EventHandler SmartAlbumLoaded = delegate { };

        /// <summary>
        /// Lazily built view over allItems. Null means the next read of CollectionView builds a
        /// fresh one with the current sort and search filter.
        /// </summary>
        ICollectionView collectionView;

        /// <summary>
        /// Number of items in the latest loaded result, set by Reload and RefreshSmartAlbum.
        /// </summary>
        int itemsCount;

        /// <summary>
        /// Set by OnActivated after it sends its analytics event, and read by OnItemContextChanged
        /// before it sends the same event.
        /// </summary>
        bool hasSentGAInOnActivated;

        public override bool IsBrowsingView { get { return true; } }

        /// <summary>
        /// Fills the movies caption into the browsing title format using the current culture.
        /// </summary>
        public override string Title { get { return string.Format(CultureInfo.CurrentCulture, Captions.IDS_BROWSING_TITLE, Captions.IDS_MOVIES); } }

        public override bool IsSidebarVisible { get { return true; } }

        protected override string ContentType { get { return "ContentType.Movie"; } }

        /// <summary>
        /// All queries and saves in this class go through this adapter. BeginInvoke queues work
        /// against the local media library, and Invoke waits for its result.
        /// </summary>
        protected override LibraryAdapter LibraryAdapter { get { return MediaLibraries.LocalLibrary; } }

        public IList<IUIMediaItem> SelectedItems { get { return selectedItems; } }

        /// <summary>
        /// First selected item, or null when the selection is empty. This and the other members
        /// marked PropertyDependency("SelectedItems") are declared as depending on SelectedItems,
        /// which SetSelectedItems reports as changed.
        /// </summary>
        [PropertyDependency("SelectedItems")]

        public IUIMediaItem SelectedItem { get { return SelectedItems.FirstOrDefault(); } }

        [PropertyDependency("SelectedItems")]

        public bool IsItemSelected { get { return !SelectedItems.IsNullOrEmpty(); } }

        /// <summary>
        /// True only for two or more selected items.
        /// </summary>
        [PropertyDependency("SelectedItems")]

        public bool IsMultipleSelected { get { return SelectedItems.Count() > 1; } }

        /// <summary>
        /// For a multiple selection, returns the poster of the first selected movie whose
        /// PosterImage is a different object from its Thumbnail. It returns null for zero or one
        /// selected item, or when every poster equals its thumbnail. The comparison is reference
        /// inequality between ImageSource instances.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public ImageSource MultipleSelectPoster
        {
            get
            {
                if (IsMultipleSelected)
                {
                    var blankPoster = SelectedItems.FirstOrDefault(item => (item as MovieItemViewModel).PosterImage != (item as MovieItemViewModel).Thumbnail) as MovieItemViewModel;
                    if (blankPoster != null)
                    {
                        return blankPoster.PosterImage;
                    }
                    else
                    {
                        return null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// True whenever MultipleSelectPoster yields nothing, which includes any single or empty
        /// selection.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public bool NoPoster
        {
            get
            {
                return MultipleSelectPoster == null;
            }
        }

        /// <summary>
        /// True once more than ten items are selected. Exactly ten gives false.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public bool DisplayVarious
        {
            get
            {
                return SelectedItems.Count() > 10;
            }
        }

        /// <summary>
        /// Merges the semicolon-separated Countries of every selected movie into one list without
        /// repeats. Example: "France;Italy" and "Italy" concatenate to "France;Italy;Italy;", split
        /// into France, Italy, Italy, reduce by Distinct to France, Italy, and come back as
        /// "France;Italy". Items that are not MovieItemViewModel are skipped.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public string AllCountries
        {
            get
            {
                string countriesStr = string.Empty;
                foreach (IUIMediaItem item in SelectedItems)
                {
                    var movieItem = item as MovieItemViewModel;
                    if (movieItem != null)
                    {
                        countriesStr += movieItem.Countries + ";";
                    }
                }
                // RemoveEmptyEntries drops the blanks left by trailing separators and by items
                // with null or empty Countries. Distinct compares ordinally and case-sensitively,
                // and keeps first-seen order.
                var countriesInList = countriesStr.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList().Distinct();
                countriesStr = string.Empty;
                foreach (var countrie in countriesInList)
                {
                    countriesStr += countrie + ";";
                }
                // The rebuild loop leaves one trailing separator, which is trimmed here. An empty
                // selection returns an empty string.
                return countriesStr.TrimEnd(';');
            }
        }

        /// <summary>
        /// Same merge as AllCountries, applied to Genres. Duplicates are removed case-sensitively
        /// in first-seen order.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public string AllGenres
        {
            get
            {
                string genresStr = string.Empty;
                foreach (IUIMediaItem item in SelectedItems)
                {
                    var movieItem = item as MovieItemViewModel;
                    if (movieItem != null)
                    {
                        genresStr += movieItem.Genres + ";";
                    }
                }
                var genresInList = genresStr.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList().Distinct();
                genresStr = string.Empty;
                foreach (var genre in genresInList)
                {
                    genresStr += genre + ";";
                }
                return genresStr.TrimEnd(';');
            }
        }

        public ObservableCollection<SidebarItem> CustomItems
        {
            get { return customItems; }
        }

        /// <summary>
        /// Built on first read and after every reload that sets collectionView to null. Sorting is
        /// applied at once, and an active search query is applied again, because a new view starts
        /// with no filter.
        /// </summary>
        public ICollectionView CollectionView
        {
            get
            {
                if (collectionView == null)
                {
                    collectionView = new ListCollectionView(allItems);
                    Sort();
                    if (!string.IsNullOrEmpty(SearchQuery))
                    {
                        OnSearchStringChanged();
                    }
                }
                return collectionView;
            }
        }

        /// <summary>
        /// The setter raises a change notification only when the value differs.
        /// </summary>
        public int ItemsCount
        {
            get { return itemsCount; }
            set
            {
                if (itemsCount != value)
                {
                    itemsCount = value;
                    ReportPropertyChanged("ItemsCount");
                }
            }
        }

        public NewGroupViewModel NewAlbumViewModel { get { return newAlbumViewModel; } }

        /// <summary>
        /// Album currently shown, taken from the item context in OnItemContextChanged. It is null
        /// when the context is not a MovieAlbumViewModel. CurrentSortMode, the album commands and
        /// the reload path all depend on it.
        /// </summary>
        public MovieAlbumViewModel MovieAlbumViewModel { get; private set; }

        /// <summary>
        /// While this view is active, the sidebar entry of the current album is left out; otherwise
        /// all album entries are returned. The new-album entry always comes last. A fresh list is
        /// built on each read, and OnItemContextChanged raises the change so that bindings read it
        /// again.
        /// </summary>
        public IEnumerable<object> NonSelectedCustomItems
        {
            get
            {
                if (IsActive)
                {
                    var items = new List<object>();
                    var values = customItems.Where((SidebarItem item) => item.ItemContext != MovieAlbumViewModel);
                    items.AddRange(values);
                    items.Add(newAlbumViewModel);
                    return items;
                }
                else
                {
                    var items = new List<object>();
                    items.AddRange(customItems);
                    items.Add(newAlbumViewModel);
                    return items;
                }
            }
        }

        protected ICoreSettings CoreSettings { get { return coreSettings; } }

        /// <summary>
        /// Imported once when the instance is created. The constructor subscribes to its
        /// PropertyChanged.
        /// </summary>
        private readonly ICoreSettings coreSettings = CompositionHelper.Default.Container.GetExportedValue<ICoreSettings>();

        protected bool HideOfflineFiles { get { return CoreSettings.HideOfflineFiles; } }

        /// <summary>
        /// Subscribes to settings, library and task events so that changes to movies, playlists,
        /// files or drives trigger reloads. Handlers whose work touches bound state send it through
        /// Dispatcher.BeginInvoke.
        /// </summary>
        public MovieAlbumBrowsingViewModel()
        {
            CoreSettings.PropertyChanged += CoreSettings_PropertyChanged;

            MediaLibraries.LocalLibrary.DeviceChanged += LibraryAdapter_DeviceChanged;
            MediaLibraries.LocalLibrary.MovieAndTVShowChanged += LibraryAdapter_MovieAndTVShowChanged;
            MediaLibraries.LocalLibrary.PlaylistFileChanged += LibraryAdapter_PlaylistFileChanged;
            MediaLibraries.LocalLibrary.FilesChanged += LocalLibrary_FilesChanged;

            // Completion of an online-metadata task or a movie-update task schedules a reload one
            // second later, so the fresh details show in the list.
            LibraryAdapter.TaskScheduler.TaskCompleted += (sender, e) =>
            {
                if((e.Task is GetMovieOnlineInfoTask) || (e.Task is UpdateSelectMovieTask))
                {
                    LibraryAdapter.BeginInvoke(mediaLibrary => StartTimerForQuery(1));
                }
            };

            // Updates from outside the application are marshalled to the UI dispatcher before the
            // one-second reload is scheduled.
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += (sender, args) => Dispatcher.BeginInvoke(new Action(() => StartTimerForQuery(1)));

            NewAlbumViewModel.CreateNewGroupCommand = base.MainView.CreateMovieAlbumCommand;
        }

        /// <summary>
        /// Toggling HideOfflineFiles changes what BaseFilter returns, so every album count and the
        /// current list must be queried again.
        /// </summary>
        private void CoreSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HideOfflineFiles")
            {
                RefreshAllAlbums();
            }
        }

        /// <summary>
        /// There are two cases. A drive going offline while offline files are hidden forces a full
        /// refresh. A local drive coming online forces one only if none of the shown items already
        /// lives on that drive, or if the view has no list source. Other device changes are
        /// ignored.
        /// </summary>
        private void LibraryAdapter_DeviceChanged(object sender, MediaLibraryDeviceChangedEventArgs e)
        {
            if (HideOfflineFiles == true && e.Drive.IsConnected == false)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    RefreshAllAlbums();
                }));
            }
            else if (e.Drive.IsConnected == true && e.Drive.IsLocalDrive == true)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    var collection = CollectionView != null ? CollectionView.SourceCollection as IList : null;

                    if (collection != null)
                    {
                        // If items from this drive are already shown, its files were already
                        // counted and nothing needs to be queried again.
                        if (!collection.OfType<LibraryItemViewModel>().Any((LibraryItemViewModel item) => item.RawDriveName == e.Drive.DriveName))
                        {
                            RefreshAllAlbums();
                        }
                    }
                    else
                    {
                        RefreshAllAlbums();
                    }
                }));
            }
        }

        /// <summary>
        /// Staggers the count queries. The album in view gets tick 0, and the others get 1, 2, 3
        /// and so on in sidebar order, so they do not all start at once. Example: with albums A, B
        /// (current) and C, A gets 1, B gets 0 and C gets 2. RefreshSmartAlbum then requeries the
        /// shown list.
        /// </summary>
        private void RefreshAllAlbums()
        {
            var queryTimeTick = 1;
            foreach (MovieAlbumSidebarItem item in CustomItems.OfType<MovieAlbumSidebarItem>())
            {
                var viewModel = item.ItemContext as MovieAlbumViewModel;
                if (viewModel != null)
                {
                    if (viewModel == ItemContext)
                    {
                        viewModel.StartTimerForQueryCount(0);
                    }
                    else
                    {
                        viewModel.StartTimerForQueryCount(queryTimeTick++);
                    }
                }
            }

            RefreshSmartAlbum();
        }

        /// <summary>
        /// Albums are read once the view has loaded. LoadAlbums appends to CustomItems, so each
        /// call adds entries.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();

            LoadAlbums();
           
        }

        /// <summary>
        /// Runs when a different album is chosen. The old selection is cleared first, so poster
        /// unloading acts on the previous album's item. The sort and filter selectors are synced to
        /// the new album's stored settings, its thumbnail size is pushed to the main view, it is
        /// saved as the last view, and its items are queried without delay.
        /// </summary>
        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);

            SetSelectedItems(MainViewModelBase.EmptyItemsList);

            MovieAlbumViewModel = newValue as MovieAlbumViewModel;

            ReportPropertyChanged("NonSelectedCustomItems");

            if (MovieAlbumViewModel != null)
            {
                // Moving the current item raises CurrentChanged, which writes the same mode back
                // into CurrentSortMode. That setter does nothing when the value is unchanged.
                ItemsSortingModes.MoveCurrentTo(CurrentSortMode);
                // The filter mode is stored per album under a key built from the playlist key.
                // Moving the selector can schedule a reload through FilteringModes_CurrentChanged.
                FilteringModes.MoveCurrentTo(Settings.Default.GetAlbumFilterMode("MovieAlbumFilterMode", MovieAlbumViewModel != null ? MovieAlbumViewModel.PlaylistKey.ToString(CultureInfo.CurrentCulture) : ""));

                lazyMainViewModel.Value.ThumbnailSize = MovieAlbumViewModel.ThumbnailSize;

                if (!hasSentGAInOnActivated)
                {
                    GAnalyticsHelper.TrackEvent("Album View", "General", "Manage Movies", "Browsing movies in Watch list");
                    hasSentGAInOnActivated = false;
                }
                else
                {
                    hasSentGAInOnActivated = false;
                }
                SaveAsLastView();

                // Tick 0 schedules Reload for the next background dispatcher pass. If a reload
                // timer is already pending, that timer serves instead.
                StartTimerForQuery(0);
            }
            else
            {
                // With no album in context, the view falls back to the plain movie-album browsing
                // mode.
                ContentViewMode = MainViewMode.MovieAlbumBrowsing;
            }
        }

        /// <summary>
        /// Reads the movie-album playlists, ordered by name, on the library side. It then creates
        /// the view models and sidebar entries on the UI dispatcher, because customItems is bound
        /// to the UI. AlbumsLoaded is raised after the last entry is added.
        /// </summary>
        void LoadAlbums()
        {
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                const int playlistType = (int)PlaylistType.MovieAlbum;
                var albums = mediaLibrary.Entities.Playlist
                    .Where(item => item.TypeAsNumber == playlistType)
                    .OrderBy(item => item.Name).ToList();

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (var album in albums)
                    {
                        MovieAlbumViewModel movieAlbum = new MovieAlbumViewModel(album);
                        customItems.Add(new MovieAlbumSidebarItem(movieAlbum));
                    }
                    AlbumsLoaded(this, System.EventArgs.Empty);
                }));
            });
        }

        /// <summary>
        /// Single entry point for changing the selection. Here posters are held only for a single
        /// selected movie: the previous single item unloads its posters before the new single item
        /// loads its own, and multiple or empty selections load none. Afterwards the SelectedItems
        /// change is raised, selection listeners are notified, and WPF is asked to re-query the
        /// CanExecute state of commands.
        /// </summary>
        public void SetSelectedItems(IList<IUIMediaItem> value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (selectedItems.Count == 1)
            {
                MovieItemViewModel movieItem = selectedItems.First() as MovieItemViewModel;

                if (movieItem != null)
                {
                    movieItem.UnloadPosters();
                }
            }

            selectedItems = value;

            if (selectedItems.Count == 1)
            {
                MovieItemViewModel movieItem = selectedItems.First() as MovieItemViewModel;

                if (movieItem != null)
                {
                    movieItem.LoadPosters();
                }
            }

            ReportPropertyChanged("SelectedItems");
            ReportSelectionChanged(this, System.EventArgs.Empty);
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Prompts for a name until the user cancels or enters one that no movie album uses yet.
        /// Each retry shows the previous entry as the default. Leading and trailing spaces are
        /// trimmed before the check, so " Foo " is both tested and stored as "Foo".
        /// </summary>
        public void CreateAlbum(IEnumerable<LibraryItemViewModel> items, bool isViewAlbum = true)
        {
            string defaultName = GenerateNewAlbumName(false);

            while (true)
            {
                defaultName = CreateAlbumDialog.Show(Resources.Strings.IDS_WATCHLIST_ENTER_NAME, Resources.Strings.IDS_ALBUM_DESCRIPTION_MOVIES, Captions.IDS_MOVIE_ALBUM, defaultName);

                // Cancel, or a blank entry, ends the method without creating anything.
                if (string.IsNullOrWhiteSpace(defaultName))
                {
                    return;
                }

                defaultName = defaultName.TrimStart(' ').TrimEnd(' ');

                if (!IsVirtualAlbumNameExisting(defaultName))
                {
                    break;
                }

                UXMessageBox.Show(Resources.Strings.IDS_WATCHLIST_THIS_EXIST);
            }

            CreateAlbumWithName(defaultName, items, isViewAlbum);
        }

        /// <summary>
        /// Returns -1 for a blank name, or the key of an existing movie album with exactly this
        /// name. Otherwise it returns the key of a new empty album, which is created without
        /// switching the view to it.
        /// </summary>
        public long CreateAlbumWithName(string newAlbumName)
        {
            if (string.IsNullOrWhiteSpace(newAlbumName))
            {
                return -1;
            }

            Playlist existAlbum = null;
            // Invoke runs synchronously, so existAlbum is set by the time the call returns.
            LibraryAdapter.Invoke(mediaLibrary =>
            {
                const int playlistType = (int)PlaylistType.MovieAlbum;

                existAlbum = mediaLibrary.Entities.Playlist.Where(item => item.Name == newAlbumName && item.TypeAsNumber == playlistType).FirstOrDefault();
            }, DispatcherPriority.Normal);

            if (existAlbum == null)
            {
                return CreateAlbumWithName(newAlbumName, null, false);
            }
            else
            {
                return existAlbum.PKPlaylist;
            }
        }

        /// <summary>
        /// Creates the playlist with manual sorting, adds the given files in order, and saves on
        /// the library side before returning. The sidebar entry is then added on the calling
        /// thread, and when isViewAlbum is true the main view switches to the new album. Returns
        /// the new playlist key. Name uniqueness is not checked here.
        /// </summary>
        public long CreateAlbumWithName(string newAlbumName, IEnumerable<LibraryItemViewModel> items, bool isViewAlbum)
        {
            var album = LibraryAdapter.Invoke(mediaLibrary =>
            {
                var newPlaylist = Playlist.CreateNewPlaylist(mediaLibrary.Entities, newAlbumName, PlaylistType.MovieAlbum, AlbumSortingMode.Manual);
                if (items != null)
                {
                    foreach (var itemViewModel in items)
                    {
                        newPlaylist.AddFile(itemViewModel.FileKey);
                    }
                }
                mediaLibrary.Save(true);
                return newPlaylist;
            }, DispatcherPriority.Normal);


            MovieAlbumViewModel newAlbum = new MovieAlbumViewModel(album);
            customItems.Add(new MovieAlbumSidebarItem(newAlbum));
            if (isViewAlbum)
            {
                base.MainView.TrySelectView(MainViewMode.MovieAlbumBrowsing, newAlbum);
            }

            return album.PKPlaylist;
        }

        /// <summary>
        /// Picks the prefix: the sample-watchlist caption while the demo wizard is showing and this
        /// is not an import, otherwise the movie-album caption. Names produced through this
        /// overload are always numbered.
        /// </summary>
        public string GenerateNewAlbumName(bool isImport)
        {
            MainViewModel mainviewModel = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
            return GenerateNewAlbumName((mainviewModel != null && (mainviewModel.IsShowDemoWizard && (!isImport))) ? Resources.Strings.IDS_SAMPLE_WATCHLIST : Captions.IDS_MOVIE_ALBUM, true);
        }

        /// <summary>
        /// Returns the prefix unchanged when numbering is optional and no album has that name.
        /// Otherwise it appends a space and the first two-digit counter not yet in use. Example:
        /// prefix "Watch" with "Watch 01" and "Watch 02" existing gives "Watch 03"; past 99 the
        /// counter continues as "100". Comparisons ignore case under the current culture.
        /// </summary>
        public string GenerateNewAlbumName(string albumNamePrefix, bool numberedAlways)
        {
            // Only names that start with the prefix can collide with the candidates, so fetching
            // just those is enough for the checks below.
            IEnumerable<string> existingAlbumNames = GetExistingAlbumNamesFromDB(albumNamePrefix);
            string newName;

            if (!numberedAlways && !existingAlbumNames.Contains(albumNamePrefix, StringComparer.CurrentCultureIgnoreCase))
            {
                return albumNamePrefix;
            }

            albumNamePrefix = albumNamePrefix + " ";

            int i = 0;
            do
            {
                newName = string.Format(CultureInfo.CurrentCulture, "{0}{1:00}", albumNamePrefix, (++i));
            } while (existingAlbumNames.Contains(newName, StringComparer.CurrentCultureIgnoreCase));

            return newName;
        }

        /// <summary>
        /// Synchronous query for the names of movie albums that start with prefix. The match runs
        /// inside the database query, so its case handling follows the database.
        /// </summary>
        private IEnumerable<string> GetExistingAlbumNamesFromDB(string prefix)
        {
            return LibraryAdapter.Invoke(mediaLibrary =>
            {
                const int playlistType = (int)PlaylistType.MovieAlbum;

                return mediaLibrary.Entities.Playlist
                                    .Where(playlist => playlist.Name.StartsWith(prefix) && playlist.TypeAsNumber == playlistType)
                                    .Select(playlist => playlist.Name)
                                    .ToList();
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Synchronous check for a movie album with exactly this name. The comparison runs inside
        /// the database query.
        /// </summary>
        public bool IsVirtualAlbumNameExisting(string playlistName)
        {
            var playlistType = (int)PlaylistType.MovieAlbum;
            return LibraryAdapter.Invoke(mediaLibrary =>
                                        mediaLibrary.Entities.Playlist
                                        .Where(item => item.Name == playlistName && item.TypeAsNumber == playlistType).Any(), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Limits items to movies whose drive plus folder path starts with an indexed folder
        /// scanned for movies, then drops offline files when the setting asks for it. Both filters
        /// are composed onto the IQueryable, and nothing runs until the caller enumerates it. A
        /// failure while composing the movie filter is logged, and the items continue without that
        /// filter.
        /// </summary>
        protected virtual IQueryable<LibraryItemViewModel> BaseFilter(MediaLibrary mediaLibrary, IQueryable<LibraryItemViewModel> items)
        {
            if (mediaLibrary == null)
            {
                throw new ArgumentNullException("mediaLibrary");
            }
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            try
            {
                var movieFolders = mediaLibrary.IndexedFolders.Where(folder => folder.ScannedMediaKindsStrings.Contains("video/movie")).Select(folder => folder.FolderPath);
                var movieTypeStr = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.MOVIE.ToString();
                items = items.Where(item => movieTypeStr == item.MediaKindString && 
                    movieFolders.Any(folder => (item.RawDriveName + item.RawFolderName).StartsWith(folder))
                    );
            }
            catch (Exception ex)
            {
                Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
            }
            if (HideOfflineFiles == true)
            {
                items = items.Where(item => item.IsFileOffline == false);
            }

            return items;
        }

        /// <summary>
        /// Applies the same base filter as the list, so album counts built from this query match
        /// what the album shows.
        /// </summary>
        public IQueryable<LibraryItemViewModel> BuildCountQuery(MediaLibrary mediaLibrary, Entities entities, MovieAlbumViewModel movieAlbum)
        {
            return BaseFilter(mediaLibrary, BaseQuery(entities, movieAlbum));
        }


        /// <summary>
        /// Requeries the current album's items on the library side and swaps the result into
        /// allItems on the UI dispatcher. Clearing collectionView and raising CollectionView makes
        /// bindings read the getter, which builds a new sorted and filtered view. Unlike Reload, it
        /// does not update the album's own count.
        /// </summary>
        public void RefreshSmartAlbum()
        {
            LibraryAdapter.BeginInvoke(mediaLibrary => {
                var items = new ObservableCollection<IUIMediaItem>(BaseFilter(mediaLibrary, BaseQuery(mediaLibrary.Entities, MovieAlbumViewModel)));
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    allItems = items;
                    ItemsCount = allItems.Count;
                    collectionView = null;

                    ReportPropertyChanged("CollectionView");
                }));
            });
        }

        /// <summary>
        /// Stores the size on the current album so that it is restored when the album is shown
        /// again.
        /// </summary>
        protected override void OnThumbnailSizeChanged(int newValue)
        {
            if (MovieAlbumViewModel != null)
            {
                MovieAlbumViewModel.ThumbnailSize = newValue;
            }
        }


        /// <summary>
        /// Replays a reload that was deferred while the view was inactive, and shows the search tip
        /// the first time the movie view is entered.
        /// </summary>
        protected override void OnActivated()
        {
            base.OnActivated();

            if (needReload)
            {
                StartTimerForQuery(1);
            }
            if (Settings.Default.IsFirstIntoMovie == true)
                IsSearchBalloonTipVisible = true;

            GAnalyticsHelper.TrackEvent("Album View", "General", "Manage Movies", "Browsing movies in Watch list");
            hasSentGAInOnActivated = true;
        }

        /// <summary>
        /// Closing the balloon is saved in settings, so the first-visit tip stays hidden
        /// afterwards.
        /// </summary>
        public override bool IsBalloonWindowClosed
        {
            get
            {
                return base.IsBalloonWindowClosed;
            }
            set
            {
                if (base.IsBalloonWindowClosed != value)
                {
                    base.IsBalloonWindowClosed = value;
                    ReportPropertyChanged("IsBalloonWindowClosed");
                    if (value)
                    {
                        Settings.Default.IsFirstIntoMovie = false;
                        Settings.Default.Save();
                    }
                }
            }
        }


        /// <summary>
        /// Leaving the view counts as having seen the search tip.
        /// </summary>
        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            Settings.Default.IsFirstIntoMovie = false;
            Settings.Default.Save();
            IsSearchBalloonTipVisible = false;
        }

        /// <summary>
        /// Set by the library change handlers while the view is inactive. OnActivated schedules a
        /// reload for it, and Reload clears it.
        /// </summary>
        bool needReload;

        /// <summary>
        /// All three change handlers follow the same pattern: reload after one second when active,
        /// otherwise defer until activation.
        /// </summary>
        private void LibraryAdapter_MovieAndTVShowChanged(object sender, MovieAndTVShowChangedEventArgs e)
        {
            if (IsActive)
            {
                StartTimerForQuery(1);
            }
            else
            {
                needReload = true;
            }
        }

        private void LibraryAdapter_PlaylistFileChanged(object sender, PlaylistFileChangedEventArgs e)
        {
            if(IsActive)
            {
                StartTimerForQuery(1);
            }
            else
            {
                needReload = true;
            }
        }

        private void LocalLibrary_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
        {
            if (IsActive)
            {
                StartTimerForQuery(1);
            }
            else
            {
                needReload = true;
            }
        }

        /// <summary>
        /// Non-null while a reload is pending. StartTimerForQuery creates it only when it is null,
        /// and Reload stops and clears it, so many change events in a short span lead to one
        /// reload.
        /// </summary>
        DispatcherTimer countTimer;

        /// <summary>
        /// Timer callback. When an album is shown, its items are queried and swapped in as in
        /// RefreshSmartAlbum, and the album's item count and initialized flag are updated as well.
        /// The timer is stopped and released in every case, so the next request can start a new
        /// one, and needReload is cleared.
        /// </summary>
        void Reload(object sender, EventArgs e)
        {
            if (MovieAlbumViewModel != null)
            {
                try
                {
                    // The query runs on the library. On the UI thread the results replace allItems,
                    // and clearing collectionView makes the getter build a fresh, re-sorted view.
                    var album = MovieAlbumViewModel;
                    LibraryAdapter.BeginInvoke(mediaLibrary =>
                    {
                        var items = new ObservableCollection<IUIMediaItem>(BaseFilter(mediaLibrary, BaseQuery(mediaLibrary.Entities, album)));
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            allItems = items;
                            ItemsCount = allItems.Count;
                            // album is the value captured before the library call, so the count is
                            // written to the album that was queried even if another album has been
                            // chosen since.
                            album.ItemCount = allItems.Count;
                            album.IsItemsInitialized = true;
                            collectionView = null;
                            ReportPropertyChanged("CollectionView");
                        }));
                    });
                }
                catch (Exception exception)
                {
                    Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(exception);
                }
            }

            // Stopping is required because a DispatcherTimer keeps firing until it is stopped.
            if (countTimer != null)
            {
                countTimer.Stop();
                countTimer = null;
            }
			needReload = false;
        }

        /// <summary>
        /// Schedules Reload after tick seconds at background priority. If a timer is already
        /// pending, the call is ignored along with its tick, so an earlier, longer delay is not
        /// shortened. Example: a call with 1 and then a call with 0 in the same second produce a
        /// single reload about one second after the first call. The timer runs on the dispatcher of
        /// the calling thread.
        /// </summary>
        public void StartTimerForQuery(double tick)
        {
            if (countTimer == null)
            {
                countTimer = new DispatcherTimer(TimeSpan.FromSeconds(tick), DispatcherPriority.Background, Reload, Dispatcher.CurrentDispatcher) { IsEnabled = false };
                countTimer.Start();
            }
        }

        /// <summary>
        /// A single selected OneDrive item that has not been downloaded is downloaded instead of
        /// played. In every other case the default command runs if it can execute.
        /// </summary>
        public void DefaultAction()
        {
            if (SelectedItems.Count == 1)
            {
                var libItem = SelectedItems.FirstOrDefault() as LibraryItemViewModel;
                if (libItem != null)
                {
                    if (libItem.IsOneDriveFileOffline)
                    {
                        OneDriveDownloadProgressViewModel.Download(libItem, true);
                        return;
                    }
                }
            }

            if (DefaultActionCommand.CanExecute(null))
            {
                DefaultActionCommand.Execute(null);
            }
        }

        private void ReportSelectionChanged(MainViewModelBase viewModel, EventArgs e)
        {
            selectionChanged(viewModel, e);
        }

        #region Menu
        /// <summary>
        /// Add new files to an album
        /// </summary>
        public void BeginAddNewItems(MovieAlbumViewModel movieAlbum, IEnumerable<LibraryItemViewModel> mediaItems)
        {
            // Queued on the library side without waiting. Keys already in the album are read once
            // before the loop, only files not among them are added, and the library is then saved.
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                var albumKey = movieAlbum.PlaylistKey;

                var fileKeyList = mediaLibrary.Entities.PlaylistFile.Where(pf => pf.FKPlaylist == albumKey).Select(pf => pf.FKFile).ToList();
                foreach (var item in mediaItems)
                {
                    var key = item.FileKey;
                    if (!fileKeyList.Contains(key))
                    {
                        movieAlbum.Entity.AddFile(key);
                    }
                }

                mediaLibrary.Save(true);
            });
        }
        #endregion


        /// <summary>
        /// Marks the unmarked part of the selection whenever any selected item is unmarked. Only
        /// when every selected item is already marked are they all unmarked. Example: in a
        /// selection of three where one is marked, the other two become marked.
        /// </summary>
        public void ToggleMarked()
        {
            var posignnedItemList = SelectedItems.Where(s => s.IsMarked == false).ToList();

            if (posignnedItemList.Count > 0)
            {
                BeginSetMarked(posignnedItemList, true);
            }
            else
            {
                BeginSetMarked(SelectedItems, false);
            }
        }

        /// <summary>
        /// Works on the items visible through CollectionView, so items hidden by the search filter
        /// keep their marks.
        /// </summary>
        public void ClearMarked()
        {
            var markedItems = CollectionView.OfType<IUIMediaItem>().Where(s => s.IsMarked == true).ToList();

            if (markedItems.Count > 0)
            {
                BeginSetMarked(markedItems, false);
            }
        }

        /// <summary>
        /// Flips the mark of one item, passed as a one-element list.
        /// </summary>
        public void ToggleMarked(IUIMediaItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            BeginSetMarked(new List<IUIMediaItem>(1) { item }, !item.IsMarked);
        }

        /// <summary>
        /// Passes a callback that raises IsCompleteSelectionMarked once marking has finished, so
        /// bindings on that property refresh.
        /// </summary>
        public override void BeginSetMarked(IEnumerable<IUIMediaItem> items, bool value)
        {
            Action afterAction = () =>
            {
                this.ReportPropertyChanged("IsCompleteSelectionMarked");
            };
            base.BeginSetMarked(items, value, afterAction);
        }

        /// <summary>
        /// Remove the selected items from the current album
        /// </summary>
        public void RemoveAlbumItems()
        {
            if (SelectedItems != null)
            {
                // The selection is copied first, so the background work does not see later
                // selection changes.
                var list = SelectedItems.ToList();

                foreach(var item in list)
                {
                    // Items leave the shown list at once; the playlist rows are deleted later, on
                    // the library side, at background priority.
                    allItems.Remove(item);
                }

                // The key is read now, on the UI thread, so the deletion targets the album that
                // was shown when the command ran.
                long playlistKey = MovieAlbumViewModel.PlaylistKey;
                LibraryAdapter.BeginInvoke(DispatcherPriority.Background, mediaLibrary =>
                {
                    // The album's rows are loaded with ToList first, and the match against the
                    // in-memory item list then runs in memory.
                    foreach (var playlistFile in mediaLibrary.Entities.PlaylistFile.Where(playlistFile => playlistFile.FKPlaylist == playlistKey).ToList().Where(playlistFile => list.Any(item => ((item as LibraryItemViewModel).FileKey == playlistFile.FKFile))))
                    {
                        Playlist.RemoveFile(playlistFile);
                    }

                    mediaLibrary.Save(true);
                });
            }
        }

        /// <summary>
        /// Replaces the sort descriptions for the current mode. Date and Ratings break ties by
        /// lowercase name, and Ratings puts the highest first. Cast has no branch here, so choosing
        /// it leaves no sort descriptions and items keep source order. Does nothing before the view
        /// exists, because the getter sorts the view when it creates it.
        /// </summary>
        private void Sort()
        {
            if (collectionView == null)
            {
                return;
            }

            collectionView.SortDescriptions.Clear();
            if (CurrentSortMode == ItemSortMode.Position)
            {
                collectionView.SortDescriptions.Add(new SortDescription("Position", ListSortDirection.Ascending));
            }
            else if (CurrentSortMode == ItemSortMode.Date)
            {
                collectionView.SortDescriptions.Add(new SortDescription("DateReleasedSort", ListSortDirection.Ascending));
                collectionView.SortDescriptions.Add(new SortDescription("NameLowCase", ListSortDirection.Ascending));
            }
            else if (CurrentSortMode == ItemSortMode.Alphabetical)
            {
                collectionView.SortDescriptions.Add(new SortDescription("NameLowCase", ListSortDirection.Ascending));
            }
            else if(CurrentSortMode == ItemSortMode.Ratings)
            {
                collectionView.SortDescriptions.Add(new SortDescription("MovieRatingSort", ListSortDirection.Descending));
                collectionView.SortDescriptions.Add(new SortDescription("NameLowCase", ListSortDirection.Ascending));
            }
        }

        #region Sorting
        /// <summary>
        /// Sort modes offered in the sort selector.
        /// </summary>
        private static readonly IEnumerable<ItemSortMode> RawItemSortingModes = new[] { ItemSortMode.Position, ItemSortMode.Date, ItemSortMode.Alphabetical, ItemSortMode.Ratings, ItemSortMode.Cast};

        /// <summary>
        /// IsItemsSortingVisible is always true, so the sort icon is the one returned.
        /// </summary>
        public string ItemsSortingIcon
        {
            get
            {
                return IsItemsSortingVisible ? "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_sort_by_16.png" : "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_show_16.png";
            }
        }

        public string ItemsSortingTitle
        {
            get
            {
                return IsItemsSortingVisible ? Captions.IDS_SORT_ITEMS : Captions.IDS_SHOW;
            }
        }

        public bool IsItemsSortingVisible
        {
            get
            {
                return true;
            }
        }

        ICollectionView itemsSortingModes;
        /// <summary>
        /// Built once. CollectionViewSource.GetDefaultView returns one view per source object, and
        /// the source array is static. The current item starts at the current mode, and selector
        /// changes are written back through CurrentSortMode.
        /// </summary>
        public ICollectionView ItemsSortingModes
        {
            get
            {
                if (itemsSortingModes == null)
                {
                    itemsSortingModes = CollectionViewSource.GetDefaultView(RawItemSortingModes);
                    itemsSortingModes.MoveCurrentTo(CurrentSortMode);
                    itemsSortingModes.CurrentChanged += ItemsSortingModes_CurrentChanged;
                }
                return itemsSortingModes;
            }
        }

        /// <summary>
        /// Set while RearrangeItems switches to Position mode, so the setter does not sort and the
        /// single Sort call in RearrangeItems does it.
        /// </summary>
        private bool isBlockRefresh;
        /// <summary>
        /// Stored per album. Without an album, the getter reports Alphabetical and the setter
        /// ignores writes. A changed mode re-sorts the existing view at once unless blocked.
        /// </summary>
        public ItemSortMode CurrentSortMode
        {
            get
            {
                if (this.MovieAlbumViewModel != null)
                    return MovieAlbumViewModel.CurrentSortMode;
                else
                    return ItemSortMode.Alphabetical;
            }
            set
            { 
                if (this.MovieAlbumViewModel != null)
                {
                    if (MovieAlbumViewModel.CurrentSortMode != value)
                    {
                        MovieAlbumViewModel.CurrentSortMode = value;
                        if (!isBlockRefresh)
                            Sort();
                    }
                }
            }
        }

        /// <summary>
        /// Bridges the sort selector to CurrentSortMode. The cast expects the current item to be an
        /// ItemSortMode.
        /// </summary>
        private void ItemsSortingModes_CurrentChanged(object sender, EventArgs e)
        {
            this.CurrentSortMode = (ItemSortMode)itemsSortingModes.CurrentItem;
        }
        #endregion
        #region Command
        /// <summary>
        /// Cache for the command that actually plays, created on first execution.
        /// </summary>
        ICommand playImageVideoCommand;

        /// <summary>
        /// The default action plays the selection.
        /// </summary>
        public ICommand DefaultActionCommand
        {
            get
            {
                return PlayImageVideoCommand;
            }
        }

        /// <summary>
        /// Returns a new command wrapper on each read. It can run when the selection, or the whole
        /// list when nothing is selected, has at least one file that is not offline.
        /// </summary>
        public ICommand PlayImageVideoCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        var items = SelectedItems.OfType<IUIMediaItem>();
                        if (items.IsNullOrEmpty())
                        {
                            items = allItems.OfType<IUIMediaItem>();
                        }
                        if (items.IsNullOrEmpty())
                            return false;
                        return items.Any(item => item.IsFileOffline == false);
                    },
                    ExecuteCallback = parameter =>
                    {
                        if (playImageVideoCommand == null)
                        {
                            playImageVideoCommand = BrowsingCommands.CreatePlayImageVideoCommand(this);
                        }

                        playImageVideoCommand.Execute(parameter);
                    }
                };
            }
        }

        /// <summary>
        /// The parameter is the target album. The selection comes from whatever content view is
        /// current, which need not be this one. The command is enabled only when at least one
        /// selected library item is not yet among the album's CountFileKeys, and BeginAddNewItems
        /// skips the ones already present.
        /// </summary>
        public ICommand AddToAlbumCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        MovieAlbumViewModel movieAlbum = parameter as MovieAlbumViewModel;
                        if (movieAlbum == null)
                        {
                            return false;
                        }

                        ISelectionProvider selectionProvider = this.MainView.CurrentContentViewModel as ISelectionProvider;
                        if (selectionProvider == null)
                        {
                            return false;
                        }
                        var selectedItems = SelectionHelper.GetSelectedItems(selectionProvider);
                        if (selectedItems.IsNullOrEmpty())
                        {
                            return false;
                        }
                        return selectedItems.OfType<LibraryItemViewModel>().Where(item => !movieAlbum.CountFileKeys.Any(key => key == item.FileKey)).Any();
                    },
                    ExecuteCallback = parameter =>
                    {
                        MovieAlbumViewModel movieAlbum = parameter as MovieAlbumViewModel;
                        if (movieAlbum == null)
                        {
                            return;
                        }

                        ISelectionProvider selectionProvider = this.MainView.CurrentContentViewModel as ISelectionProvider;
                        if (selectionProvider == null)
                        {
                            return;
                        }
                        var selectedItems = SelectionHelper.GetSelectedItems(selectionProvider);
                        this.BeginAddNewItems(movieAlbum, selectedItems.OfType<LibraryItemViewModel>());
                        LiveGuideHelper.Instance.Select((int)ElementDefine.Movie, (int)ElementDefine.Movie_Watchlist, 0, 0, 5, 0, "Watchlist", string.Empty);
                    }
                };
            }
        }

        public IEnumerable<CopyToTargetItem> SendToTargets
        {
            get
            {
                return BrowsingCommands.CreateSendToTargets(this, false);
            }
        }

        /// <summary>
        /// In a read-only library, the marking commands are replaced by NullCommand.Default.
        /// </summary>
        public ICommand ToggleMarkedCommand
        {
            get
            {
                if (LibraryAdapter.IsReadOnly)
                {
                    return NullCommand.Default;
                }
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        return !SelectedItems.IsNullOrEmpty();
                    },
                    ExecuteCallback = parameter =>
                    {
                        ToggleMarked();
                    }
                };
            }
        }

        /// <summary>
        /// Enabled when any selected library item is a OneDrive file that has not been downloaded;
        /// only those items are passed to the download.
        /// </summary>
        public ICommand DownloadOneDriveFileCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        return this.SelectedItems.OfType<LibraryItemViewModel>().Any(item => item.IsOneDriveFileOffline);
                    },
                    ExecuteCallback = parameter =>
                    {
                        OneDriveDownloadProgressViewModel.Download(this.SelectedItems.OfType<LibraryItemViewModel>().Where(item => item.IsOneDriveFileOffline).ToList());
                    }
                };
            }
        }

        /// <summary>
        /// CanExecute reads CollectionView, which builds the view if it does not exist yet.
        /// </summary>
        public ICommand ClearAllMarkedCommand
        {
            get
            {
                if (LibraryAdapter.IsReadOnly)
                {
                    return NullCommand.Default;
                }
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        return !CollectionView.IsNullOrEmpty();
                    },
                    ExecuteCallback = parameter =>
                    {
                        ClearMarked();
                    }
                };
            }
        }

        /// <summary>
        /// The parameter is the item whose marker button was clicked, not the selection.
        /// </summary>
        public ICommand ToggleMarkedButtonCommand
        {
            get
            {
                if (LibraryAdapter.IsReadOnly)
                {
                    return NullCommand.Default;
                }
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        return parameter is IUIMediaItem;
                    },
                    ExecuteCallback = parameter =>
                    {
                        var item = parameter as IUIMediaItem;
                        if (item != null)
                        {
                            ToggleMarked(item);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Toggles the info panel. It is enabled while IsItemInfoEnabled is true, which here is
        /// always.
        /// </summary>
        public virtual ICommand ShowItemInfoCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => IsItemInfoEnabled,
                    ExecuteCallback = parameter =>
                    {
                        IsItemInfoVisible = !IsItemInfoVisible;
                    }
                };
            }
        }

        /// <summary>
        /// Registered without metadata, so the value starts as false.
        /// </summary>
        public static readonly DependencyProperty IsItemInfoVisibleProperty = DependencyProperty.Register("IsItemInfoVisible", typeof(bool), typeof(MovieAlbumBrowsingViewModel));

        public ICommand OpenFileDialogCommand
        { get { return BrowsingCommands.OpenFileDialogCommand(this); } }

        public ICommand ViewImageCommand { get { return HiddenCommand; } }

        public ICommand QuickSlideshowCommand { get { return HiddenCommand; } }

        public ICommand RotateRightCommand { get { return HiddenCommand; } }

        public ICommand RotateLeftCommand { get { return HiddenCommand; } }

        /// <summary>
        /// Never executable. Commands that do not apply to movies return it, so their entries stay
        /// disabled. A new instance is returned on every read.
        /// </summary>
        public ICommand HiddenCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => { return false; },
                    ExecuteCallback = parameter =>
                    { return; }
                };
            }
        }

        public ICommand PlayVideoCommand { get { return HiddenCommand; } }

        public ICommand PlayMovieCommand { get { return BrowsingCommands.CreatePlayVideoCommand(this); } }

        public ICommand CreateSlideshowCommand { get { return MainView.CreateSlideshowCommand; } }

        public ICommand PublishCommand { get { return this.MainView.PublishCommand; } }

        public ICommand UploadCommand { get { return MainView.UploadCommand; } }

        public ICommand OpenInRecodeCommand { get { return BrowsingCommands.CreateOpenInRecodeCommand(this); } }

        public ICommand OpenInVisionCommand { get { return BrowsingCommands.CreateOpenInVisionCommand(this); } }

        public ICommand OpenInWindowsExplorerCommand
        {
            get { return BrowsingCommands.CreateOpenInWindowsExplorerCommand(this); }
        }

        public ICommand SendByMailCommand
        {
            get { return BrowsingCommands.CreateSendByMailCommand(this); }
        }

        public ICommand RemoveFromLibraryCommand
        {
            get { return BrowsingCommands.CreateRemoveFromLibraryCommand(this); }
        }

        public ICommand DeleteItemCommand
        {
            get { return BrowsingCommands.CreateDeleteItemCommand(this, true); }
        }

        public ICommand PermanentDeleteItemCommand { get { return BrowsingCommands.CreateDeleteItemCommand(this, false); } }

        public ICommand RenameItemCommand { get { return BrowsingCommands.RenameItemCommand(this); } }

        public ICommand PrintItemCommand { get { return BrowsingCommands.CreatePrintItemCommand(this); } }

        public Visibility IsPrintVisibility { get { return Visibility.Collapsed; } }

        public ICommand CreateVirtualAlbumCommand { get { return MainView.CreateMovieAlbumCommand; } }

        public ICommand AddTagCommand { get { return BrowsingCommands.AddTagCommand(this); } }

        public ICommand AddPlaceCommand { get { return HiddenCommand; } }

        public ICommand OpenOptionsDialogCommand
        { get { return MainView.OpenOptionsDialogCommand; } }

        public ICommand ChangeDateTimeCommand { get { return BrowsingCommands.ChangeDateTimeCommand(this); } }

        public ICommand NamePersonCommand { get { return BrowsingCommands.NamePersonCommand(this); } }

        /// <summary>
        /// Fetches online metadata for the selection through the shared information view model. It
        /// is enabled only with a selection, an available network, and when that view model's
        /// command accepts the selection.
        /// </summary>
        public ICommand GetMovieInformationCommand
        {
            get
            {
                return new GenericCommand()
                {
                    ExecuteCallback = parameter 
                        => 
                        { 
                            if(!SelectedItems.IsNullOrEmpty())
                            {
                                CompositionHelper.Default.Container.GetExportedValue<MovieAndTVShowInformationViewModel>().GetMetaDataCommand.Execute(SelectedItems); 
                            }
                        },
                    CanExecuteCallback = parameter => { var viewModel = CompositionHelper.Default.Container.GetExportedValue<MovieAndTVShowInformationViewModel>(); return SelectedItems.Count > 0 && NetworkInterface.GetIsNetworkAvailable() && viewModel.GetMetaDataCommand.CanExecute(SelectedItems); } };
            }
        }

        public ICommand EditMovieInformationCommand
        {
            get
            {
                return BrowsingCommands.EditMovieInformationCommand(this);
            }
        }

        public ICommand RemoveItemCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => { return !SelectedItems.IsNullOrEmpty(); },
                    ExecuteCallback = parameter =>
                    {
                        RemoveAlbumItems();
                    }
                };
            }
        }

        /// <summary>
        /// Removing and renaming the album are delegated to the album view model's own commands.
        /// </summary>
        public ICommand RemoveAlbumCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => { return MovieAlbumViewModel != null; },
                    ExecuteCallback = parameter =>
                    {
                        if (MovieAlbumViewModel != null)
                        {
                            MovieAlbumViewModel.DeletePlaylistCommand.Execute(null);
                        }
                    }
                };
            }
        }

        public ICommand RenameAlbumCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        return MovieAlbumViewModel != null;
                    },
                    ExecuteCallback = parameter =>
                    {
                        if (MovieAlbumViewModel != null)
                        {
                            MovieAlbumViewModel.InPlaceEditCommand.Execute(null);
                        }
                    }
                };
            }
        }
        #endregion

        /// <summary>
        /// Zooming is offered, but switching the item display mode is not. The mode is fixed at
        /// thumbnails, and its setter ignores writes.
        /// </summary>
        public virtual bool CanZoom
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsZoomVisible
        {
            get
            {
                return true;
            }
        }

        public virtual bool CanChangeMediaItemDisplayMode
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsMediaItemDisplayModesSelectorVisible
        {
            get
            {
                return false;
            }
        }

        public virtual MediaItemDisplayMode MediaItemDisplayMode
        {
            get
            {
                return MediaItemDisplayMode.Thumbnail;
            }
            set { }
        }

        public virtual bool IsItemInfoEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Backed by the dependency property, so bindings get change notification without
        /// ReportPropertyChanged.
        /// </summary>
        public bool IsItemInfoVisible
        {
            get { return (bool)GetValue(IsItemInfoVisibleProperty); }
            set
            {
                base.SetValue(IsItemInfoVisibleProperty, value);
            }
        }

        #region ISelectionProvider Members
        [PropertyDependency("SelectedItems")]
        IEnumerable ISelectionProvider.SelectedItems { get { return SelectedItems; } }

        [PropertyDependency("SelectedItems")]

        public bool IsSingleSelection { get { return selectedItems.Count == 1; } }

        [PropertyDependency("SelectedItems")]

        public bool IsEmptySelection { get { return selectedItems.Count == 0; } }

        public SelectionSource SelectionSource { get { return SelectionSource.Main; } }

        /// <summary>
        /// Snapshot of the visible movies in view order, honouring the search filter. Returns null
        /// before the view has been built.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        IEnumerable ISelectionProvider.Items { get {
            if(collectionView != null)
            {
                return collectionView.OfType<MovieItemViewModel>().ToList();
            }
            else
            {
                return null;
            }
        } }

        /// <summary>
        /// True when no selected item is unmarked, which includes an empty selection.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public virtual bool IsCompleteSelectionMarked
        {
            get
            {
                return SelectedItems.Any((IUIMediaItem s) => s.IsMarked == false) == false;
            }
        }

        GroupDescription ISelectionProvider.Description
        {
            get { return null; }
        }

        SortDescription? ISelectionProvider.SortDescription
        {
            get { return null; }
        }
        
        /// <summary>
        /// Forwards subscriptions to the private event that ReportSelectionChanged raises.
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

        /// <summary>
        /// Parses the stored date text with the current culture. Empty or unparsable text never
        /// matches.
        /// </summary>
        private bool SearchDate(string time, string searchText)
        {

            if (string.IsNullOrEmpty(time))
            {
                return false;
            }

            DateTime timeDate = DateTime.MinValue;
            if (DateTime.TryParse(time, out timeDate))
            {
                return SearchDate(timeDate, searchText);
            }

            return false;

        }

        /// <summary>
        /// Matches a date against digits typed as yyyy, yyyyMM or yyyyMMdd, comparing only the
        /// parts given. Example: "200405" matches any date in May 2004. Other lengths, and text
        /// that does not parse in the chosen format, return false.
        /// </summary>
        private bool SearchDate(DateTime time, string searchText)
        {

            try
            {
                DateTime searchTime;
                if (searchText.Length == 4)
                {
                    searchTime = DateTime.ParseExact(searchText, "yyyy", CultureInfo.CurrentCulture);
                    return (time.Year == searchTime.Year);
                }
                    
                else if (searchText.Length == 6)
                {
                    searchTime = DateTime.ParseExact(searchText, "yyyyMM", CultureInfo.CurrentCulture);
                    return (time.Year == searchTime.Year && time.Month == searchTime.Month);
                }
                    
                else if (searchText.Length == 8)
                {
                    searchTime = DateTime.ParseExact(searchText, "yyyyMMdd", CultureInfo.CurrentCulture);
                    return (time.Year == searchTime.Year && time.Month == searchTime.Month && time.Day == searchTime.Day);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;

        }

        /// <summary>
        /// Installs a filter on the current view. An item passes if the query appears, ignoring
        /// case, in its name, file name, directors or cast; if it matches the release date as read
        /// by SearchDate; or if it equals the production year exactly. Example: "2004" matches a
        /// title containing 2004, a release in 2004, or production year 2004. The filter reads
        /// SearchQuery each time it evaluates an item.
        /// </summary>
        protected override void OnSearchStringChanged()
        {
            collectionView.Filter = item =>
                {
                    // The cast assumes every item in the view is a MovieItemViewModel.
                    var movieItem = (MovieItemViewModel)item;
                    if (movieItem.Name != null && movieItem.Name.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) return true;
                    if (movieItem.RawFileName != null && movieItem.RawFileName.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) return true;
                    if (movieItem.Directors != null && movieItem.Directors.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) return true;
                    if (movieItem.Cast != null && movieItem.Cast.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) return true;
                    if (SearchDate(movieItem.DateReleased, this.SearchQuery)) return true;
                    if (movieItem.ProductionYear > 0 && movieItem.ProductionYear.ToString(CultureInfo.InvariantCulture) == this.SearchQuery) return true;
                    return false;
                };

        }

        /// <summary>
        /// Removing the filter shows every loaded item again.
        /// </summary>
        protected override void OnSearchStopped()
        {
            collectionView.Filter = null;
        }

        public override string SearchBalloonTip
        {
            get
            {
                return Captions.IDS_MOVIE_SEARCH_TIP;
            }
        }


        /// <summary>
        /// Copies the query from the search view model into this view's SearchQuery.
        /// </summary>
        public void BeginHandleSearchRequest(ISearchViewModel sender)
        {
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }

            this.SearchQuery = sender.SearchQuery;
        }

        /// <summary>
        /// Returns null when no album is shown. Otherwise it returns a keyed last view set to the
        /// album's playlist key, so the album can be reopened.
        /// </summary>
        ILastView ILastViewSupport.LastView
        {
            get
            {
                MovieAlbumViewModel album = MovieAlbumViewModel;
                if (album == null)
                    return null;

                IKeyedLastView lastView = CompositionHelper.Default.Container.GetExportedValue<IKeyedLastView>("Movie.Album");
                lastView.Key = album.PlaylistKey;
                return lastView;
            }
        }

        /// <summary>
        /// Virtual hook that raises SmartAlbumLoaded.
        /// </summary>
        protected virtual void OnSmartAlbumLoaded()
        {
            SmartAlbumLoaded(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Returns a DragDropEffects value as an int. Dragging is refused when there is no data or
        /// the trial has expired. Quick-tag sources and movie items dragged within the application
        /// are accepted as copies. Anything else is decided by the main view, with no insertion
        /// index.
        /// </summary>
        public virtual int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (e == null || e.Data == null)
            {
                return (int)DragDropEffects.None;
            }
            if (LicenseHelper.IsTrialExpired())
            {
                return (int)DragDropEffects.None;
            }

            var helper = e.Data.GetData(typeof(DragDropHelper)) as IList;
            if (helper != null)
            {
                if (helper.OfType<IDragSourceTag>().Any())
                {
                    return (int)DragDropEffects.Copy;
                }
                if (!helper.OfType<MovieItemViewModel>().IsNullOrEmpty())
                {
                    return (int)DragDropEffects.Copy;
                }
            }

            return MainView.CanDrop(e, -1);
        }

        /// <summary>
        /// Quick tags dropped with Copy are applied to the movie under the pointer, and movie items
        /// dropped with Move are reordered to the insertion index. A drop with no in-application
        /// items, or with a negative index, goes to the main view.
        /// </summary>
        public virtual void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (e.Data != null)
            {
                var helper = e.Data.GetData(typeof(DragDropHelper)) as IList;
                if ((helper != null) && (helper.Count > 0) && (insertionIndex >= 0))
                {
                    var dragSourceTags = helper.OfType<IDragSourceTag>();

                    if (!dragSourceTags.IsNullOrEmpty())
                    {
                        // Tags are applied only for a copy drop, and only when the target is a
                        // library item.
                        if (e.Effects == DragDropEffects.Copy)
                        {
                            var targetLibraryItem = targetItem as LibraryItemViewModel;
                            if (targetLibraryItem != null)
                            {
                                CommonQuickTags.ApplyQuickTagToTargetItem(dragSourceTags, new List<IMediaItem> { targetLibraryItem });
                            }
                        }
                    }
                    else
                    {
                        var libraryItems = helper.OfType<MovieItemViewModel>();

                        if ((!libraryItems.IsNullOrEmpty()) && (e.Effects == DragDropEffects.Move))
                        {
                            RearrangeItems(libraryItems, insertionIndex);
                        }
                    }
                    
                }
                else
                {
                    this.MainView.Drop(e, -1, targetItem);
                }
            }
        }

        public virtual bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data)
        {
            return MainView.CanDropToTargetItem(e, targetItem, data);
        }

        /// <summary>
        /// Moves the dragged movies to insertPosition in the visible order, keeping their relative
        /// order, and saves the new positions. Each moved item that sat before the target shifts
        /// the target left by one, because removing it closes a gap. Example: in A,B,C,D,E with B
        /// dropped at index 4, B is at 1, which is below 4, so the target becomes 3. Removing B
        /// gives A,C,D,E, and inserting at 3 gives A,C,D,B,E. The view then switches to Position
        /// sort so the new order shows.
        /// </summary>
        private void RearrangeItems(IEnumerable<MovieItemViewModel> movedItems, int insertPosition)
        {
            if (movedItems == null)
            {
                throw new ArgumentNullException("movedItems");
            }
            // Works on the sorted and filtered view order, so positions are renumbered from what
            // the user sees.
            var items = collectionView.OfType<MovieItemViewModel>().ToList();

            foreach (var item in movedItems)
            {
                if (items.IndexOf(item) < insertPosition)
                {
                    insertPosition--;
                }
                items.Remove(item);
            }

            foreach (var item in movedItems)
            {
                items.Insert(insertPosition++, item);
            }

            UpdateItemPositionsAndSaveChanges(items);

            // Blocks the sort that the mode change would trigger; Sort is called once below in
            // either case.
            isBlockRefresh = true;
            if (CurrentSortMode != ItemSortMode.Position)
            {
                ItemsSortingModes.MoveCurrentTo(ItemSortMode.Position);
            }

            Sort();
            isBlockRefresh = false;
        }

        /// <summary>
        /// Runs synchronously, so the positions are written and saved before the view is re-sorted.
        /// </summary>
        private void UpdateItemPositionsAndSaveChanges(IEnumerable<MovieItemViewModel> items)
        {
            LibraryAdapter.Invoke(mediaLibrary =>
            {
                UpdateItemPositions(items);
                mediaLibrary.Save(true);
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Numbers items from 1 in the given order. Null entries are skipped without using up a
        /// number.
        /// </summary>
        protected void UpdateItemPositions(IEnumerable<MovieItemViewModel> items)
        {
            int position = 1;
            foreach (var item in items)
            {
                if (item != null)
                {
                    item.Position = position++;
                }                
            }
        }

        #region Filtering
        /// <summary>
        /// Options of the filter selector.
        /// </summary>
        private static readonly MovieAndTVShowFilterModes[] RawFilterModes = new[] { MovieAndTVShowFilterModes.All, MovieAndTVShowFilterModes.WithOnline, MovieAndTVShowFilterModes.WithoutOnline};

        ICollectionView filteringModes;
        /// <summary>
        /// Built once, with the current item restored from the stored per-album filter mode.
        /// Changes are handled by FilteringModes_CurrentChanged.
        /// </summary>
        public ICollectionView FilteringModes
        {
            get
            {
                if (filteringModes == null)
                {
                    filteringModes = CollectionViewSource.GetDefaultView(RawFilterModes);
                    filteringModes.MoveCurrentTo(Settings.Default.GetAlbumFilterMode("MovieAlbumFilterMode", MovieAlbumViewModel != null ? MovieAlbumViewModel.PlaylistKey.ToString(CultureInfo.CurrentCulture) : ""));
                    filteringModes.CurrentChanged += FilteringModes_CurrentChanged;
                }
                return filteringModes;
            }
        }


        /// <summary>
        /// A null current item counts as All. The mode is stored for the current album, or under an
        /// empty key when no album is shown. When the settings call returns true, a reload is
        /// scheduled after one second.
        /// </summary>
        private void FilteringModes_CurrentChanged(object sender, EventArgs e)
        {
            var mvItem = (MovieAndTVShowFilterModes)(filteringModes.CurrentItem ?? MovieAndTVShowFilterModes.All);

            if (Settings.Default.SetAlbumFilterMode("MovieAlbumFilterMode", MovieAlbumViewModel != null ? MovieAlbumViewModel.PlaylistKey.ToString(CultureInfo.CurrentCulture) : "", mvItem))
            {
                StartTimerForQuery(1);
            }
        }

        #endregion

        /// <summary>
        /// Returns a single position name in a new list on each read.
        /// </summary>
        public IEnumerable<string> Positions
        {
            get
            {
                return new List<string> { "PositionRight4" };
            }
        }
    }

}
