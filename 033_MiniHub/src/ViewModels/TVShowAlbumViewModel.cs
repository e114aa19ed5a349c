/*
 * Keeps a TV-show browsing view in step with the media library and filters it while a search is
 * active. The constructor builds a TVShowItemsViewModel and subscribes to the library's movie/TV
 * file-changed event, and Dispose removes that subscription. CreateCollectionView fills the items
 * view from Items as episodes, and the two change handlers work out which episodes to add and
 * remove on the calling thread, then apply those changes through the Dispatcher.
 * OnSearchStringChanged installs a filter that matches the current view level, and activation,
 * deactivation and the balloon property share one persisted first-visit setting.
 */
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Library.Extensions;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Ellemex.Framework.MediaLibrary;
using System.Diagnostics.CodeAnalysis;


namespace MiniHub.ViewModels
{
    [global::Elnolin.Sdk.Attributes.ExportViewModel("MainViewMode.TVShowAlbum")]
    public class TVShowAlbumViewModel : PlaylistViewModel, ITVShowBrowsing, Ellemex.Library.IDragSource, ISearchResultViewModel
    {
        /// <summary>
        /// Holds the show, season and episode hierarchy the user browses. It is assigned in the
        /// constructor body, which runs only after the base constructor returns, and it is disposed
        /// in Dispose.
        /// </summary>
        private ITVShowItemsViewModel itemsView;
        /// <summary>
        /// Backing field for SearchStackControl; write it only through the property so change
        /// notification is raised.
        /// </summary>
        private SearchStackControl searchStackControl;

        #region public ITVShowItemsViewModel ItemsView

        public ITVShowItemsViewModel ItemsView
        {
            get
            {
                return itemsView;
            }
        }

        #endregion

        #region protected override string ContentType

        protected override string ContentType 
        { 
            get 
            {
                return "ContentType.TVShow";
            } 
        }

        #endregion

        #region IList IDragSource.Items

        /// <summary>
        /// Drag operations take the current selection. This is a direct cast, so SelectedItems must
        /// implement IList or an InvalidCastException is thrown.
        /// </summary>
        System.Collections.IList Ellemex.Library.IDragSource.Items
        {
            get 
            {
                return (System.Collections.IList)this.SelectedItems;
            }
        }

        #endregion

        #region SearchBalloonTip

        public override string SearchBalloonTip
        {
            get 
            {
                return Elnolin.Sdk.Resources.Strings.IDS_TVSHOW_SEARCH_TIP;
            }
        }

        #endregion

        #region Constructors

        public TVShowAlbumViewModel()
            : base()
        {
            // Created before the event subscription below, so the handlers never run against a
            // null items view once construction finishes.
            this.itemsView = new TVShowItemsViewModel(this);

            // From here the library holds a reference to this handler. The matching removal in
            // Dispose is needed to stop change events reaching a disposed view model.
            Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.MovieAndTVShowFileChanged += this.LibraryAdapter_MovieAndTVShowFileChanged;
        }

        #endregion

        #region IInitializeView

        /// <summary>
        /// Rebuilds the items view from scratch. The mode is reset to the show level first, then
        /// Clear and a full reload follow. Every entry in Items must be an EpisodeItemViewModel,
        /// because the cast throws otherwise.
        /// </summary>
        protected override void CreateCollectionView()
        {
            this.itemsView.MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.TVShowView"; 
            this.itemsView.Clear();

            foreach (var item in this.Items)
            {
                this.itemsView.AddEpisode((EpisodeItemViewModel)item);
            }

            // Metadata is built once after all episodes are in. The change handlers instead
            // rebuild it per show key for each episode they add.
            this.itemsView.CreateMetadata();
        }

        #endregion

        #region IDispose

        protected override void Dispose(bool disposing)
        {
            // The base is disposed first; the event subscription and the items view are released
            // only on an explicit dispose, not on the finalizer path.
            base.Dispose(disposing);

            if (disposing)
            {
                Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.MovieAndTVShowFileChanged -= this.LibraryAdapter_MovieAndTVShowFileChanged;
                this.itemsView.Dispose();
            }
        }

        #endregion

        #region Events handlers

        /// <summary>
        /// Handles the movie/TV file table. Files are matched on FKFile against item FileKey,
        /// whereas OnFilesChanged matches on PKFile. For example, added files with FKFile 7 and 9
        /// and a query returning items with FileKey 7 and 8 give itemsToAdd = [7].
        /// </summary>
        private void LibraryAdapter_MovieAndTVShowFileChanged(object sender, Ellemex.Framework.MediaLibrary.MovieAndTVShowFileChangedEventArgs e)
        {
            // A null Added list is treated as empty, so only real additions trigger the playlist
            // query.
            IList<MovieAndTVShowFile> addedFiles = e.Added == null ? new List<MovieAndTVShowFile>() : e.Added.ToList();

            if (addedFiles.Any())
            {
                // The sender is cast to the concrete MediaLibrary for the query, so this handler
                // expects to be raised by that type.
                var allItems = PlaylistQuery((Ellemex.Framework.MediaLibrary.MediaLibrary)sender);
                var itemsToAdd = allItems.Where(item => addedFiles.Any(file => file.FKFile == item.FileKey)).ToList();

                if (itemsToAdd.Any())
                {
                    // The query and the matching run on the event's thread; only the changes to
                    // the items view are queued through the Dispatcher.
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        itemsToAdd.ForEach(item =>
                        {
                            var episode = (EpisodeItemViewModel)item;
                            this.itemsView.AddEpisode(episode);
                            this.itemsView.CreateMetadata(episode.TVShowKey);
                        });
                    }));
                }
            }

            if (!e.Deleted.IsNullOrEmpty())
            {
                // Deletions are matched against what the items view currently holds rather than by
                // querying the library again, because deleted files no longer appear in a query.
                var allItems = this.itemsView.GetItems();
                var itemsToDelete = allItems.OfType<EpisodeItemViewModel>().Where(item => e.Deleted.Any(f => item.FileKey == f.FKFile)).ToList();
                if (itemsToDelete.Any())
                {
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        itemsToDelete.ForEach(item => this.itemsView.RemoveEpisode(item));

                        // After removal, an emptied first selected show is dropped and the view
                        // returns to show level. Only when that does not apply is an emptied first
                        // selected season dropped, returning the view to season level.
                        if (this.itemsView.SelectedTVShows.Count > 0 && this.itemsView.SelectedTVShows.First().Count == 0)
                        {
                            this.itemsView.SelectedTVShows.RemoveAt(0);
                            this.itemsView.SetSelectedTVShows(this.itemsView.SelectedTVShows);
                            this.itemsView.MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.TVShowView";
                        }
                        else if (this.itemsView.SelectedSeasons.Count > 0 && this.itemsView.SelectedSeasons.First().Count == 0)
                        {
                            this.itemsView.SelectedSeasons.RemoveAt(0);
                            this.itemsView.SetSelectedSeasons(this.itemsView.SelectedSeasons);
                            this.itemsView.MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.SeasonView";
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Handles general file changes. A modified file counts as added when IsHidden,
        /// StateInternal or its removed flag changed and it is not removed. It counts as deleted
        /// when one of those changed and it is removed. For example, a file that is unhidden, with
        /// IsHidden changed and IsRemoved false, is added back.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        protected override void OnFilesChanged(Ellemex.Framework.MediaLibrary.MediaLibrary sender, Ellemex.Framework.MediaLibrary.MediaLibraryFilesChangedEventArgs e)
        {
            IList<Ellemex.Framework.MediaLibrary.File> addedFiles = e.Added == null ? new List<Ellemex.Framework.MediaLibrary.File>() : e.Added.ToList();
            IList<Ellemex.Framework.MediaLibrary.File> modifiedFiles = e.Modified.IsNullOrEmpty()
                ? new List<Ellemex.Framework.MediaLibrary.File>()
                : e.Modified
                    .Where(f => (f.ChangedProperties.Contains("IsHidden") || f.ChangedProperties.Contains("StateInternal") || f.IsRemovedChanged) && !f.IsRemoved)
                    .ToList();

            if (modifiedFiles.Any())
            {
                // Union drops entries that are equal by the File type's equality, so a file that
                // is both added and modified is looked up once.
                addedFiles = addedFiles.Union(modifiedFiles).ToList();
            }

            if (addedFiles.Any())
            {
                var allItems = PlaylistQuery(sender);
                // Matching here uses PKFile, the file's own key, against item FileKey.
                var itemsToAdd = allItems.Where(item => addedFiles.Any(file => file.PKFile == item.FileKey)).ToList();

                if (itemsToAdd.Any())
                {
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        itemsToAdd.ForEach(item =>
                        {
                            var episode = (EpisodeItemViewModel)item;
                            this.itemsView.AddEpisode(episode);
                            this.itemsView.CreateMetadata(episode.TVShowKey);
                        });
                    }));
                }
            }

            // Modified files can produce removals too, so this block runs when either list has
            // entries. The null checks inside the predicate are needed because only one of the two
            // lists may be present.
            if (!e.Deleted.IsNullOrEmpty() || !e.Modified.IsNullOrEmpty())
            {
                var allItems = this.itemsView.GetItems();
                var itemsToDelete = allItems.OfType<EpisodeItemViewModel>()
                                             .Where(item => (e.Deleted != null && e.Deleted.Any(f => item.FileKey == f.PKFile))
                                                         || (e.Modified != null && e.Modified.Any(f => ((f.ChangedProperties.Contains("IsHidden") 
                                                                             || f.ChangedProperties.Contains("StateInternal") 
                                                                             || f.IsRemovedChanged) && f.IsRemoved)
                                                                             && item.FileKey == f.PKFile)))
                                             .ToList();
                if (itemsToDelete.Any())
                {
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // The same step-back rules as the movie/TV handler apply: the emptied show
                        // is checked first, then the emptied season.
                        itemsToDelete.ForEach(item => this.itemsView.RemoveEpisode(item));

                        if (this.itemsView.SelectedTVShows.Count > 0 && this.itemsView.SelectedTVShows.First().Count == 0)
                        {
                            this.itemsView.SelectedTVShows.RemoveAt(0);
                            this.itemsView.SetSelectedTVShows(this.itemsView.SelectedTVShows);
                            this.itemsView.MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.TVShowView";
                        }
                        else if (this.itemsView.SelectedSeasons.Count > 0 && this.itemsView.SelectedSeasons.First().Count == 0)
                        {
                            this.itemsView.SelectedSeasons.RemoveAt(0);
                            this.itemsView.SetSelectedSeasons(this.itemsView.SelectedSeasons);
                            this.itemsView.MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.SeasonView";
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// A context change always returns to the show level before the base handles it; the
        /// selection is cleared afterwards.
        /// </summary>
        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            this.itemsView.MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.TVShowView";

            base.OnItemContextChanged(oldValue, newValue);

            this.SetSelectedItems(null);
        }

        /// <summary>
        /// Set by the search filters as a side effect to the level of the match. Because the filter
        /// runs once per item, it ends up reflecting the last matching item the view evaluated.
        /// </summary>
        public string SearchedLevel { get; set; }

        /// <summary>
        /// Chooses a predicate by the current view mode. Each predicate casts items to that level's
        /// type and does a case-insensitive substring match via ToUpperInvariant. SearchQuery is
        /// read each time an item is evaluated, so the filter follows the current query.
        /// </summary>
        protected override void OnSearchStringChanged()
        {
            // Needed because a virtual override can be called while the base constructor runs,
            // before itemsView is assigned.
            if (this.itemsView == null)
            {
                return;
            }

            if (this.itemsView.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.TVShowView")
            {
                // Show level: the show's name, directors and cast are checked first, then each
                // season, then each season's episodes, and the first hit returns. For example,
                // query "smith" against a show whose cast includes "John Smith" matches at show
                // level.
                this.itemsView.CurrentCollectionView.Filter = (item) =>
                {
                    var tvshowItem = ((TVShowItemViewModel)item);
                    if (tvshowItem.Metadata != null)
                    {
                        if ((tvshowItem.Metadata.Name != null && tvshowItem.Metadata.Name.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (tvshowItem.Metadata.Directors != null && tvshowItem.Metadata.Directors.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (tvshowItem.Metadata.Cast != null && tvshowItem.Metadata.Cast.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())))
                        {
                            this.SearchedLevel = "MediaHub.MediaItemViewMode.Movie.TVShowView";
                            return true;
                        }
                    }
                    foreach (var season in tvshowItem.Seasons)
                    {
                        if (season.Metadata != null)
                        {
                            if ((season.Metadata.Name != null && season.Metadata.Name.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (season.Metadata.Directors != null && season.Metadata.Directors.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (season.Metadata.Cast != null && season.Metadata.Cast.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())))
                            {
                                this.SearchedLevel = "MediaHub.MediaItemViewMode.Movie.SeasonView";
                                return true;
                            }
                        }
                        foreach (var episode in season.Episodes)
                        {
                            if (episode.Metadata != null)
                            {
                                // Episodes also match on RawFileName, so a file with no matching
                                // metadata can still be found by its name.
                                if ((episode.Metadata.Name != null && episode.Metadata.Name.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                                (episode.RawFileName != null && episode.RawFileName.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                                (episode.Metadata.Directors != null && episode.Metadata.Directors.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                                (episode.Metadata.Cast != null && episode.Metadata.Cast.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())))
                                {
                                    this.SearchedLevel = "MediaHub.MediaItemViewMode.Movie.EpisodeView";
                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                };
            }
            else if (this.itemsView.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.SeasonView")
            {
                // Season level: the season's own fields are checked first, then its episodes.
                this.itemsView.CurrentCollectionView.Filter = (item) =>
                {
                    var season = (SeasonItemViewModel)item;
                    if (season.Metadata != null)
                    {
                        if ((season.Metadata.Name != null && season.Metadata.Name.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (season.Metadata.Directors != null && season.Metadata.Directors.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (season.Metadata.Cast != null && season.Metadata.Cast.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())))
                        {
                            this.SearchedLevel = "MediaHub.MediaItemViewMode.Movie.SeasonView";
                            return true;
                        }
                    }
                    foreach (var episode in season.Episodes)
                    {
                        if (episode.Metadata != null)
                        {
                            if ((episode.Metadata.Name != null && episode.Metadata.Name.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (episode.RawFileName != null && episode.RawFileName.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (episode.Metadata.Directors != null && episode.Metadata.Directors.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (episode.Metadata.Cast != null && episode.Metadata.Cast.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())))
                            {
                                this.SearchedLevel = "MediaHub.MediaItemViewMode.Movie.EpisodeView";
                                return true;
                            }
                        }
                    }
                    return false;
                };
            }
            else
            {
                // Any mode other than show or season treats items as episodes.
                this.itemsView.CurrentCollectionView.Filter = (item) =>
                {
                    var episode = (EpisodeItemViewModel)item;
                    if (episode.Metadata != null)
                    {
                        if ((episode.Metadata.Name != null && episode.Metadata.Name.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (episode.RawFileName != null && episode.RawFileName.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (episode.Metadata.Directors != null && episode.Metadata.Directors.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (episode.Metadata.Cast != null && episode.Metadata.Cast.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())))
                        {
                            this.SearchedLevel = "MediaHub.MediaItemViewMode.Movie.EpisodeView";
                            return true;
                        }
                    }
                    return false;
                };
            }
        }

        public SearchStackControl SearchStackControl
        {
            get
            {
                return searchStackControl;
            }
            // Notification is raised only on a real change, so assigning the same value again is
            // silent.
            set
            {
                if (value != searchStackControl)
                {
                    searchStackControl = value;
                    ReportPropertyChanged("SearchStackControl");
                }
            }
        }

        /// <summary>
        /// Leaving search sets the stack to GoBack and removes the filter, which makes every item
        /// visible, before the base runs.
        /// </summary>
        protected override void OnSearchStopped()
        {
            if (this.SearchStackControl != SearchStackControl.GoBack)
            {
                this.SearchStackControl = SearchStackControl.GoBack;
            }

            this.itemsView.CurrentCollectionView.Filter = null;

            base.OnSearchStopped();
        }

        public void BeginHandleSearchRequest(ISearchViewModel sender)
        {
            // Both assignments are queued together, so the stack state is set before the new query
            // is applied.
            this.BeginInvoke(new Action(() =>
            {
                this.SearchStackControl = SearchStackControl.HideSelection;
                this.SearchQuery = sender.SearchQuery;
            }));
        }

        #endregion

        #region IActivate

        protected override void OnActivated()
        {
            base.OnActivated();

            // The search tip is shown only while the first-visit setting is still true.
            if (MiniHub.Properties.Settings.Default.IsFirstIntoTVShow == true)
            {
                this.IsSearchBalloonTipVisible = true;
            }
        }


        /// <summary>
        /// Leaving the view resets search state, and it persists the first-visit flag as false so
        /// the tip does not show on later activations.
        /// </summary>
        protected override void OnDeactivated()
        {
            this.SearchStackControl = SearchStackControl.None;

            this.SearchQuery = string.Empty;

            MiniHub.Properties.Settings.Default.IsFirstIntoTVShow = false;
            MiniHub.Properties.Settings.Default.Save();
            this.IsSearchBalloonTipVisible = false;

            base.OnDeactivated();
        }

        #endregion
        #region IBalloonWindowStateTracker

        public override bool IsBalloonWindowClosed
        {
            get
            {
                return base.IsBalloonWindowClosed;
            }
            set
            {
                // Acts only on a real change. Closing the balloon, value true, also persists the
                // first-visit flag as false, and setting it back to false does not restore the
                // flag.
                if (base.IsBalloonWindowClosed != value)
                {
                    base.IsBalloonWindowClosed = value;
                    ReportPropertyChanged("IsBalloonWindowClosed");

                    if (value == true)
                    {
                        MiniHub.Properties.Settings.Default.IsFirstIntoTVShow = false;
                        MiniHub.Properties.Settings.Default.Save();
                    }
                }
            }
        }

        #endregion
    }
}
