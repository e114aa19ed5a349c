/*
 * Shows the rated smart album for movies, narrowed to items under indexed folders scanned for
 * movies, with a text search over names, file names, directors and cast. The constructor
 * subscribes to the local library's movie and TV show change event, and Dispose(true)
 * unsubscribes, so new movie files are merged into AlbumItems while the view model lives. A search
 * request is marshaled with BeginInvoke, hides the selection and sets SearchQuery;
 * OnSearchStringChanged installs the filter and OnSearchStopped removes it. Star choices and the
 * first-visit flag live in application settings and are saved on each change.
 */
namespace MiniHub.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Ellemex.MediaLibrary;
    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Resources;
    using Elnolin.Sdk.ViewModels;
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Library.Extensions;

    [ExportViewModel("MainViewMode.MovieRatedSmartAlbum")]
    public class MovieRatedSmartAlbumViewModel : PhotoVideoRatedSmartAlbumViewModel, ISearchResultViewModel
    {
        private SearchStackControl searchStackControl;

        public MovieRatedSmartAlbumViewModel()
        {
            MediaLibraries.LocalLibrary.MovieAndTVShowFileChanged += LocalLibrary_MovieAndTVShowFileChanged;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        protected override IQueryable<LibraryItemViewModel> BaseFilter(MediaLibrary mediaLibrary, IQueryable<LibraryItemViewModel> items)
        {
            // Only folders whose scanned media kinds include the movie kind count, and their paths
            // are the prefixes an item's location must start with.
            IEnumerable<string> videoFolders = mediaLibrary.IndexedFolders
                .Where(folder => folder.ScannedMediaKindsStrings.Contains("video/movie"))
                .Select(folder => folder.FolderPath);

            // An item is kept when RawDriveName followed by RawFolderName starts with any of those
            // paths; with no such folder, nothing passes.
            IQueryable<LibraryItemViewModel> filterItems = items.Where(item => videoFolders.Any(folder => (item.RawDriveName + item.RawFolderName).StartsWith(folder)));

            return filterItems;
        }

        /// <summary>
        /// Movie star level and rated stars use their own settings, and each set saves at once, so
        /// the choice survives restarts apart from the photo and default albums.
        /// </summary>
        protected override SmartAlbumStarLevel SmartAlbumStarLevel
        {
            get { return Properties.Settings.Default.SmartMovieAlbumStarLevel; }
            set
            {
                Properties.Settings.Default.SmartMovieAlbumStarLevel = value;
                Properties.Settings.Default.Save();
            }
        }

        protected override int SmartAlbumRatedStars
        {
            get { return Properties.Settings.Default.SmartMovieAlbumRatedStars; }
            set
            {
                Properties.Settings.Default.SmartMovieAlbumRatedStars = value;
                Properties.Settings.Default.Save();
            }
        }

        protected override string ContentType
        {
            get { return "ContentType.Movie"; }
        }

        public override string SearchBalloonTip
        {
            get { return Strings.IDS_MOVIE_SEARCH_TIP; }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposing)
            {
                return;
            }

            MediaLibraries.LocalLibrary.MovieAndTVShowFileChanged -= LocalLibrary_MovieAndTVShowFileChanged;
        }

        private void LocalLibrary_MovieAndTVShowFileChanged(object sender, MovieAndTVShowFileChangedEventArgs e)
        {
            MediaLibrary mediaLibrary = (MediaLibrary)sender;
            // A null or empty Added list yields no items; otherwise the added entries' FKFile keys
            // go through BaseQuery, so only files passing this album's filters are built.
            List<LibraryItemViewModel> movieAlubumItemsToAdd = e.Added.IsNullOrEmpty()
                                                      ? new List<LibraryItemViewModel>()
                                                      : BaseQuery(mediaLibrary, e.Added.Select(f => f.FKFile).ToList()).ToList();

            foreach (var item in movieAlubumItemsToAdd)
            {
                // Items are matched by FileKey, so a file already shown is not added twice.
                if (!AlbumItems.Any(i => i.FileKey == item.FileKey))
                {
                    AlbumItems.Add(item);
                }
            }
        }

        protected override void ResetCollectionWithItems(IEnumerable<LibraryItemViewModel> newItems)
        {
            base.ResetCollectionWithItems(newItems);

            // Clearing first leaves exactly one sort key, ascending NameLowCase, whatever sort the
            // base or an earlier reset left.
            CurrentCollectionView.SortDescriptions.Clear();
            CurrentCollectionView.SortDescriptions.Add(new SortDescription("NameLowCase", ListSortDirection.Ascending));
        }

        protected override void OnSearchStringChanged()
        {         
            // Matching ignores case by upper-casing both sides with the invariant culture, and
            // null fields are skipped. A movie passes if any of the four fields contains the
            // query, so the query smith matches the cast John Smith. Every item is cast to
            // MovieItemViewModel, so an item of another type throws.
            CurrentCollectionView.Filter = item =>
            {
                var movieItem = (MovieItemViewModel)item;
                if ((movieItem.Name != null && movieItem.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                    || (movieItem.RawFileName != null && movieItem.RawFileName.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                    || (movieItem.Directors != null && movieItem.Directors.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant()))
                    || (movieItem.Cast != null && movieItem.Cast.ToUpperInvariant().Contains(this.SearchQuery.ToUpperInvariant())))                
                {
                    return true;
                }

                return false;
            };
        }

        public SearchStackControl SearchStackControl
        {
            get
            {
                return this.searchStackControl;
            }

            set
            {
                if (value != this.searchStackControl)
                {
                    this.searchStackControl = value;
                    ReportPropertyChanged(nameof(SearchStackControl));        
                }
            }
        }

        protected override void OnSearchStopped()
        {
            // A search that was under way asks the view to go back; with None, nothing is
            // requested.
            if (this.SearchStackControl != SearchStackControl.None)
            {
                this.SearchStackControl = SearchStackControl.GoBack;
            }

            CurrentCollectionView.Filter = null;

            base.OnSearchStopped();
        }

        public void BeginHandleSearchRequest(ISearchViewModel sender)
        {
            // The work runs later through BeginInvoke, and the selection is hidden before the
            // query is set.
            this.BeginInvoke(()=>
            {
                this.SearchStackControl = SearchStackControl.HideSelection;
                base.SearchQuery = sender.SearchQuery;
            });
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            // The search tip appears on activation only until the first-visit flag is cleared,
            // either on deactivation or when the balloon is closed.
            if (Properties.Settings.Default.IsFirstIntoMovie)
            {
                IsSearchBalloonTipVisible = true;
            }
        }

        protected override void OnDeactivated()
        {
            // Leaving the view resets the search state, so the next visit starts unfiltered.
            SearchStackControl = SearchStackControl.None;
            this.SearchQuery = string.Empty;

            Properties.Settings.Default.IsFirstIntoMovie = false;
            Properties.Settings.Default.Save();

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
                if (base.IsBalloonWindowClosed != value)
                {
                    base.IsBalloonWindowClosed = value;
                    ReportPropertyChanged(nameof(IsBalloonWindowClosed));
                    // Closing the balloon clears and saves the first-visit flag, so OnActivated
                    // will not show the tip again.
                    if (value == true)
                    {
                        Properties.Settings.Default.IsFirstIntoMovie = false;
                        Properties.Settings.Default.Save();
                    }
                }
            }
        }
    }
}
