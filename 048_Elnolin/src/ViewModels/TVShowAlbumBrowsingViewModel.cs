/*
 * Drives the browsing of TV show watch lists, which are stored as playlists of type TVShow in the
 * media library, and keeps a sidebar collection with one entry per list. When the item context
 * changes to a list, the view restores that list's sort mode, filter mode and thumbnail size, then
 * builds its episode view through the library adapter, limited by Filter to the list's file keys.
 * Library queries and writes run inside LibraryAdapter or LocalLibrary invoke calls, and the
 * handlers for library results queue their UI changes back on the Dispatcher. Playlist file
 * changes from the library are matched by playlist key and applied as episode additions and
 * removals. Commands, naming helpers and drag and drop handlers create lists, add and remove
 * files, and pass other drops on to MainView.
 */
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Properties;
using Elnolin.Dialogs;
using Elnolin.Helper;
using Elnolin.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;
using System.Globalization;
using System.Windows.Threading;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Exported to the composition container under its own type and as the view model for the
    /// "MainViewMode.TVShowAlbumBrowsing" content mode, the same name that CreateAlbumWithName
    /// passes to TrySelectView to open a new list.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.TVShowAlbumBrowsing")]
    public class TVShowAlbumBrowsingViewModel : TVShowBrowsingViewModelBase, ILastViewSupport, IDragSource, IDropTargetExtension
    {
        /// <summary>
        /// Resolved lazily from the container, so MainViewModel is fetched only when
        /// OnItemContextChanged first copies a thumbnail size into it.
        /// </summary>
        private readonly Lazy<MainViewModel> lazyMainViewModel = CompositionHelper.Default.Container.GetExport<MainViewModel>();

        /// <summary>
        /// Sidebar entries, one TVShowAlbumSidebarItem per list, filled by LoadAlbums and appended
        /// to by CreateAlbumWithName; NonSelectedCustomItems and RefreshOfflineFilesChanged read
        /// from it.
        /// </summary>
        private readonly ObservableCollection<SidebarItem> customItems = new ObservableCollection<SidebarItem>();

        /// <summary>
        /// Entry that NonSelectedCustomItems places after the list entries; its create command is
        /// wired to MainView in the constructor.
        /// </summary>
        private NewGroupViewModel newAlbumViewModel = new NewGroupViewModel();

        /// <summary>
        /// Raised on the Dispatcher after LoadAlbums has added every stored list; the empty
        /// delegate lets it be invoked without a null check.
        /// </summary>
        public event EventHandler AlbumsLoaded = delegate { };

        /// <summary>
        /// Cleared by OnItemContextChanged while it aligns the sort list with the stored mode, so
        /// the CurrentSortMode setter saves without calling Sort during that step.
        /// </summary>
        private bool doSort = true;

        /// <summary>
        /// Raised only through OnSmartAlbumLoaded; like AlbumsLoaded it starts with an empty
        /// handler, so raising it needs no null check.
        /// </summary>
        public event EventHandler SmartAlbumLoaded = delegate { };

        /// <summary>
        /// Set by OnActivated after it tracks the browse event, so the next context change skips a
        /// second tracking call for the same activation.
        /// </summary>
        private bool hasSentGAInOnActivated = false;

        #region Lifecycle

        /// <summary>
        /// Subscribes to playlist file changes for the life of the instance and points the new-list
        /// entry's create command at MainView's TV show list command.
        /// </summary>
        public TVShowAlbumBrowsingViewModel()
        {
            LibraryAdapter.PlaylistFileChanged += LibraryAdapter_PlaylistFileChanged;
            NewAlbumViewModel.CreateNewGroupCommand = MainView.CreateTVShowAlbumCommand;
        }

        /// <summary>
        /// Keeps the open list's episodes in line with PlaylistFile rows added or deleted in the
        /// library, ignoring rows of other playlists and doing nothing while no list is open. Both
        /// branches work out the affected episodes where the event is raised, then queue the UI
        /// changes on the Dispatcher, adjusting ItemsCount by exactly the number of episodes added
        /// or removed.
        /// </summary>
        private void LibraryAdapter_PlaylistFileChanged(object sender, PlaylistFileChangedEventArgs e)
        {
            if (TVShowAlbumViewModel != null)
            {
                if (!e.Added.IsNullOrEmpty())
                {
                    long key = TVShowAlbumViewModel.PlaylistKey;
                    // Deferred query: it is evaluated again each time Any runs, both in the check
                    // below and for each item in the match.
                    IEnumerable<PlaylistFile> addedFiles = e.Added.Where(pf => pf.FKPlaylist == key);

                    if (addedFiles.Any())
                    {
                        // Runs the full base query with this view's filter against the sending
                        // library, so only episodes that pass the current filters are added; for
                        // example a newly added offline file is skipped while HideOfflineFiles is
                        // on.
                        List<EpisodeItemViewModel> allItems = BaseFilter(sender as MediaLibrary, BaseQuery(((MediaLibrary)sender).Entities)).ToList();
                        List<EpisodeItemViewModel> itemsToAdd = allItems.Where(item => addedFiles.Any(file => file.FKFile == item.FileKey)).ToList();
                        if (itemsToAdd.Any())
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    ItemsCount += itemsToAdd.Count;
                                    itemsToAdd.ForEach(item =>
                                        {
                                            AddEpisode(item);
                                            // Called for each added episode with its show key, so
                                            // a show that gets several episodes gets
                                            // CreateMetadata once per episode.
                                            CreateMetadata(item.TVShowKey);
                                        });
                                }));
                        }
                    }
                }
                if (!e.Deleted.IsNullOrEmpty())
                {
                    long key = TVShowAlbumViewModel.PlaylistKey;
                    IEnumerable<PlaylistFile> deletedFiles = e.Deleted.Where(pf => pf.FKPlaylist == key);

                    if (deletedFiles.Any())
                    {
                        // The episodes to drop are looked up among the items already shown,
                        // matched by the deleted rows' file keys.
                        IEnumerable<IUIMediaItem> allItems = GetItems();
                        List<EpisodeItemViewModel> itemsToDelete = allItems.OfType<EpisodeItemViewModel>().Where(item => deletedFiles.Any(f => item.FileKey == f.FKFile)).ToList();
                        if (itemsToDelete.Any())
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ItemsCount -= itemsToDelete.Count;
                                itemsToDelete.ForEach(RemoveEpisode);

                                // ensure if the series or season is deleted, go back to the main page.
                                if (SelectedTVShows.Count > 0 && SelectedTVShows.First().Count == 0)
                                {
                                    SelectedTVShows.RemoveAt(0);
                                    SetSelectedTVShows(SelectedTVShows);
                                    MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.TVShowView";
                                }
                                else if (SelectedSeasons.Count > 0 && SelectedSeasons.First().Count == 0)
                                {
                                    SelectedSeasons.RemoveAt(0);
                                    SetSelectedSeasons(SelectedSeasons);
                                    MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.SeasonView";
                                }
                            }));
                        }
                    }
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// The open list, taken from the item context; null when the context is not a
        /// TVShowAlbumViewModel. Settings keys, filters and commands all depend on it.
        /// </summary>
        public TVShowAlbumViewModel TVShowAlbumViewModel { get; private set; }

        public ObservableCollection<SidebarItem> CustomItems
        {
            get { return customItems; }
        }

        public NewGroupViewModel NewAlbumViewModel
        {
            get { return newAlbumViewModel; }
        }

        /// <summary>
        /// Builds a fresh list on each read: while the view is active, the entry whose context is
        /// the open list is left out, and the new-list entry always comes last.
        /// OnItemContextChanged raises a change for this property when the open list changes.
        /// </summary>
        public IEnumerable<object> NonSelectedCustomItems
        {
            get
            {
                if (IsActive)
                {
                    List<object> items = new List<object>();
                    var nonSelectedItems = customItems.Where(item => item.ItemContext != TVShowAlbumViewModel);
                    items.AddRange(nonSelectedItems);
                    items.Add(newAlbumViewModel);
                    return items;
                }
                else
                {
                    List<object> items = new List<object>();
                    items.AddRange(customItems);
                    items.Add(newAlbumViewModel);
                    return items;
                }
            }
        }

        /// <summary>
        /// Stored per list under "TVShowAlbumFilterMode" with the playlist key as text, for example
        /// "42", or an empty key when no list is open, so each list keeps its own filter.
        /// </summary>
        protected override MovieAndTVShowFilterModes CurrentFilterMode
        {
            get
            {
                return Settings.Default.GetAlbumFilterMode("TVShowAlbumFilterMode", TVShowAlbumViewModel != null ? TVShowAlbumViewModel.PlaylistKey.ToString(CultureInfo.CurrentCulture) : "");
            }
            set
            {
                Settings.Default.SetAlbumFilterMode("TVShowAlbumFilterMode", TVShowAlbumViewModel != null ? TVShowAlbumViewModel.PlaylistKey.ToString(CultureInfo.CurrentCulture) : "", value);
            }
        }

        /// <summary>
        /// Stored per list under "Main.TVShowAlbumView-" plus the playlist key, for example
        /// "Main.TVShowAlbumView-42", defaulting to TransDateDesc; the setter saves first and then
        /// sorts unless doSort is cleared.
        /// </summary>
        public override ItemSortMode CurrentSortMode
        {
            get
            {
                return SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.TVShowAlbumView-" + (TVShowAlbumViewModel != null ? TVShowAlbumViewModel.PlaylistKey.ToString() : ""), ItemSortMode.TransDateDesc);
            }
            set
            {
                SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, "Main.TVShowAlbumView-" + (TVShowAlbumViewModel != null ? TVShowAlbumViewModel.PlaylistKey.ToString() : ""));
                if (doSort)
                {
                    Sort();
                }
            }
        }

        /// <summary>
        /// A new command object is built on every read. It can run only when the parameter is a
        /// list and the current content view selects at least one library item whose file key the
        /// list does not yet count; for example selecting files 5 and 7 for a list holding 5 and 7
        /// disables it, while 5 and 8 enables it.
        /// </summary>
        public ICommand AddToAlbumCommand
        {
            get
            {
                return new GenericCommand { CanExecuteCallback = parameter =>
                {
                    TVShowAlbumViewModel album = parameter as TVShowAlbumViewModel;
                    if (album == null)
                    {
                        return false;
                    }
                    ISelectionProvider selectionProvider = MainView.CurrentContentViewModel as ISelectionProvider;
                    if (selectionProvider == null)
                    {
                        return false;
                    }
                    IEnumerable selectedItems = selectionProvider.GetSelectedItems();
                    if (selectedItems.IsNullOrEmpty())
                    {
                        return false;
                    }
                    return selectedItems.OfType<LibraryItemViewModel>().Where(item => !album.CountFileKeys.Any(key => key == item.FileKey)).Any();
                },                
                ExecuteCallback = parameter =>
                {
                    TVShowAlbumViewModel album = parameter as TVShowAlbumViewModel;
                    if (album == null)
                    {
                        return;
                    }
                    ISelectionProvider selectionProvider = MainView.CurrentContentViewModel as ISelectionProvider;
                    if (selectionProvider == null)
                    {
                        return;
                    }

                    IEnumerable selectedItems = selectionProvider.GetSelectedItems();
                    // All selected library items are passed on; BeginAddNewItems skips files the
                    // list already holds.
                    BeginAddNewItems(album, selectedItems.OfType<LibraryItemViewModel>());

                    // Reports a selection to LiveGuideHelper with fixed arguments and the
                    // "Watchlist" label once the add has been requested.
                    LiveGuideHelper.Instance.Select(2,
                                                      4,
                                                      0,
                                                      0,
                                                      6,
                                                      0,
                                                      "Watchlist",
                                                      string.Empty);
                }};
            }
        }

        /// <summary>
        /// Enabled while any item is selected; running it removes the selection from the open list
        /// through RemoveAlbumItems.
        /// </summary>
        public ICommand RemoveItemCommand
        {
            get
            {
                return new GenericCommand { CanExecuteCallback = a => !SelectedItems.IsNullOrEmpty(),
                                            ExecuteCallback = a => RemoveAlbumItems() };
            }
        }

        /// <summary>
        /// Rename and delete both hand off to the open list's own commands and are disabled when no
        /// list is open; the execute callbacks check again for a null list before running.
        /// </summary>
        public ICommand RenameAlbumCommand
        {
            get
            {
                return new GenericCommand { CanExecuteCallback = a => TVShowAlbumViewModel != null,
                                            ExecuteCallback = a => 
                                                {
                                                    if (TVShowAlbumViewModel != null)
                                                    {
                                                        TVShowAlbumViewModel.InPlaceEditCommand.Execute(null);
                                                    }
                                                }};
            }
        }

        public ICommand RemoveAlbumCommand
        {
            get
            {
                return new GenericCommand { CanExecuteCallback = a => TVShowAlbumViewModel != null,
                                            ExecuteCallback = a => 
                                                {
                                                    if (TVShowAlbumViewModel != null)
                                                    {
                                                        TVShowAlbumViewModel.DeletePlaylistCommand.Execute(null);
                                                    }
                                                }};                                            
            }
        }
        #endregion

        /// <summary>
        /// Loads the stored lists into the sidebar after the base loading work.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            LoadAlbums();
        }

        /// <summary>
        /// Tracks the browse event on activation and records that it did, so OnItemContextChanged
        /// does not track it again for the same activation.
        /// </summary>
        protected override void OnActivated()
        {
            base.OnActivated();

            GAnalyticsHelper.TrackEvent("Album View", "General", "Manage TV Shows", "Browsing TV Shows in Watch list");
            hasSentGAInOnActivated = true;
        }

        /// <summary>
        /// Switching lists resets the view to show mode and clears the selection before the new
        /// list is stored. Order matters here: the sort and filter settings are keyed by the list's
        /// playlist key, so they are read only after TVShowAlbumViewModel holds the new list. Items
        /// are then rebuilt through CreateCollectionView in the library with IsLoading set; a
        /// context that is not a list sends the main view to the movie list browsing mode.
        /// </summary>
        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);

            MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.TVShowView";
            SetSelectedItems(EmptyItemsList);
            TVShowAlbumViewModel = newValue as TVShowAlbumViewModel;
            // NonSelectedCustomItems depends on the open list, so bindings are told to read it
            // again.
            ReportPropertyChanged("NonSelectedCustomItems");
            if (TVShowAlbumViewModel != null)
            {
                doSort = false;
                ItemsSortingModes.MoveCurrentTo(CurrentSortMode);
                doSort = true;
                FilteringModes.MoveCurrentTo(CurrentFilterMode);
				// The main view's thumbnail size follows the list, and OnThumbnailSizeChanged
				// writes changes back to the list, so each list keeps its own size.
				lazyMainViewModel.Value.ThumbnailSize = TVShowAlbumViewModel.ThumbnailSize;
                // When OnActivated has already tracked the browse event the call is skipped; in
                // both branches the flag ends false, so a later list switch within the same
                // activation is tracked.
                if (!hasSentGAInOnActivated)
                {
                    GAnalyticsHelper.TrackEvent("Album View", "General", "Manage TV Shows", "Browsing TV Shows in Watch list");
                    hasSentGAInOnActivated = false;
                }
                else
                {
                    hasSentGAInOnActivated = false;
                }
                SaveAsLastView();
                IsLoading = true;
                LibraryAdapter.BeginInvoke(mediaLibrary => CreateCollectionView(mediaLibrary));
                TVShowAlbumViewModel.IsItemsInitialized = true;
            }
            else
            {
                ContentViewMode = "MainViewMode.MovieAlbumBrowsing";
            }
        }

        #region TVShow album management methods

        /// <summary>
        /// Reads every TVShow playlist from the local library ordered by name, then on the
        /// Dispatcher creates a view model and sidebar entry for each and raises AlbumsLoaded once
        /// all are added. The query is materialized with ToList inside the library call, so the
        /// dispatcher work only walks the finished list.
        /// </summary>
        private void LoadAlbums()
        {
            MediaLibraries.LocalLibrary.BeginInvoke(LibraryAdapter =>
                {
                    int playlistType = (int)PlaylistType.TVShow;
                    //Load albums defined in DB to visible scroll list.
                    var albums = LibraryAdapter.Entities.Playlist.Where(item => item.TypeAsNumber == playlistType)
                                                            .OrderBy(item => item.Name)
                                                            .ToList();
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (var album in albums)
                        {
                            TVShowAlbumViewModel movieAlbum = new TVShowAlbumViewModel(album);
                            customItems.Add(new TVShowAlbumSidebarItem(movieAlbum));
                        }
                        AlbumsLoaded.Invoke(this, EventArgs.Empty);
                    }));
                });
        }

        /// <summary>
        /// Asks for a name until the user gives a blank one or one not already used by a TVShow
        /// list, then creates the list with the given items. The first proposal comes from
        /// GenerateNewAlbumName; after a clash the dialog opens again with the trimmed rejected
        /// name so it can be edited.
        /// </summary>
        public void CreateAlbum(IEnumerable<LibraryItemViewModel> items, bool isViewAlbum = true)
        {
            string albumName = GenerateNewAlbumName();
            while (true)
            {
                albumName = CreateAlbumDialog.Show(Resources.Strings.IDS_WATCHLIST_ENTER_NAME,Resources.Strings.IDS_ALBUM_DESCRIPTION_TVSHOWS, Elnolin.Sdk.Resources.Strings.IDS_MOVIE_ALBUM, albumName);
                // Blank or whitespace-only input ends without creating anything.
                if (string.IsNullOrWhiteSpace(albumName))
                {
                    return;
                }

                // Only spaces are trimmed, so leading tabs stay; the duplicate check below uses
                // this trimmed name.
                albumName = albumName.TrimStart(' ').TrimEnd(' ');

                if (!IsVirtualAlbumNameExisting(albumName))
                {
                    break;
                }
                else
                {
                    UXMessageBox.Show(Resources.Strings.IDS_WATCHLIST_THIS_EXIST);
                }
            }

            CreateAlbumWithName(albumName, items, isViewAlbum);
        }

        /// <summary>
        /// Returns the key of the TVShow list with exactly this name, creating an empty one without
        /// opening it when none exists; blank names give -1. The lookup relies on Invoke finishing
        /// the lambda before returning, since existAlbum is read right after.
        /// </summary>
        public long CreateAlbumWithName(string newAlbumName)
        {
            if (string.IsNullOrWhiteSpace(newAlbumName))
            {
                return -1;
            }

            Playlist existAlbum = null;
            LibraryAdapter.Invoke((mediaLibrary) =>
            {
                int playlistType = (int)PlaylistType.TVShow; ;
                existAlbum = mediaLibrary.Entities.Playlist.Where(item => item.Name == newAlbumName && item.TypeAsNumber == playlistType).FirstOrDefault();
            }, DispatcherPriority.Normal);

            if(existAlbum == null)
            {
                return CreateAlbumWithName(newAlbumName, null, false);
            }
            return existAlbum.PKPlaylist;
        }

        /// <summary>
        /// Creates the playlist with arbitrary ordering, adds each item's file key and saves inside
        /// one synchronous library call, then adds a sidebar entry and, when isViewAlbum is set,
        /// opens the list in this view. A null items sequence gives an empty list; the returned key
        /// is read from the saved entity.
        /// </summary>
        public long CreateAlbumWithName(string newAlbumName, IEnumerable<LibraryItemViewModel> items, bool isViewAlbum)
        {
            Playlist album = LibraryAdapter.Invoke<Playlist>(mediaLibrary =>
            {

                Playlist newAlbm = Playlist.CreateNewPlaylist(mediaLibrary.Entities, newAlbumName, PlaylistType.TVShow, AlbumSortingMode.Arbitrary);
                if (items != null)
                {
                    foreach (LibraryItemViewModel item in items)
                    {
                        newAlbm.AddFile(item.FileKey);
                    }
                }
                mediaLibrary.Save(true);
                return newAlbm;
            }, DispatcherPriority.Normal);

            TVShowAlbumViewModel albumVirtual = new TVShowAlbumViewModel(album);
            customItems.Add(new TVShowAlbumSidebarItem(albumVirtual));

            if (isViewAlbum)
            {
                MainView.TrySelectView("MainViewMode.TVShowAlbumBrowsing",albumVirtual);
            }
            return album.PKPlaylist;
        }

        /// <summary>
        /// Uses the demo prefix while the demo wizard is shown, else the normal list prefix, and
        /// always numbers the result.
        /// </summary>
        public string GenerateNewAlbumName()
        {
            var mainViewModel = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
            string namePrefix = mainViewModel != null && mainViewModel.IsShowDemoWizard ? Resources.Strings.IDS_SAMPLE_WATCHLIST : Elnolin.Sdk.Resources.Strings.IDS_MOVIE_ALBUM;
            return GenerateNewAlbumName(namePrefix,true);
        }

        /// <summary>
        /// Returns the prefix itself when numbering is optional and no existing name equals it
        /// ignoring case; otherwise appends a space and the lowest unused number of at least two
        /// digits. For example with prefix "List" and existing names "List 01" and "List 02", the
        /// loop tries 01 and 02, both taken, and returns "List 03"; a hundredth try would give
        /// "List 100".
        /// </summary>
        public string GenerateNewAlbumName(string albumNamePrefix, bool numberedAlways)
        {
            // Fetched once with the bare prefix, before the space is added, so the loop checks
            // candidates in memory.
            IEnumerable<string> existingAlbumNames = GetExistingAlbumNamesFromDB(albumNamePrefix);
            if (!numberedAlways && !existingAlbumNames.Contains(albumNamePrefix, StringComparer.CurrentCultureIgnoreCase))
                return albumNamePrefix;
            albumNamePrefix += " ";
            int count = 0;
            string newAlbumName;

            // Find the first number that has no associated album name
            do
            {
                newAlbumName = string.Format(CultureInfo.CurrentCulture, "{0}{1:00}", albumNamePrefix, ++count);
            } while (existingAlbumNames.Contains(newAlbumName, StringComparer.CurrentCultureIgnoreCase));

            return newAlbumName;
        }

        /// <summary>
        /// Names of TVShow lists starting with the prefix, read in one synchronous library call.
        /// </summary>
        private IEnumerable<string> GetExistingAlbumNamesFromDB(string prefix)
        {
            return LibraryAdapter.Invoke<List<string>>(mediaLibrary =>
                {
                    int playlistType = (int)PlaylistType.TVShow;
                    var allAlbumNames = mediaLibrary.Entities.Playlist.Where(playlist => playlist.Name.StartsWith(prefix) && playlist.TypeAsNumber == playlistType)
                                                                      .Select(playlist => playlist.Name)
                                                                      .ToList();
                    return allAlbumNames;
                }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Exact name match among TVShow lists only, so a list of another type with the same name
        /// does not count.
        /// </summary>
        public bool IsVirtualAlbumNameExisting(string playlistName)
        {
            int playlistType = (int)PlaylistType.TVShow; ;
            return LibraryAdapter.Invoke<bool>(mediaLibrary => mediaLibrary.Entities.Playlist.Where(item => item.Name == playlistName && item.TypeAsNumber == playlistType).Any(),DispatcherPriority.Normal);
        }
        #endregion
        /// <summary>
        /// Every query this view builds goes through here, so the open list's file filter applies
        /// both to the shown episodes and to the added episodes matched in the change handler.
        /// </summary>
        protected override IQueryable<EpisodeItemViewModel> BaseFilter(MediaLibrary mediaLibrary, IQueryable<EpisodeItemViewModel> items)
        {
            return Filter(mediaLibrary, items, TVShowAlbumViewModel);
        }

        #region smart album
        /// <summary>
        /// Adds two steps to the base filter: with a list given, episodes are limited to files that
        /// have a PlaylistFile row for that list, and with HideOfflineFiles set, offline files are
        /// dropped. The list's file keys are materialized first, so the episode query tests
        /// membership in an in-memory list; with a null list only the base and offline filters
        /// apply.
        /// </summary>
        protected IQueryable<EpisodeItemViewModel> Filter(MediaLibrary mediaLibrary, IQueryable<EpisodeItemViewModel> items, TVShowAlbumViewModel smartAlbum)
        {
            var baseQuery = base.BaseFilter(mediaLibrary, items);

            if (smartAlbum != null)
            {
                long key = smartAlbum.PlaylistKey;
                var keys = mediaLibrary.Entities.PlaylistFile.Where(pf => pf.FKPlaylist == key).Select(pf => pf.FKFile).ToList();
                baseQuery = baseQuery.Where(item => keys.Contains(item.FileKey));
            }

            if (HideOfflineFiles)
            {
                baseQuery = baseQuery.Where(item => !item.IsFileOffline);
            }

            return baseQuery;
        }

        /// <summary>
        /// Restarts each list's count timer after the offline setting changes: the open list with
        /// delay 0, the others with 1, 2, 3 and so on in sidebar order, so their refreshes are
        /// staggered. For example with lists A, B, C and B open, A gets 1, B gets 0 and C gets 2.
        /// </summary>
        protected override void RefreshOfflineFilesChanged()
        {
            int delay = 1;
            foreach (var currentSideBarItem in CustomItems.OfType<TVShowAlbumSidebarItem>())
            {
                TVShowAlbumViewModel currentAlbumItem = currentSideBarItem.ItemContext as TVShowAlbumViewModel;
                if (currentAlbumItem != null)
                {
                    if (currentAlbumItem == ItemContext)
                    {
                        currentAlbumItem.StartTimerForQueryCount(0.0);
                    }
                    else
                    {
                        currentAlbumItem.StartTimerForQueryCount(delay++);
                    }
                }
            }
            base.RefreshOfflineFilesChanged();
        }
        /// <summary>
        /// Builds the same query the view would show for any given list, so a list's count matches
        /// what opening it displays.
        /// </summary>
        public IQueryable<EpisodeItemViewModel> BuildCountQuery(MediaLibrary mediaLibrary, Entities entities, TVShowAlbumViewModel smartAlbum)
        {
            return Filter(mediaLibrary, BaseQuery(entities), smartAlbum);
        }

        #endregion

        /// <summary>
        /// Stores the new size on the open list and does not pass it to the base class; with no
        /// list open the change is not kept here.
        /// </summary>
        protected override void OnThumbnailSizeChanged(int newValue)
        {
            if (TVShowAlbumViewModel != null)
            {
                TVShowAlbumViewModel.ThumbnailSize = newValue;
            }
        }

        #region Movie Album Management methods

        /// <summary>
        /// Queues adding the given files to a list in the library. Keys already in the list are
        /// read once and only files not yet present are added before a single Save; mediaItems is
        /// enumerated inside the queued work, so a lazy sequence is evaluated when that work runs.
        /// </summary>
        public void BeginAddNewItems(TVShowAlbumViewModel movieAlbum, IEnumerable<LibraryItemViewModel> mediaItems)
        {
            LibraryAdapter.BeginInvoke((mediaLibrary) =>
            {
                long playlistKey = movieAlbum.PlaylistKey;
                List<long> existingPlaylistFileKeys = mediaLibrary.Entities.PlaylistFile.Where(pf => pf.FKPlaylist == playlistKey).Select(pf => pf.FKFile).ToList();
                foreach (var media in mediaItems)
                {
                    long fileKey = media.FileKey;
                    if (!existingPlaylistFileKeys.Contains(fileKey))
                    {
                        movieAlbum.Entity.AddFile(fileKey);
                    }
                }
                mediaLibrary.Save(true);
            });
        }

        /// <summary>
        /// Removes the selected episodes from the open list: first from the shown items, then, at
        /// background priority, their PlaylistFile rows from the library followed by a save. The
        /// selection is copied to a list first, so the removal loop and the later row match both
        /// work on the same fixed set of items.
        /// </summary>
        public void RemoveAlbumItems()
        {
            if (SelectedItems != null)
            {
                List<IUIMediaItem> list = SelectedItems.ToList();
                foreach (IUIMediaItem item in list)
                {
                    EpisodeItemViewModel episode = item as EpisodeItemViewModel;
                    RemoveEpisode(episode);
                }
                long playlistKey = TVShowAlbumViewModel.PlaylistKey;
                LibraryAdapter.BeginInvoke(DispatcherPriority.Background, (mediaLibrary) =>
                    {
                        // The list's rows are loaded first and then matched in memory against the
                        // copied items by file key.
                        var removeFiles = mediaLibrary.Entities.PlaylistFile.Where(playlistFile => playlistFile.FKPlaylist == playlistKey).ToList().Where(playlistFile => list.Any(item => (item as LibraryItemViewModel).FileKey == playlistFile.FKFile)).ToList();
                        foreach (var removeFile in removeFiles)
                        {
                            Playlist.RemoveFile(removeFile);
                        }
                        mediaLibrary.Save();
                    });
            }
        }
        #endregion

        #region ILastViewSupport Members

        /// <summary>
        /// Describes the open list for restoring the view later: the keyed view export named
        /// "TVShow.Album" with its Key set to the playlist key, or null when no list is open.
        /// </summary>
        ILastView ILastViewSupport.LastView
        {
            get
            {
                TVShowAlbumViewModel album = TVShowAlbumViewModel;
                if (album == null)
                {
                    return null;
                }

                IKeyedLastView currentView = CompositionHelper.Default.Container.GetExportedValue<IKeyedLastView>("TVShow.Album");
                currentView.Key = album.PlaylistKey;

                return currentView;
            }
        }

        #endregion

        /// <summary>
        /// Raises SmartAlbumLoaded with this view as sender; derived classes can override it.
        /// </summary>
        protected virtual void OnSmartAlbumLoaded()
        {
            SmartAlbumLoaded(this, EventArgs.Empty);
        }
        #region IDragSource Members

        /// <summary>
        /// Hands the current selection to drag operations as the dragged items.
        /// </summary>
        IList IDragSource.Items
        {
            get
            {
                return (IList)SelectedItems;
            }
        }

        #endregion

        #region IDropTarget Members

        /// <summary>
        /// Returns a DragDropEffects value as an int. Missing data or an expired trial refuses the
        /// drop. A DragDropHelper list payload is accepted as a copy only when it holds at least
        /// one IDragSourceTag; any other payload is judged by MainView with index -1.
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

            IList sourceItems = e.Data.GetData(typeof(DragDropHelper)) as IList;
            if (sourceItems != null)
            {
                if (!sourceItems.OfType<IDragSourceTag>().IsNullOrEmpty())
                {
                    return (int)DragDropEffects.Copy;
                }
                else
                {
                    return (int)DragDropEffects.None;
                }
            }
            else
            {
                return MainView.CanDrop(e, -1);
            }
        }

        /// <summary>
        /// A non-empty DragDropHelper list dropped at a non-negative index with the Copy effect
        /// applies its quick tags to the target item when that item is a library item; entries that
        /// are not tags are ignored, and a list without tags does nothing. Everything else,
        /// including a helper list dropped at a negative index, goes to MainView. A null e throws,
        /// while null data does nothing.
        /// </summary>
        public virtual void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (e.Data != null)
            {
                IList sourceItems = e.Data.GetData(typeof(DragDropHelper)) as IList;
                if (sourceItems != null && sourceItems.Count > 0 && insertionIndex >= 0)
                {
                    IEnumerable<IDragSourceTag> quickTags = sourceItems.OfType<IDragSourceTag>();
                    if (!quickTags.IsNullOrEmpty() && e.Effects == DragDropEffects.Copy)
                    {
                        LibraryItemViewModel targetItemViewModel = targetItem as LibraryItemViewModel;
                        if (targetItemViewModel != null)
                        {
                            CommonQuickTags.ApplyQuickTagToTargetItem(quickTags, new List<Ellemex.Framework.SmmContracts.MediaLibrary.IMediaItem> { targetItemViewModel });
                        }
                    }
                }
                else
                {
                    MainView.Drop(e, -1, targetItem);
                }
            }
        }

        /// <summary>
        /// Leaves target-item checks entirely to MainView.
        /// </summary>
        public virtual bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data)
        {
            return MainView.CanDropToTargetItem(e, targetItem, data);
        }
        #endregion
    }
}
