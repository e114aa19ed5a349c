/*
 * Shows marked TV episodes grouped as shows, seasons and episodes through an
 * ITVShowItemsViewModel, keeps that grouping in step with library file changes, and filters it by
 * a search string. The constructor builds the items view and subscribes to the local library's
 * MovieAndTVShowFileChanged event, and Dispose removes that handler and disposes the view. Both
 * change handlers work out which episodes to add or remove first, then queue the edits to the view
 * through Dispatcher.BeginInvoke. Search installs a filter predicate chosen by the current view
 * mode, and the IsFirstIntoTVShow setting decides whether the search balloon tip is shown.
 * Defining CODE_ANALYSIS keeps the SuppressMessage attributes below in the compiled metadata.
 */
#define CODE_ANALYSIS

namespace MiniHub.ViewModels
{
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.FileManagement;
    using Ellemex.Framework.MediaLibrary.FolderManagement;
    using Ellemex.Framework.SmmContracts.Common;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.Library;
    using Ellemex.Library.Extensions;
    using Ellemex.MediaLibrary;
    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.ViewModels;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;

    [ExportViewModel("MainViewMode.TVShowMarked")]
    public class TVShowMarkedViewModel : MarkedViewModel, ITVShowBrowsing, IDragSource, ISearchResultViewModel
    {
        /// <summary>
        /// Created once in the constructor and used by every add, remove, filter and selection
        /// step, so those paths assume it is set.
        /// </summary>
        private ITVShowItemsViewModel itemsView;

        /// <summary>
        /// Backing field for SearchStackControl; assigning through the property raises change
        /// notification only when the value differs.
        /// </summary>
        private SearchStackControl searchStackControl;

        public ITVShowItemsViewModel ItemsView
        {
            get
            {
                return this.itemsView;
            }
        }

        public TVShowMarkedViewModel()
        {
            // The view is built before the event subscription, so the change handler never runs
            // with a null itemsView.
            this.itemsView = new TVShowItemsViewModel(this);
            // The shared local library keeps a reference to this instance through this handler
            // until Dispose unsubscribes it.
            MediaLibraries.LocalLibrary.MovieAndTVShowFileChanged += LibraryAdapter_MovieAndTVShowFileChanged;
        }

        protected override string ContentType
        {
            get
            {
                return "ContentType.TVShow";
            }
        }

        public override string SearchBalloonTip
        {
            get
            {
                return Elnolin.Sdk.Resources.Strings.IDS_TVSHOW_SEARCH_TIP;
            }
        }

        protected override void CreateCollectionView()
        {
            // A full rebuild starts at show level, empties the view and re-adds every item in
            // Items. The cast requires every item to be an EpisodeItemViewModel.
            this.itemsView.MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.TVShowView";
            this.itemsView.Clear();
            foreach (IMediaItem item in this.Items)
            {
                this.itemsView.AddEpisode((EpisodeItemViewModel)item);
            }

            // Called once after all episodes are added, with -1 rather than the single show key
            // that the incremental handlers pass.
            this.itemsView.CreateMetadata(-1L);
        }

        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first; the handler is then removed and the items view is
            // disposed only on the managed path.
            base.Dispose(disposing);
            if (disposing)
            {
                MediaLibraries.LocalLibrary.MovieAndTVShowFileChanged -= LibraryAdapter_MovieAndTVShowFileChanged;
                ((IDisposable)this.itemsView).Dispose();
            }
        }

        /// <summary>
        /// Matches library items to changed files by FKFile. OnFilesChanged matches the same item
        /// FileKey against PKFile instead.
        /// </summary>
        private void LibraryAdapter_MovieAndTVShowFileChanged(object sender, MovieAndTVShowFileChangedEventArgs e)
        {
            // A null Added list is treated as empty, so a delete-only event skips the add path.
            IList<MovieAndTVShowFile> addedFiles = e.Added == null ? new List<MovieAndTVShowFile>() : e.Added.ToList();
            if (addedFiles.Any())
            {
                // Re-runs the full query on the sending library, which must be a MediaLibrary for
                // the cast to succeed, and keeps only the results tied to an added file.
                var allItems = MainQuery((MediaLibrary)sender).ToList();

                // For example, added files with FKFile 7 and 9 and query results with FileKey 3
                // and 7 leave only item 7 to add.
                var itemsToAdd = allItems.Where(item => addedFiles.Any(file => file.FKFile == item.FileKey)).ToList();

                if (itemsToAdd.Any())
                {
                    // The add list is computed here and applied later on the dispatcher. Each
                    // episode is inserted and then its own show's metadata is built from its
                    // TVShowKey.
                    Dispatcher.BeginInvoke(
                        new Action(
                            () => itemsToAdd.ForEach(item => 
                            { 
                                var episode = (EpisodeItemViewModel)item;
                                this.itemsView.AddEpisode(episode); 
                                this.itemsView.CreateMetadata(episode.TVShowKey); })));
                }
            }

            // IsNullOrEmpty covers both a null and an empty Deleted list.
            if (!e.Deleted.IsNullOrEmpty())
            {
                // Only episodes already in the view are candidates, and OfType drops show and
                // season entries.
                var itemsInView = this.itemsView.GetItems(null);
                var itemsToDelete = itemsInView.OfType<EpisodeItemViewModel>()
                        .Where(item => e.Deleted.Any(f => item.FileKey == f.FKFile)).ToList();

                if (itemsToDelete.Any())
                {
                    Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            itemsToDelete.ForEach(item => this.itemsView.RemoveEpisode(item));

                            // Deleted selected item
                            if (this.itemsView.SelectedTVShows.Count > 0 && this.itemsView.SelectedTVShows.First().Count == 0)
                            {
                                // After removals, an empty first selected show is dropped and the
                                // view returns to show level. Otherwise, an empty first selected
                                // season is dropped and the view returns to season level. Only the
                                // first entry of each selection is checked.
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
        /// These suppressions remain in metadata because CODE_ANALYSIS is defined at the top of the
        /// file.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "mediaLibrary")]
        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            MediaLibrary mediaLibrary = sender;

            // A null Added list becomes an empty list, so later Union and Any calls are valid.
            IList<File> addedFiles = e.Added == null ? new List<File>() : e.Added.ToList();

            // For hide/removed file change
            var updateFiles = e.Modified.IsNullOrEmpty()
                ? new List<File>()
                : e.Modified.Where(f => (f.ChangedProperties.Contains("IsHidden") ||
                                         f.ChangedProperties.Contains("StateInternal") ||
                                         f.IsRemovedChanged) &&
                                        !f.IsRemoved).ToList();

            // updateFiles holds modified files whose IsHidden, StateInternal or removed flag
            // changed and that are not removed now. These are treated as additions so they
            // reappear.
            if (updateFiles.Any())
            {
                // Union drops duplicates, so a file that is both added and in the update list is
                // matched once.
                addedFiles = addedFiles.Union(updateFiles).ToList();
            }

            if (addedFiles.Any())
            {
                var allItems = MainQuery(sender).ToList();

                // Files here are matched by PKFile against each item's FileKey.
                var itemsToAdd = allItems.Where(item => addedFiles.Any(file => file.PKFile == item.FileKey)).ToList();

                if (itemsToAdd.Any())
                {
                    Dispatcher.BeginInvoke(
                        new Action(() => itemsToAdd.ForEach(item =>
                        {
                            var episode = (EpisodeItemViewModel)item;
                            this.itemsView.AddEpisode(episode);
                            this.itemsView.CreateMetadata(episode.TVShowKey);
                        })));
                }
            }

            // Deletion considers both lists, because a modified file that became removed must
            // leave the view.
            if (!e.Deleted.IsNullOrEmpty() || !e.Modified.IsNullOrEmpty())
            {
                // Each list is null-checked again inside the predicate because the outer condition
                // can pass on only one of them.
                var itemsInView = this.itemsView.GetItems(null);
                var itemsToDelete = itemsInView.OfType<EpisodeItemViewModel>()
                        .Where(item => (e.Deleted != null && e.Deleted.Any(f => item.FileKey == f.PKFile)) || (e.Modified != null && e.Modified.Any(f =>
                        {
                            // The same change flags as the add filter but with IsRemoved true. A
                            // modified file therefore falls into the add set or the delete set,
                            // never both.
                            if ((f.ChangedProperties.Contains("IsHidden") || f.ChangedProperties.Contains("StateInternal") || f.IsRemovedChanged) && f.IsRemoved)
                            {
                                return item.FileKey == f.PKFile;
                            }
                            return false;
                        }))).ToList();

                if (itemsToDelete.Any())
                {
                    // Removes the episodes on the dispatcher, then runs the same empty-selection
                    // fall-back as the library event handler.
                    Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            itemsToDelete.ForEach(item => this.itemsView.RemoveEpisode(item));

                            // Deleted selected item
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

        #region IDragSource Members

        IList IDragSource.Items
        {
            get
            {
                // The cast requires SelectedItems to implement IList.
                return (IList)SelectedItems;
            }
        }

        #endregion

        /// <summary>
        /// Written by the filter predicates as each match is found. After filtering it holds the
        /// level of the last item that matched, not necessarily the highest level.
        /// </summary>
        public string SearchedLevel { get; set; }

        /// <summary>
        /// Chooses a predicate by view mode, because the collection holds shows, seasons or
        /// episodes depending on the level. Matching is a case-insensitive substring test done by
        /// upper-casing both sides.
        /// </summary>
        protected override void OnSearchStringChanged()
        {
            // Returns without filtering when no items view exists.
            if (this.itemsView == null)
            {
                return;
            }

            if (this.itemsView.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.TVShowView")
            {
                // A show passes if its own Name, Directors or Cast match, or if any season or
                // episode under it matches. The first hit decides SearchedLevel; for example,
                // "smith" matching only an episode's Cast "John Smith" keeps the show and sets
                // EpisodeView.
                this.itemsView.CurrentCollectionView.Filter = item =>
                {
                    TVShowItemViewModel show = (TVShowItemViewModel)item;
                    if (show.Metadata != null)
                    {
                        // Search for metadata
                        if ((show.Metadata.Name != null && show.Metadata.Name.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (show.Metadata.Directors != null && show.Metadata.Directors.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (show.Metadata.Cast != null && show.Metadata.Cast.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())))
                        {
                            this.SearchedLevel = "MediaHub.MediaItemViewMode.Movie.TVShowView";
                            return true;
                        }
                    }
                    // Seasons and episodes are searched only when the show's metadata did not
                    // match.
                    foreach (SeasonItemViewModel season in show.Seasons)
                    {
                        if (season.Metadata != null)
                        {
                            // Search for metadata
                            if ((season.Metadata.Name != null && season.Metadata.Name.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                                (season.Metadata.Directors != null && season.Metadata.Directors.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (season.Metadata.Cast != null && season.Metadata.Cast.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())))
                            {
                                this.SearchedLevel = "MediaHub.MediaItemViewMode.Movie.SeasonView";
                                return true;
                            }
                        }

                        foreach (EpisodeItemViewModel episode in season.Episodes)
                        {
                            // An episode without metadata is never matched, even by RawFileName,
                            // because that test sits inside this null check.
                            if (episode.Metadata != null)
                            {
                                // Search for metadata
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
                // At season level, the season's own fields are tested first, then each episode's,
                // and episode hits report EpisodeView.
                this.itemsView.CurrentCollectionView.Filter = item =>
                {
                    SeasonItemViewModel season = (SeasonItemViewModel)item;
                    if (season.Metadata != null)
                    {
                        // Search for metadata
                        if ((season.Metadata.Name != null && season.Metadata.Name.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (season.Metadata.Directors != null && season.Metadata.Directors.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())) ||
                            (season.Metadata.Cast != null && season.Metadata.Cast.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())))
                        {
                            this.SearchedLevel = "MediaHub.MediaItemViewMode.Movie.SeasonView";
                            return true;
                        }
                    }

                    foreach (EpisodeItemViewModel episode in season.Episodes)
                    {
                        if (episode.Metadata != null)
                        {
                            // Search for metadata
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
                // Any mode other than the two checked above is treated as episode level, so items
                // must be EpisodeItemViewModel here.
                this.itemsView.CurrentCollectionView.Filter = item =>
                {
                    EpisodeItemViewModel episode = (EpisodeItemViewModel)item;
                    if (episode.Metadata != null)
                    {
                        // Search for metadata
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

        #region NonRelease
        public SearchStackControl SearchStackControl
        {
            get
            {
                return this.searchStackControl;
            }
            set
            {
                // The equality check suppresses notification when the value is assigned again
                // unchanged.
                if (value != this.searchStackControl)
                {
                    this.searchStackControl = value;
                    this.ReportPropertyChanged("SearchStackControl");
                }
            }
        }

        /// <summary>
        /// Ending a search switches the stack control to GoBack, clears the filter so every item
        /// shows again, and then lets the base class finish.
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

        /// <summary>
        /// The request is applied through BeginInvoke, so the caller does not wait for it.
        /// </summary>
        public void BeginHandleSearchRequest(ISearchViewModel sender)
        {

            // Push event handler to UI thread for BeginInvoke
            this.BeginInvoke(new Action(() =>
            {
                // The stack control is set to HideSelection before the query is copied from the
                // requesting search view model.
                this.SearchStackControl = SearchStackControl.HideSelection;
                this.SearchQuery = sender.SearchQuery;
            }));
        }


        /// <summary>
        /// The balloon tip is shown on activation only while the IsFirstIntoTVShow setting is still
        /// true.
        /// </summary>
        protected override void OnActivated()
        {
            base.OnActivated();
            if (Properties.Settings.Default.IsFirstIntoTVShow == true)
            {
                this.IsSearchBalloonTipVisible = true;
            }
        }

        /// <summary>
        /// Leaving the view resets the search state, persists IsFirstIntoTVShow as false so the tip
        /// is not shown on later activations, and hides the tip before the base deactivation runs.
        /// </summary>
        protected override void OnDeactivated()
        {
            this.SearchStackControl = SearchStackControl.None;
            this.SearchQuery = string.Empty;
            Properties.Settings.Default.IsFirstIntoTVShow = false;
            Properties.Settings.Default.Save();
            this.IsSearchBalloonTipVisible = false;
            base.OnDeactivated();
        }
        /// <summary>
        /// Closing the balloon also clears the first-visit setting, so the tip stops appearing even
        /// if the view is never deactivated.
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
                    this.ReportPropertyChanged("IsBalloonWindowClosed");
                    // Only a change to closed is saved; setting it back to false leaves the stored
                    // setting unchanged.
                    if(value == true)
                    {
                        Properties.Settings.Default.IsFirstIntoTVShow = false;
                        Properties.Settings.Default.Save();
                    }
                }
            }
        }
        #endregion
    }
}
