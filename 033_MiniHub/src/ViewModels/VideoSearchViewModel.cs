/*
 * Drives the video search results page. A search request from another view model is copied in and
 * this view is selected. Population then reports whether results should be shown, and stopping or
 * leaving the search resets the search-stack state. IsCollectionViewLoaded and SearchStackControl
 * are the two bindable values the page reads, and each raises change notification only when its
 * value actually changes. Results are limited to videos, and no collection can be created from
 * this view.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// SearchViewModel for videos, which can create and realize a search in the CollectionView only
    /// </summary>
	[ExportViewModel("MainViewMode.VideoSearch")]
	[Export("ContentType.Video", typeof(ISearchResultViewModel))]
	public class VideoSearchViewModel : VideoBrowsingViewModel, ISearchResultViewModel
    {
        private bool isCollectionViewLoaded;
        private SearchStackControl searchStackControl;

        public bool IsCollectionViewLoaded
        {
            get { return isCollectionViewLoaded; }
            set
            {
                if (isCollectionViewLoaded != value)
                {
                    isCollectionViewLoaded = value;
                    ReportPropertyChanged("IsCollectionViewLoaded");
                }
            }
        }

        public SearchStackControl SearchStackControl
        {
            get { return searchStackControl; }
            set
            {
                if (value != searchStackControl)
                {
                    searchStackControl = value;
                    ReportPropertyChanged("SearchStackControl");
                }
            }
        }

        protected override bool CanCreateCollection
        {
            get { return false; }
        }

        protected override void OnSearchStopped()
        {
            IsCollectionViewLoaded = false;
            // GoBack is set only while a search-stack state is active; after deactivation the
            // state is None and stays None.
            if (SearchStackControl != ViewModels.SearchStackControl.None)
            {
                SearchStackControl = ViewModels.SearchStackControl.GoBack;
            }
            base.OnSearchStopped();
        }

        /// <summary>
        /// Sets SearchStackControl property to None when this view model is deactivated
        /// </summary>
        protected override void OnDeactivated()
        {
            SearchStackControl = ViewModels.SearchStackControl.None;
            SearchQuery = string.Empty;
            base.OnDeactivated();
        }

        /// <summary>
        /// Runs when population finished to set or reset the CollectionView visibility value
        /// </summary>
        protected override void OnPopulationFinished()
        {
            base.OnPopulationFinished();
            // Evaluated after the base call, so the flag reflects the query that was just
            // populated; an empty or null query keeps the collection hidden.
            IsCollectionViewLoaded = !string.IsNullOrEmpty(SearchQuery);
        }

        protected override IEnumerable<MediaKind> MediaKinds
        {
            get { yield return MediaKind.Video; }
        }

        public void BeginHandleSearchRequest(ISearchViewModel sender)
        {
            // Runs later through BeginInvoke. The sender's query is cleared only if switching to
            // the video search view succeeded, so a failed switch keeps the user's text.
            BeginInvoke(() =>
            {
                SearchStackControl = ViewModels.SearchStackControl.HideSelection;
                SearchQuery = sender.SearchQuery;
                if (MainView.TrySelectView("MainViewMode.VideoSearch"))
                {
                    sender.SearchQuery = string.Empty;
                }
            });
        }
    }
}
