/*
 * Loads the movies of the current smart album from the local library and shows them through a
 * sortable, searchable ICollectionView. It also tracks the selection that the commands, the info
 * panel and drag and drop act on. Loading runs on the library through LibraryAdapter.BeginInvoke
 * and builds the result with BaseQuery plus BaseFilter. It then posts back to the dispatcher to
 * replace allItems and clear the cached collectionView, so the next CollectionView read rebuilds,
 * sorts and re-applies the search. Library, settings and task events arm the one-shot countTimer
 * through StartTimerForQuery, or set needReload while the view is inactive. Sort and filter modes
 * live on the active MovieSmartAlbumViewModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Elnolin.Helper;
using Elnolin.Main;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Extensions;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
using Ellemex.MediaLibrary;
using Ellemex.FileScannerLib.MovieAndTVShow;
using Ellemex.Framework.SmmBasics;
using System.Windows.Data;
using Elnolin.Properties;
using System.Windows.Threading;
using MediaLibraryBrowsing = Elnolin.Sdk.Helper.MediaLibraryBrowsing;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportViewModel("MainViewMode.MovieSmartAlbumBrowsing")]
    public partial class MovieSmartAlbumBrowsingViewModel : MainViewModelBase,
        IBrowsingExtension,
        IItemInfoSupportingViewModel,
        ISelectionProvider,
        ISearchResultViewModel,
        ILastViewSupport,
        IDropTargetExtension,
        IDropTarget,
        IHeaderBarControlsSupported
    {
        public override bool IsBrowsingView
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Builds the title from a format resource and the movies label, using the current UI
        /// culture.
        /// </summary>
        public override string Title
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture,
                    Strings.IDS_BROWSING_TITLE,
                    Strings.IDS_MOVIES);
            }
        }

        /// <summary>
        /// All library queries and events in this view use the local library; the constructor
        /// subscribes to events on this same instance.
        /// </summary>
        protected override LibraryAdapter LibraryAdapter
        {
            get
            {
                return MediaLibraries.LocalLibrary;
            }
        }

        public override bool IsSidebarVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the list last given to SetSelectedItems. It is not null here, because the field
        /// starts as the shared empty list and SetSelectedItems throws on null.
        /// </summary>
        public IList<IUIMediaItem> SelectedItems
        {
            get
            {
                return selectedItems;
            }
        }

        /// <summary>
        /// Declared as dependent on SelectedItems, so its change notice goes out with each
        /// selection change. It yields null when the selection is empty.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public IUIMediaItem SelectedItem
        {
            get
            {
                return selectedItems.FirstOrDefault();
            }
        }

        [PropertyDependency("SelectedItems")]
        public bool IsItemSelected
        {
            get
            {
                return !SelectedItems.IsNullOrEmpty();
            }
        }

        /// <summary>
        /// Count() on an IList reads its Count, so two or more selected items make this true.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public bool IsMultipleSelected
        {
            get
            {
                return SelectedItems.Count() > 1;
            }
        }

        /// <summary>
        /// True only above ten selected items; eleven gives true, exactly ten gives false.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public bool DisplayVarious
        {
            get
            {
                return SelectedItems.Count() > 10;
            }
        }

        #region Multiple Select
        /// <summary>
        /// Gives a poster for the multi-selection header by picking the first selected movie whose
        /// PosterImage is not the same object as its Thumbnail. With zero or one selected item it
        /// returns null, which also makes NoPoster true.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public ImageSource MultipleSelectPoster
        {
            get
            {
                if (IsMultipleSelected)
                {
                    // The lambda casts each selected item with 'as' and reads PosterImage, so it
                    // expects every selected item to be a MovieItemViewModel.
                    MovieItemViewModel movie = SelectedItems.FirstOrDefault(item => (item as MovieItemViewModel).PosterImage != (item as MovieItemViewModel).Thumbnail) as MovieItemViewModel;
                    if (movie != null)
                    {
                        return movie.PosterImage;
                    }
                }

                return null;
            }
        }

        [PropertyDependency("SelectedItems")]
        public bool NoPoster
        {
            get
            {
                return MultipleSelectPoster == null;
            }
        }

        /// <summary>
        /// Merges the Countries strings of all selected movies into one ';'-separated list without
        /// repeats. For example, 'US;FR' and 'FR' are joined as 'US;FR;FR;', split into US, FR, FR,
        /// reduced to US, FR and returned as 'US;FR'.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public string AllCountries
        {
            get
            {
                string ret = string.Empty;

                foreach (var item in SelectedItems)
                {
                    if (item is MovieItemViewModel vm)
                    {
                        // Items that are not MovieItemViewModel are skipped. A movie whose
                        // Countries is null adds only ';', and that empty entry is dropped by the
                        // split below.
                        ret = ret + vm.Countries + ";";
                    }
                }

                // RemoveEmptyEntries drops the gaps left by the trailing separators. Distinct
                // compares exact strings, so 'FR' and ' FR' both stay.
                IEnumerable<string> countries = ret.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList().Distinct();
                ret = string.Empty;

                foreach (var item in countries)
                {
                    ret = ret + item + ";";
                }

                // TrimEnd removes the last separator. With no movies selected, the result is an
                // empty string.
                return ret.TrimEnd(';');
            }
        }

        /// <summary>
        /// Works like AllCountries on the Genres strings. For example, 'Drama;Comedy' and 'Drama'
        /// give 'Drama;Comedy'.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public string AllGenres
        {
            get
            {
                string ret = string.Empty;

                foreach (var item in SelectedItems)
                {
                    if (item is MovieItemViewModel vm)
                    {
                        ret = ret + vm.Genres + ";";
                    }
                }

                IEnumerable<string> genres = ret.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList().Distinct();
                ret = string.Empty;

                foreach (var item in genres)
                {
                    ret = ret + item + ";";
                }

                return ret.TrimEnd(';');
            }
        }
        #endregion

        /// <summary>
        /// Builds the view over allItems again whenever the cached field is null; RefreshSmartAlbum
        /// and Reload clear it after each load. A fresh ListCollectionView has no sort and no
        /// filter, so both are applied here.
        /// </summary>
        public ICollectionView CollectionView
        {
            get
            {
                if (collectionView == null)
                {
                    collectionView = new ListCollectionView(allItems);
                    // Must come after the field is assigned, because Sort returns at once while
                    // collectionView is null.
                    Sort();
                    // Puts the search filter back on the new view when a query is active, so a
                    // reload keeps the search results.
                    if (!string.IsNullOrEmpty(SearchQuery))
                    {
                        OnSearchStringChanged();
                    }
                }
                return collectionView;
            }
        }

        /// <summary>
        /// The setter raises a change notice only when the count actually changes.
        /// </summary>
        public int ItemsCount
        {
            get
            {
                return itemsCount;
            }

            set
            {
                if (itemsCount != value)
                {
                    itemsCount = value;
                    ReportPropertyChanged("ItemsCount");
                }
            }
        }

        protected override string ContentType
        {
            get
            {
                return "ContentType.Movie";
            }
        }

        /// <summary>
        /// True only when no selected item is unmarked. An empty selection also gives true, because
        /// Any over no items is false.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public virtual bool IsCompleteSelectionMarked
        {
            get
            {
                if (SelectedItems == null)
                {
                    return false;
                }
                // Compares with false explicitly, so an item counts as unmarked only when IsMarked
                // is exactly false.
                return !SelectedItems.Any(s => s.IsMarked == false);
            }
        }

        /// <summary>
        /// Holds the sidebar entries. RestoreDefaultSmartAlbum inserts default albums at fixed
        /// positions and RemoveSmartAlbum takes entries out.
        /// </summary>
        public ObservableCollection<SidebarItem> CustomItems
        {
            get
            {
                return customItems;
            }
        }

        /// <summary>
        /// Yields the five built-in album types in this order. RestoreDefaultSmartAlbum compares
        /// the number of stored defaults with this count and creates missing ones from it.
        /// </summary>
        public IEnumerable<MovieSmartAlbumType> DefaultSmartAlbums
        {
            get
            {
                yield return MovieSmartAlbumType.Marked;
                yield return MovieSmartAlbumType.Rated;
                yield return MovieSmartAlbumType.RecentlyAdded;
                yield return MovieSmartAlbumType.RecentlyWatched;
                yield return MovieSmartAlbumType.RecentlyReleased;
            }
        }

        /// <summary>
        /// Set from the item context in OnItemContextChanged. It is null when the context is not a
        /// movie smart album; sort then reads as Title, the filter reads as All, and writes to
        /// either are dropped.
        /// </summary>
        public MovieSmartAlbumViewModel MovieSmartAlbumViewModel { get; private set; }

        /// <summary>
        /// Starts with an empty handler, so OnSmartAlbumLoaded can raise it with no null check.
        /// </summary>
        public event EventHandler SmartAlbumLoaded = delegate { };

        /// <summary>
        /// Builds a new target list on each read.
        /// </summary>
        public IEnumerable<CopyToTargetItem> SendToTargets
        {
            get { return BrowsingCommands.CreateSendToTargets(this, false); }
        }

        protected ICoreSettings CoreSettings
        {
            get { return coreSettings; }
        }

        /// <summary>
        /// Reads the setting live on each access; BaseFilter and the device handler both depend on
        /// its current value.
        /// </summary>
        protected bool HideOfflineFiles
        {
            get
            {
                return CoreSettings.HideOfflineFiles;
            }
        }

        /// <summary>
        /// Reacts only to a change of HideOfflineFiles. The active album reloads through
        /// RefreshSmartAlbum, and every other movie smart album in the sidebar restarts its count
        /// query with an increasing offset of 1, 2, 3 and so on.
        /// </summary>
        private void CoreSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ICoreSettings.HideOfflineFiles))
            {
                RefreshSmartAlbum();
                int timeOffset = 1;
                foreach (var x in CustomItems.OfType<MovieSmartAlbumSidebarItem>())
                {
                    MovieSmartAlbumViewModel m = x.ItemContext as MovieSmartAlbumViewModel;
                    // Skips the active album, since RefreshSmartAlbum above has just reloaded it.
                    if (m != null && m != MovieSmartAlbumViewModel)
                    {
                        m.StartTimerForQueryCount(timeOffset++);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a drive change in one of two ways. If hiding offline files is on and a drive
        /// disconnects, it reloads everything. If a local drive connects, it reloads only when the
        /// current items hold nothing from that drive. Both paths post to the dispatcher, so
        /// CollectionView and CustomItems are read there.
        /// </summary>
        private void LibraryAdapter_DeviceChanged(object sender, MediaLibraryDeviceChangedEventArgs e)
        {
            if (HideOfflineFiles && !e.Drive.IsConnected)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    RefreshAllAlbums();
                }));
            }
            else if (e.Drive.IsConnected && e.Drive.IsLocalDrive)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    var SourceList = CollectionView == null ? null : CollectionView.SourceCollection as IList;
                    if (SourceList != null)
                    {
                        // Matches items to the drive by RawDriveName against the event's
                        // DriveName. If any match, the items of that drive are already shown and
                        // nothing reloads.
                        var hasItemsOnDrive = SourceList.OfType<LibraryItemViewModel>().Any(item => item.RawDriveName == e.Drive.DriveName) == true;
                        if (!hasItemsOnDrive)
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
        /// Reloads the active album at once and asks every other movie smart album in the sidebar
        /// to recount, each with the next offset, starting at 1.
        /// </summary>
        private void RefreshAllAlbums()
        {
            RefreshSmartAlbum();
            int timeOffset = 1;
            foreach (var x in CustomItems.OfType<MovieSmartAlbumSidebarItem>())
            {
                MovieSmartAlbumViewModel m = x.ItemContext as MovieSmartAlbumViewModel;
                if (m != null && m != MovieSmartAlbumViewModel)
                {
                    m.StartTimerForQueryCount(timeOffset++);
                }
            }
        }
        /// <summary>
        /// Runs on the library through BeginInvoke. With restore false, it only reads the stored
        /// default movie albums (the album types in the queried range with MediaKindType 2, ordered
        /// by type) and adds sidebar entries for them. With restore true, it creates the default
        /// types that are missing and then adds entries only for the ones it created.
        /// </summary>
        public void RestoreDefaultSmartAlbum(bool restore)
        {
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                var existDefaultAlbums = mediaLibrary.Entities.SmartAlbum.Where(album => album.AlbumType > 0 && album.AlbumType < 8 && album.MediaKindType == 2).OrderBy(album => album.AlbumType).Select(album => album.AlbumType).ToList();

                if (restore)
                {
                    // Compares only counts, not types. If the stored defaults number at least as
                    // many as DefaultSmartAlbums yields, nothing is created.
                    if (existDefaultAlbums.Count >= DefaultSmartAlbums.Count())
                    {
                        return;
                    }

                    // Creates one stored album for each default type not yet present, using the
                    // title from GetDefaultAlbumTitleByType. For example, with Marked and Rated
                    // stored, it creates RecentlyAdded, RecentlyWatched and RecentlyReleased.
                    IList<Ellemex.Framework.MediaLibrary.SmartAlbum> albumsToCreate = DefaultSmartAlbums.
                        Where(defaultAlbum => !existDefaultAlbums.Contains((int)defaultAlbum)).
                        Select(defaultAlbum => Ellemex.Framework.MediaLibrary.SmartAlbum.CreateNewSmartAlbum(mediaLibrary.Entities,
                            GetDefaultAlbumTitleByType(defaultAlbum), defaultAlbum,
                            Ellemex.Framework.MediaLibrary.SmartAlbumSortMode.SongsTitleSortOrder,
                            Ellemex.Framework.MediaLibrary.SmartAlbumMediaKindType.Movie)).ToList();

                    // From here on the list holds only the newly created types, so the sidebar
                    // step below adds entries only for them.
                    existDefaultAlbums = albumsToCreate.Select(album => (int)album.AlbumType).ToList();
                }

                // With nothing stored and nothing created, there is no save, no sidebar change and
                // no SmartAlbumLoaded event.
                if (existDefaultAlbums.Any())
                {
                    // Saves the library before the posted sidebar work adds entries for these
                    // albums.
                    mediaLibrary.Save(true);
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Takes a snapshot before any insert. Each type is added only when no
                        // existing entry already has it, so a repeated call adds no duplicates.
                        MovieSmartAlbumSidebarItem[] customItems = CustomItems.OfType<MovieSmartAlbumSidebarItem>().ToArray();
                        if (existDefaultAlbums.Contains((int)MovieSmartAlbumType.Marked) && !customItems.Any(item => item.SmartAlbumViewModel is MovieSmartAlbumViewModel vm && vm.SmartAlbumType == MovieSmartAlbumType.Marked))
                        {
                            // Marked always goes to the top.
                            CustomItems.Insert(0, new MovieSmartAlbumSidebarItem(new MovieMarkedAlbumViewModel()));
                        }
                        if (existDefaultAlbums.Contains((int)MovieSmartAlbumType.RecentlyWatched) && !customItems.Any(item => item.SmartAlbumViewModel is MovieSmartAlbumViewModel vm && vm.SmartAlbumType == MovieSmartAlbumType.RecentlyWatched))
                        {
                            // Math.Min keeps the index within the list, so Insert gets no index
                            // past the end. With an empty sidebar, RecentlyWatched goes to index
                            // 0.
                            int insertIndex = Math.Min(1, CustomItems.Count);
                            CustomItems.Insert(insertIndex, new MovieSmartAlbumSidebarItem(new MovieRecentlyViewedAlbumViewModel()));
                        }
                        if (existDefaultAlbums.Contains((int)MovieSmartAlbumType.RecentlyAdded) && !customItems.Any(item => item.SmartAlbumViewModel is MovieSmartAlbumViewModel vm && vm.SmartAlbumType == MovieSmartAlbumType.RecentlyAdded))
                        {
                            int insertIndex = Math.Min(2, CustomItems.Count);
                            CustomItems.Insert(insertIndex, new MovieSmartAlbumSidebarItem(new MovieRecentlyAddedAlbumViewModel()));
                        }
                        // Only these four types get sidebar entries here; Rated is never inserted
                        // by this method.
                        if (existDefaultAlbums.Contains((int)MovieSmartAlbumType.RecentlyReleased) && !customItems.Any(item => item.SmartAlbumViewModel is MovieSmartAlbumViewModel vm && vm.SmartAlbumType == MovieSmartAlbumType.RecentlyReleased))
                        {
                            int insertIndex = Math.Min(3, CustomItems.Count);
                            CustomItems.Insert(insertIndex, new MovieSmartAlbumSidebarItem(new MovieLatelyReleasedAlbumViewModel()));
                        }
                        // Raised after all inserts, and only when there was at least one album
                        // type to handle.
                        OnSmartAlbumLoaded();
                    }));
                }
            });
        }

        /// <summary>
        /// Finds the entry whose ItemContext is this exact album instance and removes only the
        /// first such entry. A null or unknown album changes nothing.
        /// </summary>
        public void RemoveSmartAlbum(MovieSmartAlbumViewModel album)
        {
            if (album == null)
            {
                return;
            }

            var item = CustomItems.FirstOrDefault(sidebarItem => sidebarItem.ItemContext == album);
            if (item != null)
            {
                CustomItems.Remove(item);
            }
        }

        /// <summary>
        /// Gives the display title used when a default album is created. Types not listed return an
        /// empty string.
        /// </summary>
        public static string GetDefaultAlbumTitleByType(MovieSmartAlbumType type)
        {
            switch (type)
            {
                case MovieSmartAlbumType.Marked:
                    return Strings.IDS_MARKED;
                case MovieSmartAlbumType.Rated:
                    return Resources.Strings.IDS_SMART_ALBUM_RATED;
                case MovieSmartAlbumType.RecentlyAdded:
                    return Resources.Strings.IDS_SMART_ALBUM_RECENTLY_ADDED_TITLE;
                case MovieSmartAlbumType.RecentlyWatched:
                    return Resources.Strings.IDS_SMART_ALBUM_RECENTLY_WATCHED;
                case MovieSmartAlbumType.RecentlyReleased:
                    return Resources.Strings.IDS_SMART_ALBUM_LAST_RELEASED;
                default:
                    return string.Empty;
            }

        }

        /// <summary>
        /// Replaces the selection. Posters are loaded only for a single selected movie, and the
        /// posters of the previous single selection are unloaded first. It then notifies
        /// SelectedItems (and through PropertyDependency the properties that depend on it), raises
        /// the selection event and asks commands to recheck CanExecute.
        /// </summary>
        public void SetSelectedItems(IList<IUIMediaItem> value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Checks the outgoing list before it is replaced. The old item is unloaded even if it
            // is also the new single item; it is then loaded again below.
            if (selectedItems.Count == 1)
            {
                MovieItemViewModel oldItem = selectedItems.First() as MovieItemViewModel;

                if (oldItem != null)
                {
                    oldItem.UnloadPosters();
                }
            }

            selectedItems = value;

            if (selectedItems.Count == 1)
            {
                MovieItemViewModel item = selectedItems.First() as MovieItemViewModel;

                if (item != null)
                {
                    item.LoadPosters();
                }
            }

            ReportPropertyChanged("SelectedItems");
            ReportSelectionChanged(this, EventArgs.Empty);
            // Makes WPF call CanExecute again, because several command callbacks here read
            // SelectedItems.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Double-click action. A single selected item for which IsOneDriveFileOffline is true is
        /// downloaded instead of played. Otherwise DefaultActionCommand runs when its CanExecute
        /// allows it.
        /// </summary>
        public void DefaultAction()
        {
            if (SelectedItems.Count == 1)
            {
                LibraryItemViewModel item = SelectedItems.FirstOrDefault() as LibraryItemViewModel;

                if (item != null && item.IsOneDriveFileOffline)
                {
                    OneDriveDownloadProgressViewModel.Download(item, true);
                    return;
                }
            }

            // Each read of DefaultActionCommand builds a new GenericCommand, so the check and the
            // run use two instances. Both reach the same cached playImageVideoCommand.
            if (DefaultActionCommand.CanExecute(null))
            {
                DefaultActionCommand.Execute(null);
            }
        }

        /// <summary>
        /// Raises the private event, which starts with an empty handler, so there is always at
        /// least one handler.
        /// </summary>
        private void ReportSelectionChanged(MainViewModelBase viewModel, EventArgs e)
        {
            selectionChanged(viewModel, e);
        }

        /// <summary>
        /// Marks the selection first: if any selected item is unmarked, only those are marked. Only
        /// when all are marked does it unmark them all. For example, with three selected and one
        /// unmarked, that one is marked and nothing is unmarked.
        /// </summary>
        public void ToggleMarked()
        {
            var unmarked = SelectedItems.Where(s => s.IsMarked == false).ToList();
            if (unmarked.Count > 0)
            {
                BeginSetMarked(unmarked, true);    // Mark as "marked"
            }
            else
            {
                BeginSetMarked(SelectedItems, false);
            }
        }

        public void ClearMarked()
        {
            // Acts on the items the view currently shows, which are filtered by the search, not on
            // all of allItems. Reading CollectionView builds the view if it is not built yet.
            var marked = CollectionView.OfType<IUIMediaItem>().Where(s => s.IsMarked == true).ToList();
            if (marked.Count > 0)
            {
                BeginSetMarked(marked, false);
            }
        }

        /// <summary>
        /// Flips one item's mark. A null item throws ArgumentNullException.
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
        /// Adds a postprocessing step to the base call, so IsCompleteSelectionMarked is recomputed
        /// once the base call runs its postprocessing.
        /// </summary>
        public override void BeginSetMarked(IEnumerable<IUIMediaItem> items, bool value)
        {
            Action postProcessing = () => ReportPropertyChanged("IsCompleteSelectionMarked");

            base.BeginSetMarked(items, value, postProcessing);
        }

        /// <summary>
        /// Marks by file key through the base overload. The caller's postProcessing is passed on
        /// unchanged, and no IsCompleteSelectionMarked notice is added.
        /// </summary>
        public void SetMarked(IEnumerable<long> fileKeys, bool value, Action postProcessing)
        {
            base.BeginSetMarked(fileKeys, value, postProcessing);
        }

        /// <summary>
        /// Returns true only when exactly one item is selected and it is a LibraryItemViewModel;
        /// otherwise the out value is null.
        /// </summary>
        protected bool TryGetSingleSelectedItem(out LibraryItemViewModel itemViewModel)
        {
            itemViewModel = null;

            if (SelectedItems != null && SelectedItems.Count == 1)
            {
                itemViewModel = SelectedItems[0] as LibraryItemViewModel;
            }

            return itemViewModel != null;
        }

        /// <summary>
        /// Parses the stored release-date text with the current culture. Empty or unparseable text
        /// never matches.
        /// </summary>
        bool SearchDate(string time, string searchText)
        {
            if (string.IsNullOrEmpty(time))
                return false;

            var releasedTime = DateTime.MinValue;

            if (DateTime.TryParse(time, out releasedTime))
                return SearchDate(releasedTime, searchText);

            return false;
        }

        /// <summary>
        /// Reads search text of 4, 6 or 8 characters as yyyy, yyyyMM or yyyyMMdd and compares only
        /// to that precision; any other length gives false. For example, '201905' matches every day
        /// of May 2019 and '2019' matches the whole year.
        /// </summary>
        bool SearchDate(DateTime time, string searchText)
        {
            try
            {
                if (searchText.Length == 4)
                {
                    // ParseExact throws on text such as 'abcd' or '20191345'. The catch below
                    // turns that, or a null search text, into false.
                    var queryValue = DateTime.ParseExact(searchText, "yyyy", CultureInfo.CurrentCulture);
                    return (time.Year == queryValue.Year);
                }
                else if (searchText.Length == 6)
                {
                    var queryValue = DateTime.ParseExact(searchText, "yyyyMM", CultureInfo.CurrentCulture);
                    return (time.Year == queryValue.Year && time.Month == queryValue.Month);
                }
                else if (searchText.Length == 8)
                {
                    var queryValue = DateTime.ParseExact(searchText, "yyyyMMdd", CultureInfo.CurrentCulture);
                    return (time.Year == queryValue.Year && time.Month == queryValue.Month && time.Day == queryValue.Day);
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sets a filter on the cached view. A movie passes when the query occurs in Name,
        /// RawFileName, Directors or Cast, compared case-insensitively by upper-casing both sides
        /// with the invariant culture. It also passes when SearchDate matches DateReleased, or when
        /// the query is exactly a positive ProductionYear. For example, '1999' matches a movie
        /// produced in 1999 and one released in 1999.
        /// </summary>
        protected override void OnSearchStringChanged()
        {
            // Writes to the field directly, so the view must already exist; the CollectionView
            // getter calls this right after building it. The lambda reads SearchQuery each time an
            // item is tested.
            collectionView.Filter =
                item =>
                {
                    // A direct cast: every item in the view is expected to be a
                    // MovieItemViewModel, as the movie query loads.
                    MovieItemViewModel movie = (MovieItemViewModel)item;
                    if (movie.Name != null && movie.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) == true
                        || movie.RawFileName != null && movie.RawFileName.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) == true
                        || movie.Directors != null && movie.Directors.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())
                        || movie.Cast != null && movie.Cast.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())
                        || SearchDate(movie.DateReleased, SearchQuery)
                        || movie.ProductionYear > 0 && movie.ProductionYear.ToString(CultureInfo.InvariantCulture) == SearchQuery)
                        return true;
                    else
                        return false;
                };
        }

        protected override void OnSearchStopped()
        {
            // Removes the search filter from the cached view so all loaded items show again.
            collectionView.Filter = null;
        }

        public override string SearchBalloonTip
        {
            get
            {
                return Strings.IDS_MOVIE_SEARCH_TIP;
            }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Passes false, so loading the view only adds sidebar entries for default albums
            // already stored and never creates albums.
            RestoreDefaultSmartAlbum(false);
        }

        /// <summary>
        /// Raises SmartAlbumLoaded after the default albums are placed in the sidebar.
        /// </summary>
        protected virtual void OnSmartAlbumLoaded()
        {
            SmartAlbumLoaded(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs when a different sidebar entry becomes the context. The selection is cleared before
        /// the album is switched, which unloads the posters of a single selected movie. The
        /// selectors are then moved to the new album's modes, a reload is scheduled and the last
        /// view is saved.
        /// </summary>
        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            SetSelectedItems(MainViewModelBase.EmptyItemsList);

            MovieSmartAlbumViewModel = newValue as MovieSmartAlbumViewModel;

            // The filter selector moves to the new album's mode. Its handler then finds the mode
            // unchanged and returns without starting a reload.
            FilteringModes.MoveCurrentTo(CurrentFilterMode);

            if (this.MovieSmartAlbumViewModel != null)
            {
                // doSort is off while the sort selector moves, so any setter call this starts does
                // not sort the old view. The reload started below rebuilds the view with the right
                // sort.
                doSort = false;
                ItemsSortingModes.MoveCurrentTo(CurrentSortMode);
                doSort = true;

                // Takes the album's saved thumbnail size for the main view model.
                lazyMainViewModel.Value.ThumbnailSize = this.MovieSmartAlbumViewModel.ThumbnailSize;

                this.MovieSmartAlbumViewModel.IsShowAllFiles = false;
                this.MovieSmartAlbumViewModel.OnActivated();
                SaveAsLastView();
                // Reloads after a tenth of a second, unless a timer is already pending; in that
                // case the pending one runs instead.
                StartTimerForQuery(0.1);
                LiveGuideSelect();
            }
            else
            {
                // With no movie album as context, only the view mode key is set and no reload is
                // started.
                ContentViewMode = "MainViewMode.MovieSmartAlbumBrowsing";
            }

            ReportPropertyChanged("MovieSmartAlbumViewModel");
        }

        void CreateCollectionView()
        {
        }

        /// <summary>
        /// Narrows a movie query in steps joined by AND. It keeps items whose MediaKindString is
        /// the name of MediaKind.Movie and whose drive plus folder starts with an indexed folder
        /// scanned for 'video/movie'. It then applies the album's filter on TMDBId and the album's
        /// own Filter, and finally drops offline files when HideOfflineFiles is on. With a null
        /// album, the album steps are skipped.
        /// </summary>
        protected virtual IQueryable<MovieItemViewModel> BaseFilter(MediaLibrary mediaLibrary, IQueryable<MovieItemViewModel> items, MovieSmartAlbumViewModel movieSmartAlbum)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            if (items == null)
                throw new ArgumentNullException("items");

            // Only indexed folders whose scanned kinds include 'video/movie' count. The item's
            // RawDriveName and RawFolderName are joined and tested as a string prefix of those
            // folder paths.
            IEnumerable<string> movieFolders = mediaLibrary.IndexedFolders.Where(folder => folder.ScannedMediaKindsStrings.Contains("video/movie")).Select(folder => folder.FolderPath);
            string mediaKindString = MediaKind.Movie.ToString();
            items = items.Where(item => mediaKindString == item.MediaKindString
                && movieFolders.Any(folder => (item.RawDriveName + item.RawFolderName).StartsWith(folder)));

            if (movieSmartAlbum != null)
            {
                if (movieSmartAlbum.CurrentFilterMode == MovieAndTVShowFilterModes.WithOnline)
                {
                    // WithOnline keeps items whose TMDBId is not null, not empty and not '-1'.
                    // WithoutOnline below keeps exactly the rest, and All adds no condition.
                    items = items.Where(item => item.TMDBId != null && item.TMDBId != "" && item.TMDBId != "-1");
                }
                else if (movieSmartAlbum.CurrentFilterMode == MovieAndTVShowFilterModes.WithoutOnline)
                {
                    items = items.Where(item => item.TMDBId == null || item.TMDBId == "" || item.TMDBId == "-1");
                }
                // The album's own Filter expression is added last among the album conditions.
                items = items.Where(movieSmartAlbum.Filter);
            }

            if (HideOfflineFiles)
            {
                // Reads the setting while the query is being built, so a later change needs a new
                // query; CoreSettings_PropertyChanged starts one.
                items = items.Where(item => !item.IsFileOffline);
            }
            return items;
        }

        public IQueryable<MovieItemViewModel> BuildCountQuery(MediaLibrary mediaLibrary, Entities entities, MovieSmartAlbumViewModel movieSmartAlbum)
        {
            // Lets callers count items with the same conditions that RefreshSmartAlbum and Reload
            // use to load them.
            return BaseFilter(mediaLibrary, BaseQuery(entities), movieSmartAlbum);
        }

        /// <summary>
        /// Reloads the active album now, without the timer. The query runs and is turned into a
        /// collection on the library side. The dispatcher then swaps allItems, updates both counts,
        /// clears the view and notifies CollectionView, so bindings read it again and get a freshly
        /// sorted and searched view.
        /// </summary>
        public void RefreshSmartAlbum()
        {
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                // Building the ObservableCollection runs the query here, inside the library call,
                // not later on the dispatcher.
                var items = new ObservableCollection<IUIMediaItem>(BaseFilter(mediaLibrary, BaseQuery(mediaLibrary.Entities), MovieSmartAlbumViewModel));
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    allItems = items;
                    ItemsCount = allItems.Count;
                    if (MovieSmartAlbumViewModel != null)
                    {
                        MovieSmartAlbumViewModel.ItemCount = allItems.Count;
                    }
                    // Clearing the cache makes the next CollectionView read wrap the new allItems;
                    // without it the old view would keep showing the old collection.
                    collectionView = null;
                    ReportPropertyChanged(nameof(CollectionView));
                }));
            });
        }

        protected override void OnThumbnailSizeChanged(int newValue)
        {
            // Saves the new size on the album, so switching back to it restores it through
            // OnItemContextChanged.
            if (MovieSmartAlbumViewModel != null)
            {
                MovieSmartAlbumViewModel.ThumbnailSize = newValue;
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            // Changes that came in while the view was inactive lead to a reload one second after
            // activation.
            if (needReload)
            {
                StartTimerForQuery(1.00);
            }

            // The search tip balloon shows on every activation until the first-visit setting is
            // cleared.
            if (Properties.Settings.Default.IsFirstIntoMovie)
            {
                IsSearchBalloonTipVisible = true;
            }

            if (this.MovieSmartAlbumViewModel != null)
            {
                // The guide selection needs an album, because LiveGuideSelect reads its
                // SmartAlbumType.
                LiveGuideSelect();
            }
        }

        /// <summary>
        /// Maps the album type to a third-level guide value; types not listed keep EmptyValue. It
        /// expects MovieSmartAlbumViewModel to be non-null, which both callers check.
        /// </summary>
        private void LiveGuideSelect()
        {
            LevelOne levelOne = LevelOne.Movie;
            MediaLibraryBrowsing.LevelTwo levelTwo = MediaLibraryBrowsing.LevelTwo.SmartALbum;
            MediaLibraryBrowsing.LevelThree levelThree = MediaLibraryBrowsing.LevelThree.EmptyValue;

            if (this.MovieSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.Marked)
            {
                levelThree = MediaLibraryBrowsing.LevelThree.Marked;
            }
            else if (this.MovieSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.Rated)
            {
                levelThree = MediaLibraryBrowsing.LevelThree.Favorites;
            }
            else if (this.MovieSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.RecentlyAdded)
            {
                levelThree = MediaLibraryBrowsing.LevelThree.RecentlyAdd;
            }
            else if (this.MovieSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.RecentlyReleased)
            {
                levelThree = MediaLibraryBrowsing.LevelThree.RecentlyReleased;
            }
            else if (this.MovieSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.RecentlyWatched)
            {
                levelThree = MediaLibraryBrowsing.LevelThree.RecentlyViewed;
            }

            LiveGuideHelper.Instance.Select((int)levelOne, (int)levelTwo, (int)levelThree, 0, 0, 5,
                string.Empty,
                string.Empty);
        }

        /// <summary>
        /// Leaving the view clears the first-visit flag and saves settings, so the tip balloon does
        /// not come back on later activations.
        /// </summary>
        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            Properties.Settings.Default.IsFirstIntoMovie = false;
            Properties.Settings.Default.Save();
            IsSearchBalloonTipVisible = false;
        }

        public override bool IsBalloonWindowClosed
        {
            get
            {
                return base.IsBalloonWindowClosed;
            }
            // Acts only on a real change. Closing the balloon (true) also clears and saves the
            // first-visit flag; setting false leaves the settings alone.
            set
            {
                if (base.IsBalloonWindowClosed != value)
                {
                    base.IsBalloonWindowClosed = value;
                    ReportPropertyChanged("IsBalloonWindowClosed");
                    if (value)
                    {
                        Properties.Settings.Default.IsFirstIntoMovie = false;
                        Properties.Settings.Default.Save();
                    }
                }
            }
        }

        /// <summary>
        /// When active, a reload is scheduled one second out through the application dispatcher.
        /// When inactive, only needReload is set, and OnActivated acts on it.
        /// </summary>
        void LibraryAdapter_MovieAndTVShowChanged(object sender, MovieAndTVShowChangedEventArgs e)
        {
            if (IsActive)
            {
                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    StartTimerForQuery(1.00);
                }));
            }
            else
            {
                needReload = true;
            }
        }

        /// <summary>
        /// Handles file changes the same way as movie and TV show changes: a timed reload when
        /// active, otherwise needReload.
        /// </summary>
        void LibraryAdapter_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
        {
            if (IsActive)
            {
                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    StartTimerForQuery(1.00);
                }));
            }
            else
            {
                needReload = true;
            }
        }

        /// <summary>
        /// Tick handler of countTimer. It queues the same load as RefreshSmartAlbum and then stops
        /// and drops the timer at once, before the items arrive, so a new StartTimerForQuery can
        /// arm a fresh one.
        /// </summary>
        void Reload(object sender, EventArgs e)
        {
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                var items = new ObservableCollection<IUIMediaItem>(BaseFilter(mediaLibrary, BaseQuery(mediaLibrary.Entities), MovieSmartAlbumViewModel));
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    allItems = items;
                    ItemsCount = allItems.Count;
                    if (MovieSmartAlbumViewModel != null)
                    {
                        MovieSmartAlbumViewModel.ItemCount = allItems.Count;
                    }
                    collectionView = null;
                    ReportPropertyChanged(nameof(CollectionView));
                }));
            });
            // A DispatcherTimer ticks again and again until stopped; stopping and dropping it here
            // makes each armed timer fire once.
            if (countTimer != null)
            {
                countTimer.Stop();
                countTimer = null;
            }
            // Clears needReload, since the load just started covers the changes it stood for.
            needReload = false;
        }

        /// <summary>
        /// Arms a reload after tick seconds only when no timer is pending; later calls wait for the
        /// pending one. So ten file events within a second lead to one Reload, and a shorter tick
        /// does not cut short a pending longer one.
        /// </summary>
        public void StartTimerForQuery(double tick)
        {
            if (countTimer == null)
            {
                // The timer is bound to the calling thread's dispatcher, which is why the event
                // handlers post to a dispatcher before calling this.
                countTimer = new DispatcherTimer(TimeSpan.FromSeconds(tick), DispatcherPriority.Background, Reload, Dispatcher.CurrentDispatcher);
                countTimer.IsEnabled = false;
                countTimer.Start();
            }
        }

        /// <summary>
        /// Cached view over allItems. Null means it needs rebuilding, which happens on the next
        /// CollectionView read.
        /// </summary>
        ICollectionView collectionView;

        int itemsCount;

        /// <summary>
        /// Set by library change events while the view is inactive, and cleared by Reload.
        /// </summary>
        bool needReload;

        /// <summary>
        /// The pending one-shot reload timer; null when no reload is pending.
        /// </summary>
        DispatcherTimer countTimer;

        /// <summary>
        /// Resolved from the composition container when Value is first read.
        /// </summary>
        readonly Lazy<MainViewModel> lazyMainViewModel = CompositionHelper.Default.Container.GetExport<MainViewModel>();

        /// <summary>
        /// Replaced as a whole by each load rather than changed item by item, so the view built
        /// over it must be rebuilt.
        /// </summary>
        ObservableCollection<IUIMediaItem> allItems = new ObservableCollection<IUIMediaItem>();

        /// <summary>
        /// Starts as the shared empty list, so selection reads never meet null.
        /// </summary>
        IList<IUIMediaItem> selectedItems = MainViewModelBase.EmptyItemsList;

        readonly ObservableCollection<SidebarItem> customItems = new ObservableCollection<SidebarItem>();

        readonly ICoreSettings coreSettings = CompositionHelper.Default.Container.GetExportedValue<ICoreSettings>();

        /// <summary>
        /// Built from BrowsingCommands on the first run of PlayImageVideoCommand, then reused.
        /// </summary>
        ICommand playImageVideoCommand;

        ICollectionView itemsSortingModes;

        /// <summary>
        /// Lets OnItemContextChanged move the sort selector without sorting.
        /// </summary>
        bool doSort = true;

        /// <summary>
        /// Starts with an empty handler; ISelectionProvider.SelectionChanged adds and removes
        /// handlers on it.
        /// </summary>
        event EventHandler selectionChanged = (sender, e) => { };

        /// <summary>
        /// Subscribes to settings and local library events. Every event either reloads directly,
        /// arms the timer, or sets needReload.
        /// </summary>
        public MovieSmartAlbumBrowsingViewModel()
        {
            ((INotifyPropertyChanged)CoreSettings).PropertyChanged += CoreSettings_PropertyChanged;
            MediaLibraries.LocalLibrary.DeviceChanged += LibraryAdapter_DeviceChanged;
            MediaLibraries.LocalLibrary.MovieAndTVShowChanged += LibraryAdapter_MovieAndTVShowChanged;
            MediaLibraries.LocalLibrary.FilesChanged += LibraryAdapter_FilesChanged;
            // Only the completion of GetMovieOnlineInfoTask or UpdateSelectMovieTask triggers a
            // reload one second later, since those tasks change the movie data shown here.
            MediaLibraries.LocalLibrary.TaskScheduler.TaskCompleted += (sender, e) =>
            {
                if (e.Task is GetMovieOnlineInfoTask || e.Task is UpdateSelectMovieTask)
                {
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        StartTimerForQuery(1.00);
                    }));
                }
            };
            // External library updates also end in a one-second reload, posted onto the
            // application dispatcher.
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += (sender, args) =>
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        StartTimerForQuery(1.00);
                    }));
                }));
            };
        }

        /// <summary>
        /// On a read-only library this is NullCommand.Default. Otherwise each read builds a command
        /// that is enabled whenever something is selected.
        /// </summary>
        public ICommand ToggleMarkedCommand
        {
            get
            {
                if (LibraryAdapter.IsReadOnly)
                {
                    return NullCommand.Default;
                }
                else
                {
                    return new GenericCommand()
                    {
                        CanExecuteCallback = obj => !SelectedItems.IsNullOrEmpty(),
                        ExecuteCallback = obj => ToggleMarked()
                    };
                }
            }
        }

        public ICommand ClearAllMarkedCommand
        {
            get
            {
                if (LibraryAdapter.IsReadOnly)
                {
                    return NullCommand.Default;
                }
                else
                {
                    // Enabled while the view shows at least one item; ClearMarked acts only on the
                    // shown items.
                    return new GenericCommand()
                    {
                        CanExecuteCallback = obj => !CollectionView.IsNullOrEmpty(),
                        ExecuteCallback = obj => ClearMarked()
                    };
                }
            }
        }

        public ICommand ToggleMarkedButtonCommand
        {
            get
            {
                if (LibraryAdapter.IsReadOnly)
                {
                    return NullCommand.Default;
                }
                else
                {
                    // Takes the item as the command parameter rather than using the selection, so
                    // one item can be toggled without selecting it.
                    return new GenericCommand()
                    {
                        CanExecuteCallback = parameter => parameter is IUIMediaItem,
                        ExecuteCallback = parameter =>
                        {
                            IUIMediaItem item = parameter as IUIMediaItem;

                            if (item != null)
                            {
                                ToggleMarked(item);
                            }
                        }
                    };
                }
            }
        }

        public ICommand DownloadOneDriveFileCommand
        {
            get
            {
                // Enabled when any selected item has IsOneDriveFileOffline true, and downloads
                // just those items in one call.
                return new GenericCommand()
                {
                    CanExecuteCallback = obj => SelectedItems.OfType<LibraryItemViewModel>().Any(item => item.IsOneDriveFileOffline),
                    ExecuteCallback = obj =>
                        OneDriveDownloadProgressViewModel.Download(SelectedItems.OfType<LibraryItemViewModel>().Where(item => item.IsOneDriveFileOffline).ToList())
                };
            }
        }

        public virtual ICommand ShowItemInfoCommand
        {
            get
            {
                // Flips the info panel's dependency property while IsItemInfoEnabled is true.
                return new GenericCommand()
                {
                    CanExecuteCallback = obj => IsItemInfoEnabled,
                    ExecuteCallback = obj => IsItemInfoVisible = !IsItemInfoVisible
                };
            }
        }

        public ICommand OpenFileDialogCommand
        {
            get
            {
                return BrowsingCommands.OpenFileDialogCommand(this);
            }
        }

        public ICommand DefaultActionCommand
        {
            get
            {
                // The default action is the play command; DefaultAction reaches it through this
                // property.
                return PlayImageVideoCommand;
            }
        }

        public ICommand PlayImageVideoCommand
        {
            get
            {
                // CanExecute uses the selection, or all loaded items when nothing is selected, and
                // is true when any of them is not offline. For example, with no selection and
                // every file offline it is false.
                return new GenericCommand()
                {
                    CanExecuteCallback = obj =>
                    {
                        var items = SelectedItems.OfType<IUIMediaItem>();
                        if (items.IsNullOrEmpty())
                            items = allItems.OfType<IUIMediaItem>();
                        if (items.IsNullOrEmpty())
                            return false;

                        return items.Any(item => item.IsFileOffline == false);
                    },
                    ExecuteCallback = parameter =>
                    {
                        // The BrowsingCommands command is created on first use and kept, so later
                        // runs reuse it.
                        if (playImageVideoCommand == null)
                        {
                            playImageVideoCommand = BrowsingCommands.CreatePlayImageVideoCommand(this);
                        }

                        playImageVideoCommand.Execute(parameter);
                    }
                };
            }
        }

        public ICommand ViewImageCommand
        {
            get
            {
                return HiddenCommand;
            }
        }

        public ICommand QuickSlideshowCommand
        {
            get
            {
                return HiddenCommand;
            }
        }

        public ICommand RotateRightCommand
        {
            get
            {
                return HiddenCommand;
            }
        }

        public ICommand RotateLeftCommand
        {
            get
            {
                return HiddenCommand;
            }
        }

        /// <summary>
        /// Never executable. Commands this view does not offer (image viewing, rotation, slideshow,
        /// places) return it.
        /// </summary>
        public ICommand HiddenCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = obj => false,
                    ExecuteCallback = (obj) => { return; }
                };
            }
        }

        public ICommand PlayVideoCommand
        {
            get
            {
                return HiddenCommand;
            }
        }

        public ICommand PlayMovieCommand
        {
            get
            {
                // Each read builds a new command from BrowsingCommands with this view as its
                // source.
                return BrowsingCommands.CreatePlayVideoCommand(this);
            }
        }

        public ICommand CreateSlideshowCommand
        {
            get
            {
                return MainView.CreateSlideshowCommand;
            }
        }

        public ICommand PublishCommand
        {
            get
            {
                return MainView.PublishCommand;
            }
        }

        public ICommand UploadCommand
        {
            get
            {
                return MainView.UploadCommand;
            }
        }

        public ICommand OpenInRecodeCommand
        {
            get
            {
                return BrowsingCommands.CreateOpenInRecodeCommand(this);
            }
        }


        public ICommand OpenInVisionCommand
        {
            get
            {
                return BrowsingCommands.CreateOpenInVisionCommand(this);
            }
        }

        public ICommand OpenInWindowsExplorerCommand
        {
            get
            {
                return BrowsingCommands.CreateOpenInWindowsExplorerCommand(this);
            }
        }

        public ICommand SendByMailCommand
        {
            get
            {
                return BrowsingCommands.CreateSendByMailCommand(this);
            }
        }

        public ICommand RemoveFromLibraryCommand
        {
            get
            {
                return BrowsingCommands.CreateRemoveFromLibraryCommand(this);
            }
        }

        public ICommand DeleteItemCommand
        {
            get
            {
                // The flag passed here is true; PermanentDeleteItemCommand below passes false for
                // the same builder.
                return BrowsingCommands.CreateDeleteItemCommand(this, true);
            }
        }

        public ICommand PermanentDeleteItemCommand
        {
            get
            {
                return BrowsingCommands.CreateDeleteItemCommand(this, false);
            }
        }

        public ICommand RenameItemCommand
        {
            get
            {
                return BrowsingCommands.RenameItemCommand(this);
            }
        }

        public ICommand PrintItemCommand
        {
            get
            {
                return BrowsingCommands.CreatePrintItemCommand(this);
            }
        }

        public Visibility IsPrintVisibility
        {
            get
            {
                // Always Collapsed, so the print entry stays hidden.
                return Visibility.Collapsed;
            }
        }

        public ICommand CreateVirtualAlbumCommand
        {
            get
            {
                return MainView.CreateMovieAlbumCommand;
            }
        }

        public ICommand AddTagCommand
        {
            get
            {
                return BrowsingCommands.AddTagCommand(this);
            }
        }

        public ICommand AddPlaceCommand
        {
            get
            {
                return HiddenCommand;
            }
        }

        public ICommand OpenOptionsDialogCommand
        {
            get
            {
                return MainView.OpenOptionsDialogCommand;
            }
        }

        public ICommand ChangeDateTimeCommand
        {
            get
            {
                return BrowsingCommands.ChangeDateTimeCommand(this);
            }
        }

        public ICommand NamePersonCommand
        {
            get
            {
                return BrowsingCommands.NamePersonCommand(this);
            }
        }

        public ICommand GetMovieInformationCommand
        {
            get
            {
                // Enabled only with a selection, an available network, and the shared info view
                // model's GetMetaDataCommand accepting the selection. That view model is fetched
                // from the container on each check.
                return new GenericCommand()
                {
                    CanExecuteCallback = obj =>
                    {
                        var viewModel = CompositionHelper.Default.Container.GetExportedValue<MovieAndTVShowInformationViewModel>();
                        return SelectedItems.Count > 0 && System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() && viewModel.GetMetaDataCommand.CanExecute(SelectedItems);
                    },
                    ExecuteCallback = obj =>
                    {
                        if (!(SelectedItems.IsNullOrEmpty()))
                        {
                            // Passes the whole selected list to the shared metadata command.
                            CompositionHelper.Default.Container.GetExportedValue<MovieAndTVShowInformationViewModel>().GetMetaDataCommand.Execute(SelectedItems);
                        }
                    }
                };
            }
        }

        public ICommand EditMovieInformationCommand
        {
            get
            {
                return BrowsingCommands.EditMovieInformationCommand(this);
            }
        }

        /// <summary>
        /// Clears the sort and sets it for the mode. Date sorts by DateReleasedSort, ascending.
        /// Title sorts by NameLowCase. Rating sorts by MovieRatingSort, descending. Date and Rating
        /// then break ties by NameLowCase, so two movies with equal ratings are ordered by
        /// lower-cased name. Any other mode leaves the view unsorted.
        /// </summary>
        void Sort()
        {
            if (collectionView == null)
            {
                return;
            }

            collectionView.SortDescriptions.Clear();
            if (CurrentSortMode == ItemSortMode.Date)
            {
                collectionView.SortDescriptions.Add(new SortDescription("DateReleasedSort", ListSortDirection.Ascending));
                collectionView.SortDescriptions.Add(new SortDescription("NameLowCase", ListSortDirection.Ascending));
            }
            else if (CurrentSortMode == ItemSortMode.Title)
            {
                collectionView.SortDescriptions.Add(new SortDescription("NameLowCase", ListSortDirection.Ascending));
            }
            else if (CurrentSortMode == ItemSortMode.Rating)
            {
                collectionView.SortDescriptions.Add(new SortDescription("MovieRatingSort", ListSortDirection.Descending));
                collectionView.SortDescriptions.Add(new SortDescription("NameLowCase", ListSortDirection.Ascending));
            }
        }

        public string ItemsSortingIcon
        {
            get
            {
                // IsItemsSortingVisible is constant true here, so the sort icon is what this
                // returns.
                if (!IsItemsSortingVisible)
                {
                    return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_show_16.png";
                }
                else
                {
                    return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_sort_by_16.png";
                }
            }
        }

        public string ItemsSortingTitle
        {
            get
            {
                if (!IsItemsSortingVisible)
                {
                    return Strings.IDS_SHOW;
                }
                else
                {
                    return Strings.IDS_SORT_ITEMS;
                }
            }
        }

        /// <summary>
        /// The three sort choices offered in the selector, in display order.
        /// </summary>
        static IEnumerable<ItemSortMode> RawItemSortingModes
        {
            get
            {
                yield return ItemSortMode.Date;
                yield return ItemSortMode.Title;
                yield return ItemSortMode.Rating;
            }
        }

        public bool IsItemsSortingVisible
        {
            get
            {
                return true;
            }
        }

        public ICollectionView ItemsSortingModes
        {
            get
            {
                // Built once. The current item is set before the handler is attached, so this
                // first positioning does not run ItemsSortingModes_CurrentChanged.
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
        /// Stored on the active album. Without one, reads give Title and writes are dropped. A
        /// write sorts the current view only when the value changes and doSort is on.
        /// </summary>
        public ItemSortMode CurrentSortMode
        {
            get
            {
                if (MovieSmartAlbumViewModel == null)
                {
                    return ItemSortMode.Title;
                }
                return MovieSmartAlbumViewModel.CurrentSortMode;
            }
            set
            {
                if (MovieSmartAlbumViewModel != null)
                {
                    if (MovieSmartAlbumViewModel.CurrentSortMode != value)
                    {
                        MovieSmartAlbumViewModel.CurrentSortMode = value;
                        if (doSort)
                        {
                            Sort();
                        }
                    }
                }
            }
        }

        private void ItemsSortingModes_CurrentChanged(object sender, EventArgs e)
        {
            // The selected item is cast straight to ItemSortMode and written through
            // CurrentSortMode, which sorts the current view.
            CurrentSortMode = (ItemSortMode)itemsSortingModes.CurrentItem;
        }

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
                return MediaItemDisplayMode.AutoDisplays;
            }
            // The setter discards values, so the display mode stays AutoDisplays.
            set
            {
            }
        }

        public virtual bool IsItemInfoEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Backs IsItemInfoVisible; with no default given, it starts as false.
        /// </summary>
        public static readonly DependencyProperty IsItemInfoVisibleProperty =
            DependencyProperty.Register("IsItemInfoVisible", typeof(bool), typeof(MovieSmartAlbumBrowsingViewModel));

        public bool IsItemInfoVisible
        {
            get
            {
                return (bool)GetValue(MovieSmartAlbumBrowsingViewModel.IsItemInfoVisibleProperty);
            }
            set
            {
                SetValue(MovieSmartAlbumBrowsingViewModel.IsItemInfoVisibleProperty, value);
            }
        }

        #region ISelectionProvider

        [PropertyDependency("SelectedItems")]
        IEnumerable ISelectionProvider.SelectedItems
        {
            get
            {
                return SelectedItems;
            }
        }

        [PropertyDependency("SelectedItems")]
        public bool IsSingleSelection
        {
            get
            {
                // Reads the field directly, like IsEmptySelection below, so both follow the list
                // last passed to SetSelectedItems.
                return selectedItems.Count == 1;
            }
        }

        [PropertyDependency("SelectedItems")]
        public bool IsEmptySelection
        {
            get
            {
                return selectedItems.Count == 0;
            }
        }

        public SelectionSource SelectionSource
        {
            get
            {
                return SelectionSource.Library;
            }
        }

        /// <summary>
        /// Returns a new list of the movies the view shows, in the view's sorted and filtered
        /// order. It is null until the view has been built.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        IEnumerable ISelectionProvider.Items
        {
            get
            {
                if (collectionView != null)
                {
                    return collectionView.OfType<MovieItemViewModel>().ToList();
                }
                return null;
            }
        }

        GroupDescription ISelectionProvider.Description
        {
            get
            {
                return null;
            }
        }

        SortDescription? ISelectionProvider.SortDescription
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Explicit accessors forward handlers to the private selectionChanged field that
        /// ReportSelectionChanged raises.
        /// </summary>
        event EventHandler ISelectionProvider.SelectionChanged
        {
            add
            {
                selectionChanged += value;
            }
            remove
            {
                selectionChanged -= value;
            }
        }

        #endregion

        #region ISearchSupportingViewModel

        /// <summary>
        /// Copies the search box's query into SearchQuery; a null sender throws
        /// ArgumentNullException.
        /// </summary>
        public void BeginHandleSearchRequest(ISearchViewModel sender)
        {
            if (sender == null)
                throw new ArgumentNullException("sender");

            SearchQuery = sender.SearchQuery;
        }

        #endregion
        #region ILastViewSupport

        /// <summary>
        /// Picks the exported ILastView whose name matches the active album's type. With no album
        /// or an unlisted type, it falls back to the rated album's last view.
        /// </summary>
        ILastView ILastViewSupport.LastView
        {
            get
            {
                if (MovieSmartAlbumViewModel != null)
                {
                    switch (MovieSmartAlbumViewModel.SmartAlbumType)
                    {
                        case MovieSmartAlbumType.Marked:
                            return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Movie.MarkedAlbum");
                        case MovieSmartAlbumType.Rated:
                            return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Movie.RatedAlbum");
                        case MovieSmartAlbumType.RecentlyAdded:
                            return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Movie.RecentlyAddedAlbum");
                        case MovieSmartAlbumType.RecentlyWatched:
                            return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Movie.RecentlyWatchedAlbum");
                        case MovieSmartAlbumType.RecentlyReleased:
                            return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Movie.RecentlyReleasedAlbum");
                    }
                }
                return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Movie.RatedAlbum");
            }
        }

        #endregion

        #region IDropTarget

        /// <summary>
        /// Refuses drops when the event or its data is missing or the trial has expired. Internal
        /// drag data that is a list allows Copy only if it contains at least one IDragSourceTag.
        /// Any other data is left to MainView with index -1.
        /// </summary>
        public virtual int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (e == null || e.Data == null)
            {
                return (int)DragDropEffects.None;
            }

            if (LicenseHelper.IsTrialExpired())
                return (int)DragDropEffects.None;

            IList data = e.Data.GetData(typeof(DragDropHelper)) as IList;

            if (data != null)
            {
                var tags = data.OfType<IDragSourceTag>();

                if (!tags.IsNullOrEmpty())
                {
                    return (int)DragDropEffects.Copy;
                }

                return (int)DragDropEffects.None;
            }
            else
            {
                return MainView.CanDrop(e, -1);
            }
        }

        /// <summary>
        /// A Copy drop of quick tags onto a LibraryItemViewModel applies the tags to that item
        /// alone. Data that is not a list, an empty list, or a negative insertion index goes to
        /// MainView.Drop. A non-empty list at index 0 or more that matches neither case is ignored.
        /// </summary>
        public virtual void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            if (e == null) throw new ArgumentNullException("e");

            if (e.Data != null)
            {
                IList data = e.Data.GetData(typeof(DragDropHelper)) as IList;

                if (data != null && data.Count > 0 && insertionIndex >= 0)
                {
                    var tags = data.OfType<IDragSourceTag>();

                    if (!tags.IsNullOrEmpty() && e.Effects == DragDropEffects.Copy)
                    {
                        if (targetItem is LibraryItemViewModel targetItemViewModel)
                        {
                            CommonQuickTags.ApplyQuickTagToTargetItem(tags, new List<IMediaItem>() { targetItemViewModel });
                            return;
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
        /// Leaves the target-item check to MainView with the same arguments.
        /// </summary>
        public virtual bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data) => MainView.CanDropToTargetItem(e, targetItem, data);

        #endregion

        public ICollectionView FilteringModes
        {
            get
            {
                // Built once. If the album's mode is not among the offered modes, the first one
                // (All) is selected. The handler is attached afterwards, so this setup does not
                // run it.
                if (filteringModes == null)
                {
                    filteringModes = CollectionViewSource.GetDefaultView(RawFilterModes);

                    if (!filteringModes.MoveCurrentTo(CurrentFilterMode))
                    {
                        filteringModes.MoveCurrentToFirst();
                    }

                    filteringModes.CurrentChanged += FilteringModes_CurrentChanged;
                }

                return filteringModes;
            }
        }

        void FilteringModes_CurrentChanged(object sender, EventArgs e)
        {
            // A null CurrentItem counts as All. An unchanged mode returns early, so moving the
            // selector to the mode already active does not reload.
            MovieAndTVShowFilterModes filterMode = (MovieAndTVShowFilterModes)(filteringModes.CurrentItem ?? MovieAndTVShowFilterModes.All);

            if (CurrentFilterMode == filterMode)
            {
                return;
            }

            CurrentFilterMode = filterMode;
            // Unlike sorting, the filter is applied inside BaseFilter, so a new mode needs a fresh
            // query, started one second later.
            StartTimerForQuery(1.00);
        }

        /// <summary>
        /// The filter choices in display order; the first entry is the fallback in FilteringModes.
        /// </summary>
        private static readonly MovieAndTVShowFilterModes[] RawFilterModes =
        {
            MovieAndTVShowFilterModes.All,
            MovieAndTVShowFilterModes.WithOnline,
            MovieAndTVShowFilterModes.WithoutOnline
        };

        ICollectionView filteringModes;

        /// <summary>
        /// Stored on the active album. Without one, reads give All and writes are dropped.
        /// </summary>
        public MovieAndTVShowFilterModes CurrentFilterMode
        {
            get
            {
                if (MovieSmartAlbumViewModel == null)
                {
                    return MovieAndTVShowFilterModes.All;
                }
                return MovieSmartAlbumViewModel.CurrentFilterMode;
            }
            set
            {
                if (MovieSmartAlbumViewModel == null)
                {
                    return;
                }

                MovieSmartAlbumViewModel d = MovieSmartAlbumViewModel;
                d.CurrentFilterMode = value;
            }
        }


        public IEnumerable<string> Positions
        {
            get
            {
                // Returns one fixed position name in a new list on each read.
                return new List<string>() { "PositionRight4" };
            }
        }
    }
}
