/*
 * Backs the movie list with a fixed name sort and a case-insensitive text filter. The filter is
 * built whenever the search string changes and is removed when search stops. SearchStackControl
 * tracks the search flow: HideSelection while a forwarded request runs, GoBack after it stops, and
 * None once the view is left. The search balloon tip depends on the persisted IsFirstIntoMovie
 * setting, which is cleared and saved when the view deactivates or the balloon is closed.
 */
namespace MiniHub.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    using MiniHub.Properties;

    using Ellemex.Framework.MediaHome;
    using Ellemex.Framework.MediaHome.Library;
    using Ellemex.Framework.MediaHome.Serializing;

    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Runtime;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// ViewModel für die Videoalbumliste bzw. Album-Detailansicht
    /// </summary>
    [ExportViewModel("MainViewMode.MovieAlbum")]
    public class MovieAlbumViewModel : PlaylistViewModel, ISearchResultViewModel
    {
        #region [  FIELDS  ]

        /// <summary>
        /// Holds the search flow state; it is only changed through the SearchStackControl property,
        /// so each change raises a notification.
        /// </summary>
        SearchStackControl searchStackControl;
        #endregion [  FIELDS  ]

        #region [  OVERRIDES  ]

        protected override string ContentType
        {
            get
            {
                return "ContentType.Movie";
            }
        }

        public override string SearchBalloonTip
        {
            get { return Elnolin.Sdk.Resources.Strings.IDS_MOVIE_SEARCH_TIP; }
        }
        protected override void CreateCollectionView()
        {
            base.CreateCollectionView();

            // Sort descriptions set by the base are cleared first, so the list is ordered by
            // NameLowCase ascending only.
            CurrentCollectionView.SortDescriptions.Clear();
            CurrentCollectionView.SortDescriptions.Add(new SortDescription("NameLowCase", ListSortDirection.Ascending));
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);

            // Da Filme standardmäßig nicht gruppiert werden, springt die Selektion auf das erste Item.
            // Da nicht gewünscht, daher:
            SetSelectedItems(null);
        }
        #endregion [  OVERRIDES  ]

        #region [  CONSTRUCTORS  ]
        /// <summary>
        /// Initializes a new instance of the <see cref="MovieAlbumViewModel" /> class.
        /// </summary>
        public MovieAlbumViewModel() { }
        #endregion [  CONSTRUCTORS  ]

        #region [  METHODS  ]

        protected override void OnSearchStringChanged()
        {
            // Each item is cast to MovieItemViewModel. A row matches if Name, RawFileName,
            // Directors or Cast contains the query, with both sides upper-cased invariantly; for
            // example, Name "Alien" with query "li" compares "ALIEN" with "LI" and matches. Null
            // fields yield null, which the == true check treats as no match.
            CurrentCollectionView.Filter =
                item =>
                {
                    MovieItemViewModel movie = (MovieItemViewModel)item;
                    return movie.Name?.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) == true ||
                           ((LibraryItemViewModel)movie).RawFileName?.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) == true ||
                           movie.Directors?.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) == true ||
                           movie.Cast?.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) == true;
                };
        }

        public SearchStackControl SearchStackControl
        {
            get { return this.searchStackControl; }
            set
            {
                // Setting the same value again raises no change notification.
                if (value != this.searchStackControl) 
                {
                    this.searchStackControl = value;
                    ReportPropertyChanged(nameof(this.SearchStackControl));
                }
            }
        }

        protected override void OnSearchStopped()
        {
            // GoBack replaces only an active state; None stays None, so leaving the view does not
            // trigger a back step.
            if(this.SearchStackControl != SearchStackControl.None)
            {
                this.SearchStackControl = SearchStackControl.GoBack;
            }

            // Clearing the filter shows all movies again before the base handles the stop.
            CurrentCollectionView.Filter = null;

            base.OnSearchStopped();   
        }

        public void BeginHandleSearchRequest(ISearchViewModel sender)
        {
            // Queued through BeginInvoke. The state is set to HideSelection before the sender's
            // query is copied in.
            BeginInvoke(
                new Action(() =>
                {
                    SearchStackControl = SearchStackControl.HideSelection;
                    SearchQuery = sender.SearchQuery;
                }));
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            // The tip shows on every activation until the flag has been cleared.
            if (Settings.Default.IsFirstIntoMovie)
            {
                IsSearchBalloonTipVisible = true;
            }
        }

        protected override void OnDeactivated()
        {
            // Search state and query are reset so that the next activation starts unfiltered.
            SearchStackControl = SearchStackControl.None;
            SearchQuery = string.Empty;

            Settings.Default.IsFirstIntoMovie = false;
            Settings.Default.Save();
            IsSearchBalloonTipVisible = false;
            base.OnDeactivated();
        }

        public override bool IsBalloonWindowClosed
        {
            get { return base.IsBalloonWindowClosed; }
            set
            {
                if (base.IsBalloonWindowClosed != value)
                {
                    base.IsBalloonWindowClosed = value;
                    ReportPropertyChanged(nameof(this.IsBalloonWindowClosed));
                    // Closing the balloon clears the first-visit flag and saves it, so the tip is
                    // not shown again.
                    if (value)
                    {
                        Settings.Default.IsFirstIntoMovie = false;
                        Settings.Default.Save();
                    }
                }
            }
        }
        #endregion [  METHODS  ]
    }
}
