/*
 * Drives the movie "recent" smart albums: recently added, recently released (the RecentlyModified
 * type) and recently played. When the album context arrives, it builds a choice view from an enum,
 * selects the stored setting and listens for changes, which it saves to settings before calling
 * UpdateData. RefreshItems runs the query through LibraryAdapter.BeginInvoke, turns it into a list
 * there, and hands it back through BeginInvoke to ResetCollectionWithItems, which sorts by
 * lower-case name. Search filters the collection view in memory, files added to the local library
 * are appended without duplicates, and a settings flag controls the first-visit search balloon.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MiniHub.Controls;
using MiniHub.Helper;
using MiniHub.Resources;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.ViewModels.BpmSettings;
using Ellemex.MediaLibrary;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// One class serves all four export names; which album kind it shows is decided only by the
    /// MiniHubSmartAlbumType of the item context.
    /// </summary>
    [ExportViewModel("MainViewMode.MovieRecentlySmartAlbum")]
    [ExportViewModel("MainViewMode.MovieRecentlyAddedSmartAlbum")]
    [ExportViewModel("MainViewMode.MovieRecentlyModifiedSmartAlbum")]
    [ExportViewModel("MainViewMode.MovieRecentlyPlayedSmartAlbum")]
    public sealed class MovieRecentlySmartAlbumViewModel : PhotoVideoRecentlySmartAlbumViewModel, ISearchResultViewModel
    {
        /// <summary>
        /// Backing field for SearchStackControl; the property setter raises change notification
        /// only when the value differs.
        /// </summary>
        private SearchStackControl searchStackControl;

        /// <summary>
        /// The subscription made here is removed in Dispose; without that the library's event would
        /// keep a reference to this view model.
        /// </summary>
        protected override void Init()
        {
            MediaLibraries.LocalLibrary.MovieAndTVShowFileChanged += LocalLibrary_MovieAndTVShowFileChanged;
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            MiniHubSmartAlbum = newValue as MiniHubSmartAlbum;
            // Recently added and recently played use the grouping-mode enum, while released uses
            // its own filter enum; Filter and mediaItemsView_CurrentChanged cast CurrentItem to
            // the matching type.
            if (MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyAdded)
            {
                MediaItemsView = typeof(RecentlySmartAlbumGroupingMode).CreateViewFromEnum();
                MediaItemsView.MoveCurrentTo(SmartAlbumRecentlyAdded);
            }
            else if (MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyModified)
            {
                MediaItemsView = typeof(RecentlyMovieSmartAlbumFilter).CreateViewFromEnum();
                MediaItemsView.MoveCurrentTo(MiniHub.Properties.Settings.Default.SmartMovieAlbumLatelyReleased);
            }
            else if (MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyPlayed)
            {
                MediaItemsView = typeof(RecentlySmartAlbumGroupingMode).CreateViewFromEnum();
                MediaItemsView.MoveCurrentTo(MiniHub.Properties.Settings.Default.SmartMovieAlbumRecentlyViewed);
            }
            // Subscribed only after MoveCurrentTo, so selecting the stored value during setup does
            // not reach the handler or trigger UpdateData.
            MediaItemsView.CurrentChanged += mediaItemsView_CurrentChanged;
            // Notifies bindings of CommonFilterCollectionView after MediaItemsView has been
            // replaced.
            ReportPropertyChanged(PropertyNameHelpers.GetPropertyName(() => CommonFilterCollectionView));
            base.OnItemContextChanged(oldValue, newValue);
            // Runs after the base handler; only released and played albums set a title here, and
            // recently added sets none.
            switch (MiniHubSmartAlbum.SmartAlbumType)
            {
                case MiniHubSmartAlbumType.RecentlyModified:
                    SetTitle(Strings.IDS_SMART_ALBUM_LAST_RELEASED);
                    break;
                case MiniHubSmartAlbumType.RecentlyPlayed:
                    SetTitle(Strings.IDS_SMART_ALBUM_RECENTLY_WATCHED);
                    break;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        private IQueryable<MovieItemViewModel> Filter(MediaLibrary mediaLibrary, IQueryable<MovieItemViewModel> items)
        {
            // Selects the paths of indexed folders scanned for movies; the query is not run on its
            // own but is composed into the item filter below.
            var videoFolders = (from folder in mediaLibrary.IndexedFolders
                                where folder.ScannedMediaKindsStrings.Contains("video/movie")
                                select folder.FolderPath);

            var recentlyItems = from item in items 
                                where videoFolders.Any(folder => (item.RawDriveName + item.RawFolderName).StartsWith(folder))
                                select item;

            // Put into a local so the query compares against a plain string; First throws if
            // MediaKinds is empty.
            var mediaKindString = MediaKinds.First().ToString();
            recentlyItems = from file in recentlyItems 
                            where file.MediaKindString == mediaKindString
                            select file;

            switch (this.MiniHubSmartAlbum.SmartAlbumType)
            {
                case MiniHubSmartAlbumType.RecentlyAdded:
                    // The cutoff comes from the selected grouping mode; items imported at or after
                    // it are kept.
                    var recentlyDate = GetRecentlyTime((RecentlySmartAlbumGroupingMode)MediaItemsView.CurrentItem);
                    return from f in recentlyItems
                           where f.ItemImportTime >= recentlyDate
                           select f;
                case MiniHubSmartAlbumType.RecentlyModified:
                    recentlyDate = GetRecentlyTime((RecentlyMovieSmartAlbumFilter)MediaItemsView.CurrentItem);

                    // LaterThan is a store function, so this clause only works while the query is
                    // translated for the database. Results are newest-modified first.
                    return from f in recentlyItems 
                           where LaterThan(f.DateReleased, recentlyDate) 
                           orderby f.FileModificationTime descending 
                           select f;
                case MiniHubSmartAlbumType.RecentlyPlayed:
                    recentlyDate = GetRecentlyTime((RecentlySmartAlbumGroupingMode)MediaItemsView.CurrentItem);
                    return from f in recentlyItems
                           where f.LastPlayedTime >= recentlyDate
                           select f;
                default:
                    // Any album type other than the three handled here is rejected.
                    throw new InvalidOperationException();
            }
        }

        protected override void RefreshItems()
        {
            // Selecting the stored setting again here leaves the handler with an equal value, so
            // it neither saves nor calls UpdateData again.
            if (MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyAdded)
            {
                MediaItemsView.MoveCurrentTo(MiniHub.Properties.Settings.Default.SmartMovieAlbumRecentlyAdded);
            }
            else if (MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyPlayed)
            {
                MediaItemsView.MoveCurrentTo(MiniHub.Properties.Settings.Default.SmartMovieAlbumRecentlyViewed);
            }
            else
            {
                MediaItemsView.MoveCurrentTo(MiniHub.Properties.Settings.Default.SmartMovieAlbumLatelyReleased);
            }
            LibraryAdapter.BeginInvoke((MediaLibrary mediaLibrary) =>
                {
                    try
                    {
                        // QueryStarted is paired with QueryFinished in the finally block, so a
                        // failing query still ends the busy state.
                        this.QueryStarted();
                        if (MiniHubSmartAlbum.SmartAlbum == null)
                        {
                            // The smart album record is loaded once and cached on
                            // MiniHubSmartAlbum. Recently added maps to album type 1 and the other
                            // kinds map to 2. If nothing is found it stays null, and the lookup
                            // runs again on the next refresh.
                            var type = MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyAdded ? 1 : 2;
                            MiniHubSmartAlbum.SmartAlbum = mediaLibrary.Entities.SmartAlbum.Where(al => al.AlbumType == type).FirstOrDefault();
                        }
                        IQueryable<LibraryItemViewModel> query = null;

                        switch (this.MiniHubSmartAlbum.SmartAlbumType)
                        {
                            case MiniHubSmartAlbumType.RecentlyAdded:
                                // Newest import first; played albums sort by LastPlayedTime, and
                                // released albums keep BaseQuery's order.
                                query = BaseQuery(mediaLibrary).OrderByDescending(item => item.ItemImportTime);
                                break;
                            case MiniHubSmartAlbumType.RecentlyPlayed:
                                query = BaseQuery(mediaLibrary).OrderByDescending(item => item.LastPlayedTime);
                                break;
                            case MiniHubSmartAlbumType.RecentlyModified:
                                query = BaseQuery(mediaLibrary);
                                break;
                        }

                        if (query != null)
                        {
                            // ToList runs the query on the library side, so only the finished list
                            // is handed to the UI thread.
                            var items = query.ToList();
                            BeginInvoke(() => ResetCollectionWithItems(items));
                        }
                    }
                    finally
                    {
                        this.QueryFinished();
                    }
                });
        }

        public override int GetItemsCount(MediaLibrary mediaLibrary, Object oldContext, Object newContext)
        {
            // The released album always reports a count of zero instead of the base count.
            if (MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyModified)
            {
                return 0;
            }

            return base.GetItemsCount(mediaLibrary, oldContext, newContext);
        }

        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "mode")]
        private void mediaItemsView_CurrentChanged(object sender, EventArgs e)
        {
            // Each album type keeps its own stored setting. A new selection is saved and reloaded
            // only when it differs from the stored value, which avoids a save loop when code
            // re-selects the same value.
            if (MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyModified)
            {
                var filter = (RecentlyMovieSmartAlbumFilter)MediaItemsView.CurrentItem;
                if (filter != MiniHub.Properties.Settings.Default.SmartMovieAlbumLatelyReleased)
                {
                    MiniHub.Properties.Settings.Default.SmartMovieAlbumLatelyReleased = filter;
                    MiniHub.Properties.Settings.Default.Save();
                    UpdateData();
                }
            }
            else
            {
                // Recently added and recently played share the grouping-mode enum but store it in
                // separate settings.
                var mode = (RecentlySmartAlbumGroupingMode)MediaItemsView.CurrentItem;
                if (MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyAdded)
                {
                    if (mode != MiniHub.Properties.Settings.Default.SmartMovieAlbumRecentlyAdded)
                    {
                        MiniHub.Properties.Settings.Default.SmartMovieAlbumRecentlyAdded = mode;
                        MiniHub.Properties.Settings.Default.Save();
                        UpdateData();
                    }
                }
                else if (MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.RecentlyPlayed)
                {
                    if (mode != MiniHub.Properties.Settings.Default.SmartMovieAlbumRecentlyViewed)
                    {
                        MiniHub.Properties.Settings.Default.SmartMovieAlbumRecentlyViewed = mode;
                        MiniHub.Properties.Settings.Default.Save();
                        UpdateData();
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "startDate")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "dateReleased")]
        [DbFunction("Model.Store", "LaterThan")]
        public static bool LaterThan(String dateReleased, DateTime startDate)
        {
            // Only the database version runs; calling the method directly always throws.
            throw new NotSupportedException("Direct calls are not supported.");
        }

        /// <summary>
        /// Reads and writes the settings directly; the setter saves immediately, so the value
        /// survives restarts.
        /// </summary>
        protected override RecentlySmartAlbumGroupingMode SmartAlbumRecentlyAdded
        {
            get
            {
                return MiniHub.Properties.Settings.Default.SmartMovieAlbumRecentlyAdded;
            }

            set
            {
                MiniHub.Properties.Settings.Default.SmartMovieAlbumRecentlyAdded = value;
                MiniHub.Properties.Settings.Default.Save();
            }
        }

        protected override string ContentType
        {
            get { return "ContentType.Movie"; }
        }

        #region ISearchResultViewModel Members

        public override string SearchBalloonTip
        {
            get { return Elnolin.Sdk.Resources.Strings.IDS_MOVIE_SEARCH_TIP; }
        }


        protected override void Dispose(bool disposing)
        {
            // The base is disposed first; the library event is detached only on explicit disposal.
            base.Dispose(disposing);
            if (disposing)
            {
                MediaLibraries.LocalLibrary.MovieAndTVShowFileChanged -= LocalLibrary_MovieAndTVShowFileChanged;
            }
        }

        void LocalLibrary_MovieAndTVShowFileChanged(object sender, MovieAndTVShowFileChangedEventArgs e)
        {
            // Only added files are handled. Their keys are sent to BaseQuery in one query, and an
            // empty or null list gives an empty result without querying.
            var library = (MediaLibrary) sender;
            var added = e.Added.IsNullOrEmpty()
                            ? new List<LibraryItemViewModel>()
                            : BaseQuery(
                                library, e.Added.Select(f => f.FKFile).ToList())
                                 .ToList();
            foreach (var item in added)
            {
                // Skips items whose FileKey is already in the album, so repeated notifications do
                // not add duplicates; each check scans the whole album.
                if (!AlbumItems.Any(i => i.FileKey == item.FileKey))
                {
                    AlbumItems.Add(item);
                }
            }
        }

        protected override void ResetCollectionWithItems(IEnumerable<LibraryItemViewModel> newItems)
        {
            base.ResetCollectionWithItems(newItems);
            // Sort descriptions are cleared before adding, so repeated resets do not stack
            // duplicate NameLowCase sorts.
            CurrentCollectionView.SortDescriptions.Clear();
            CurrentCollectionView.SortDescriptions.Add(new SortDescription("NameLowCase",
                                                                           ListSortDirection.Ascending));
        }

        protected override void OnSearchStringChanged()
        {
            // The filter is case-insensitive through ToUpperInvariant and matches if any of name,
            // file name, directors or cast contains the query, e.g. "smith" matches cast "John
            // Smith". Null fields are skipped because && binds tighter than ||.
            CurrentCollectionView.Filter = item =>
                {
                    var movieItemViewModel = (MovieItemViewModel)item;
                    return (movieItemViewModel.Name != null) && movieItemViewModel.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())
                           || (movieItemViewModel.RawFileName != null) && movieItemViewModel.RawFileName.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())
                           || (movieItemViewModel.Directors != null) && movieItemViewModel.Directors.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())
                           || (movieItemViewModel.Cast != null) && movieItemViewModel.Cast.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant());
                };
        }

        public SearchStackControl SearchStackControl
        {
            get { return searchStackControl; }
            set
            {
                // Notifies only on a real change, so setting the same value raises no event.
                if (value != searchStackControl)
                {
                    searchStackControl = value;
                    ReportPropertyChanged(PropertyNameHelpers.GetPropertyName(() => SearchStackControl));
                }
            }
        }

        protected override void OnSearchStopped()
        {
            // Turns an active search stack into GoBack; a stack already at None stays as it is.
            if (SearchStackControl != SearchStackControl.None)
            {
                SearchStackControl = SearchStackControl.GoBack;
            }
            // Removing the filter shows all items again before the base class finishes stopping
            // the search.
            CurrentCollectionView.Filter = null;
            base.OnSearchStopped();
        }

        public void BeginHandleSearchRequest(ISearchViewModel sender)
        {
            // The queued action reads sender.SearchQuery when it runs, not when the request
            // arrives, and sets HideSelection before assigning the query.
            BeginInvoke(() =>
            {
                SearchStackControl = SearchStackControl.HideSelection;
                SearchQuery = sender.SearchQuery;
            });
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            // The tip shows on each activation until IsFirstIntoMovie is cleared, either when
            // leaving this view or when the balloon is closed.
            if (MiniHub.Properties.Settings.Default.IsFirstIntoMovie)
            {
                IsSearchBalloonTipVisible = true;
            }

        }

        protected override void OnDeactivated()
        {
            // Leaving the view resets the search stack and query, and saves the first-visit flag
            // as false so the tip does not show again.
            SearchStackControl = SearchStackControl.None;
            SearchQuery = string.Empty;
            MiniHub.Properties.Settings.Default.IsFirstIntoMovie = false;
            MiniHub.Properties.Settings.Default.Save();
            IsSearchBalloonTipVisible = false;
            base.OnDeactivated();
        }

        public override bool IsBalloonWindowClosed
        {
            get
            {
                return base.IsBalloonWindowClosed;
            }
            set
            {
                // Acts only on a real change; closing the balloon (true) also saves the
                // first-visit flag as false, while reopening leaves the setting unchanged.
                if (base.IsBalloonWindowClosed != value)
                {
                    base.IsBalloonWindowClosed = value;
                    ReportPropertyChanged(PropertyNameHelpers.GetPropertyName(() => IsBalloonWindowClosed));
                    if (value == true)
                    {
                        MiniHub.Properties.Settings.Default.IsFirstIntoMovie = false;
                        MiniHub.Properties.Settings.Default.Save();
                    }

                }
            }
        }

        #endregion
    }
}
