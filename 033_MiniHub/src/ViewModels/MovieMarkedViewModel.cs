/*
 * Keeps a list of marked movies in step with the local library, and lets the user search it. The
 * constructor subscribes to the library's movie/TV file-change event, and Dispose removes that
 * handler. The handler appends newly added files that match the base query and are not already
 * listed. The collection view is sorted by lowercase name. Search text becomes a case-insensitive
 * filter, and stopping the search clears it. A first-visit setting shows a search balloon tip
 * until the view is left or the balloon is closed, and the setting is then saved as false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MiniHub.Properties;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    [ExportViewModel("MainViewMode.MovieMarked")]
    public class MovieMarkedViewModel : MarkedViewModel, ISearchResultViewModel
    {
        public MovieMarkedViewModel()
        {
            // The library's event holds a reference to this instance until Dispose removes the
            // handler.
            MediaLibraries.LocalLibrary.MovieAndTVShowFileChanged += LocalLibrary_MovieAndTVShowFileChanged;
        }

        protected override string ContentType => "ContentType.Movie";

        public override string SearchBalloonTip => Strings.IDS_MOVIE_SEARCH_TIP;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // The handler is removed only on an explicit dispose, after the base class has run
                // its own cleanup.
                MediaLibraries.LocalLibrary.MovieAndTVShowFileChanged -= LocalLibrary_MovieAndTVShowFileChanged;
            }
        }

        private void LocalLibrary_MovieAndTVShowFileChanged(object sender, MovieAndTVShowFileChangedEventArgs e)
        {
            var mediaLibrary = (MediaLibrary)sender;
            var query = MainQuery(mediaLibrary);

            // Only the Added collection is read, and its FKFile keys are compared with each item's
            // FileKey.
            var fileKeys = e.Added.Select(f => f.FKFile).ToList();

            // Runs the base query against the library that raised the event and keeps only the
            // items for the added files.
            var changedItems = query.Where(item => fileKeys.Contains(item.FileKey)).ToList();

            var itemsList = (IList)Items;
            foreach (LibraryItemViewModel item in changedItems)
            {
                // Skips files already shown, so a repeated event adds nothing twice. For example,
                // if FileKey 7 is listed and the event adds 7 and 9, only 9 is appended.
                if (!itemsList.OfType<MovieItemViewModel>().Any(i => i.FileKey == item.FileKey))
                {
                    itemsList.Add(item);
                }
            }
        }

        protected override void CreateCollectionView()
        {
            base.CreateCollectionView();
            // Clears the base class's sorts so that ascending lowercase name is the only sort
            // order.
            CurrentCollectionView.SortDescriptions.Clear();
            CurrentCollectionView.SortDescriptions.Add(new SortDescription(nameof(MovieItemViewModel.NameLowCase),
                                                                           ListSortDirection.Ascending));
        }

        protected override void OnSearchStringChanged()
        {
            // A new filter replaces the old one on every change of the search text. A null field
            // counts as no match through the == true check. Both sides are upper-cased, so the
            // query "ring" matches the name "Spring Days".
            CurrentCollectionView.Filter = item =>
            {
                var movieItem = (MovieItemViewModel)item;
                return movieItem.Name?.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) == true
                    || movieItem.RawFileName?.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) == true
                    || movieItem.Directors?.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) == true
                    || movieItem.Cast?.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) == true;
            };
        }

        private SearchStackControl searchStackControl = SearchStackControl.None;

        public SearchStackControl SearchStackControl
        {
            get => searchStackControl;
            set
            {
                // A change is reported only when the value actually differs.
                if (value != searchStackControl)
                {
                    searchStackControl = value;
                    ReportPropertyChanged(nameof(SearchStackControl));
                }
            }
        }
        protected override void OnSearchStopped()
        {
            // A search stack that was active, for example HideSelection after a request, moves to
            // GoBack. None stays None.
            if (SearchStackControl != SearchStackControl.None)
                SearchStackControl = SearchStackControl.GoBack;

            CurrentCollectionView.Filter = null;
            base.OnSearchStopped();
        }

        public void BeginHandleSearchRequest(ISearchViewModel sender)
        {
            // The update is queued through BeginInvoke, not run inline, and the stack state is set
            // before the query.
            BeginInvoke(new Action(() =>
            {
                SearchStackControl = SearchStackControl.HideSelection;
                SearchQuery = sender.SearchQuery;
            }));
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            // The tip is shown on every activation while the first-visit flag is still true.
            if (Settings.Default.IsFirstIntoMovie)
            {
                IsSearchBalloonTipVisible = true;
            }
        }

        protected override void OnDeactivated()
        {
            SearchStackControl = SearchStackControl.None;
            SearchQuery = string.Empty;

            // Leaving the view clears and saves the flag, so the tip appears only during the first
            // visit.
            Settings.Default.IsFirstIntoMovie = false;
            Settings.Default.Save();
            IsSearchBalloonTipVisible = false;

            base.OnDeactivated();
        }

        public override Boolean IsBalloonWindowClosed
        {
            get { return base.IsBalloonWindowClosed; }
            set
            {
                if (base.IsBalloonWindowClosed != value)
                {
                    base.IsBalloonWindowClosed = value;
                    ReportPropertyChanged(nameof(IsBalloonWindowClosed));

                    // Only closing the balloon, which sets the value to true, clears the saved
                    // first-visit flag. Setting it to false does not change the setting.
                    if (value)
                    {
                        Settings.Default.IsFirstIntoMovie = false;
                        Settings.Default.Save();
                    }
                }
            }
        }
    }
}
