/*
 * Presents the TV-show episodes of a rated smart album and keeps them current. Library items are
 * narrowed to those under folders scanned as TV shows and loaded into an items view as episodes.
 * Two local-library change events then add or remove episodes, with the view edits queued on the
 * dispatcher. Search text filters the items view's current collection at show, season or episode
 * level, depending on its view mode. Handlers attached in the constructor are detached in Dispose,
 * and star-level and first-visit flags are saved to application settings.
 */
using Ellemex.Framework.Extensions;
using Ellemex.Framework.MediaLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    [ExportViewModel("MainViewMode.TVShowRatedSmartAlbum")]
    public class TVShowRatedSmartAlbumViewModel : PhotoVideoRatedSmartAlbumViewModel, ITVShowBrowsing, ISearchResultViewModel
    {
        /// <summary>
        /// Holds episodes grouped into shows and seasons, along with the selection and view mode;
        /// it is created in the constructor and disposed in Dispose(true).
        /// </summary>
        private ITVShowItemsViewModel itemsView;
        private SearchStackControl searchStackControl;

        public ITVShowItemsViewModel ItemsView => itemsView;

        public override string SearchBalloonTip => Elnolin.Sdk.Resources.Strings.IDS_TVSHOW_SEARCH_TIP;


        /// <summary>
        /// The handlers tie this instance to the static LocalLibrary until Dispose(true) removes
        /// them.
        /// </summary>
        public TVShowRatedSmartAlbumViewModel()
        {
            itemsView = new TVShowItemsViewModel(this);
            MediaLibraries.LocalLibrary.MovieAndTVShowFileChanged += LibraryAdapter_MovieAndTVShowFileChanged;
            MediaLibraries.LocalLibrary.FilesChanged += LibraryAdapter_FilesChanged;
        }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
      protected override IQueryable<LibraryItemViewModel> BaseFilter(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary,
        IQueryable<LibraryItemViewModel> items)
		{
			// Keeps the paths of indexed folders whose scanned media kinds include "video/tvshow";
			// the query stays deferred until the item query runs.
			var videoFolders = mediaLibrary.IndexedFolders
			   .Where(folder => folder.ScannedMediaKindsStrings.Contains("video/tvshow"))
			   .Select(folder => folder.FolderPath);

			// An item is kept when its drive name plus folder name starts with any kept folder
			// path, e.g. "D:" + "\TV\Show" = "D:\TV\Show" matches folder "D:\TV".
			var result = items.Where(item => videoFolders.Any(folder => (item.RawDriveName + item.RawFolderName).StartsWith(folder)));

			return result;
		}

		#region AlbumStarRating and numbers
		/// <summary>
		/// Each set writes the value to user settings and saves at once, so the value outlives the
		/// session.
		/// </summary>
		protected override SmartAlbumStarLevel SmartAlbumStarLevel {
			get => Properties.Settings.Default.SmartTVShowAlbumStarLevel;
			set {
				Properties.Settings.Default.SmartTVShowAlbumStarLevel = value;
				Properties.Settings.Default.Save();
			}
		}

		protected override int SmartAlbumRatedStars {
			get => Properties.Settings.Default.SmartTVShowAlbumRatedStars;
			set {
				Properties.Settings.Default.SmartTVShowAlbumRatedStars = value;
				Properties.Settings.Default.Save();
			}
		}
		#endregion
		
		protected override string ContentType => "ContentType.TVShow";

		/// <summary>
		/// Base disposal runs first; the event handlers are then detached and the items view is
		/// disposed only on an explicit dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing)
			{
				MediaLibraries.LocalLibrary.MovieAndTVShowFileChanged -= LibraryAdapter_MovieAndTVShowFileChanged;
				MediaLibraries.LocalLibrary.FilesChanged -= LibraryAdapter_FilesChanged;
				itemsView.Dispose();
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		protected override void ResetCollectionWithItems(IEnumerable<LibraryItemViewModel> newItems)
		{
			// Every item is cast to EpisodeItemViewModel, so a non-episode item throws here;
			// metadata is built once after all episodes are added.
			itemsView.Clear();

			foreach (var item in newItems)
			{
				itemsView.AddEpisode((EpisodeItemViewModel) item);
			}

			itemsView.CreateMetadata();
		}

		private void LibraryAdapter_MovieAndTVShowFileChanged(object sender, MovieAndTVShowFileChangedEventArgs e)
		{
			// A null Added list is treated as empty.
			var addedFiles = e.Added == null ? new List<MovieAndTVShowFile>() : e.Added.ToList();

			if (addedFiles.Any())
			{
				// Re-runs the base query over the sender's whole library and keeps items whose
				// FileKey equals an added file's FKFile.
				var allItems = BaseQuery((Ellemex.Framework.MediaLibrary.MediaLibrary) sender).ToList();
				var itemsToAdd = allItems.Where(item => addedFiles.Any(file => file.FKFile == item.FileKey)).ToList();
				if (itemsToAdd.Any())
				{
					// The matching runs on the raising thread, while adding to the view and
					// building metadata for each episode's show are queued on the dispatcher.
					Dispatcher.BeginInvoke(new Action(() => itemsToAdd.ForEach(item =>
					{
						var episodeItem = (EpisodeItemViewModel) item;
						itemsView.AddEpisode(episodeItem);
						itemsView.CreateMetadata(episodeItem.TVShowKey);
					})));
				}
			}

            if (!e.Deleted.IsNullOrEmpty())
			{
				// Deleted episodes are found among the items the view already holds, again matched
				// on FKFile.
				var itemsToDelete = itemsView.GetItems().OfType<EpisodeItemViewModel>()
					.Where(item => e.Deleted.Any(f => item.FileKey == f.FKFile)).ToList();
				if (itemsToDelete.Any())
				{
					Dispatcher.BeginInvoke(new Action(() =>
					{
						itemsToDelete.ForEach(item => itemsView.RemoveEpisode(item));

						// Only the first selected show is checked: once it has no entries left it
						// is dropped and the view returns to shows; otherwise an emptied first
						// selected season sends the view back to seasons.
						if (itemsView.SelectedTVShows.Count > 0 && itemsView.SelectedTVShows.First().Count == 0)
						{
							itemsView.SelectedTVShows.RemoveAt(0);
							itemsView.SetSelectedTVShows(itemsView.SelectedTVShows);
							itemsView.MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.TVShowView";
						}
						else if (itemsView.SelectedSeasons.Count > 0 && itemsView.SelectedSeasons.First().Count == 0)
						{
							itemsView.SelectedSeasons.RemoveAt(0);
							itemsView.SetSelectedSeasons(itemsView.SelectedSeasons);
							itemsView.MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.SeasonView";
						}
					}));
				}
			}
		}

		private void LibraryAdapter_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
		{
			// Besides new files, modified files count as additions when IsHidden, StateInternal or
			// the removed flag changed and the file is not removed now, such as a file that was
			// just unhidden.
			var addedFiles = e.Added == null ? new List<File>() : e.Added.ToList();


			var addedVisibleFiles = e.Modified.IsNullOrEmpty()
				? new List<File>()
				: e.Modified.Where(f => (f.ChangedProperties.Contains("IsHidden") ||
				                         f.ChangedProperties.Contains("StateInternal") || f.IsRemovedChanged) && !f.IsRemoved)
					.ToList();

			// Union drops duplicates when a file is both added and modified.
			if (addedVisibleFiles.Any()) addedFiles = addedFiles.Union(addedVisibleFiles).ToList();

			if (addedFiles.Any())
			{
				// This event's files are matched by PKFile, while the TV-show event uses FKFile.
				var allItems = BaseQuery((Ellemex.Framework.MediaLibrary.MediaLibrary)sender, null).ToList();
				var itemsToAdd = allItems.Where(item => addedFiles.Any(file => file.PKFile == item.FileKey)).ToList();
				if (itemsToAdd.Any())
				{
					Dispatcher.BeginInvoke(new Action(() => itemsToAdd.ForEach(item =>
					{
						var episodeItem = (EpisodeItemViewModel)item;
						itemsView.AddEpisode(episodeItem);
						itemsView.CreateMetadata(episodeItem.TVShowKey);
					})));
				}

			}

			// Removal covers deleted files and modified files whose hidden, state or removed flag
			// changed and that are now removed.
			if (!e.Deleted.IsNullOrEmpty() || !e.Modified.IsNullOrEmpty())
			{
				var itemsToDelete = itemsView.GetItems().OfType<EpisodeItemViewModel>()
					.Where(item => (e.Deleted != null && e.Deleted.Any(f => item.FileKey == f.PKFile)) ||
					               (e.Modified != null && e.Modified.Any(f => (f.ChangedProperties.Contains("IsHidden") || f.ChangedProperties.Contains("StateInternal") || f.IsRemovedChanged) && f.IsRemoved && item.FileKey == f.PKFile))).ToList();
				if (itemsToDelete.Any())
				{
					Dispatcher.BeginInvoke(new Action(() =>
					{
						itemsToDelete.ForEach(item => itemsView.RemoveEpisode(item));

						// The same selection fallback as in the TV-show handler runs after
						// removal.
						if (itemsView.SelectedTVShows.Count > 0 && itemsView.SelectedTVShows.First().Count == 0)
						{
							itemsView.SelectedTVShows.RemoveAt(0);
							itemsView.SetSelectedTVShows(itemsView.SelectedTVShows);
							itemsView.MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.TVShowView";
						}
						else if (itemsView.SelectedSeasons.Count > 0 && itemsView.SelectedSeasons.First().Count == 0)
						{
							itemsView.SelectedSeasons.RemoveAt(0);
							itemsView.SetSelectedSeasons(itemsView.SelectedSeasons);
							itemsView.MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.SeasonView";
						}
					}));
				}
			}
		}

		/// <summary>
		/// Written by the search filter to the level of the item it last matched; since the filter
		/// runs per item, the value follows whichever match was evaluated last.
		/// </summary>
		public string SearchedLevel { get; set; }

		/// <summary>
		/// Picks a filter for the current view mode, with shows for the show view, seasons for the
		/// season view and episodes for any other mode. Matching is a case-insensitive substring
		/// test on upper-cased text, and SearchQuery is read again each time the filter runs.
		/// </summary>
		protected override void OnSearchStringChanged()
		{
			if (itemsView == null)
				return;

			if (itemsView.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.TVShowView")
				itemsView.CurrentCollectionView.Filter = item =>
				{
					var tvShow = (TVShowItemViewModel) item;
					// A show matches on its own name, directors or cast before its seasons are
					// looked at.
					if (tvShow.Metadata != null &&
					    ((tvShow.Metadata.Name != null && tvShow.Metadata.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) ||
					    (tvShow.Metadata.Directors != null && tvShow.Metadata.Directors.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) ||
					    (tvShow.Metadata.Cast != null && tvShow.Metadata.Cast.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))))
					{
						SearchedLevel = "MediaHub.MediaItemViewMode.Movie.TVShowView";
						return true;
					}

					// Seasons and then their episodes are searched in order, and the first hit
					// decides the level and returns.
					foreach (var season in tvShow.Seasons)
					{
						if (season.Metadata != null &&
						    ((season.Metadata.Name != null && season.Metadata.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))  ||
						    (season.Metadata.Directors != null && season.Metadata.Directors.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) ||
						    (season.Metadata.Cast != null && season.Metadata.Cast.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))))
						{
							SearchedLevel = "MediaHub.MediaItemViewMode.Movie.SeasonView";
							return true;
						}

						foreach (var episode in season.Episodes)
						{
							if (episode.Metadata != null &&
							    ((episode.Metadata.Name != null && episode.Metadata.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) ||
							     (episode.RawFileName != null && episode.RawFileName.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) ||
							     (episode.Metadata.Directors != null && episode.Metadata.Directors.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) ||
							     (episode.Metadata.Cast != null && episode.Metadata.Cast.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))))
							{
								SearchedLevel = "MediaHub.MediaItemViewMode.Movie.EpisodeView";
								return true;
							}
						}
					}
					return false;
				};
			else if (itemsView.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.SeasonView")
				itemsView.CurrentCollectionView.Filter = item =>
				{
					// In season view each season is searched, then its episodes.
					var season = (SeasonItemViewModel) item;
					if (season.Metadata != null &&
					    ((season.Metadata.Name != null && season.Metadata.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) ||
					     (season.Metadata.Directors != null && season.Metadata.Directors.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) ||
					     (season.Metadata.Cast != null && season.Metadata.Cast.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))))
					{
						SearchedLevel = "MediaHub.MediaItemViewMode.Movie.SeasonView";
						return true;
					}

					foreach (var episode in season.Episodes)
					{
						if (episode.Metadata != null &&
						    ((episode.Metadata.Name != null && episode.Metadata.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) ||
						     (episode.RawFileName != null && episode.RawFileName.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) ||
						     (episode.Metadata.Directors != null && episode.Metadata.Directors.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) ||
						     (episode.Metadata.Cast != null && episode.Metadata.Cast.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))))
						{
							SearchedLevel = "MediaHub.MediaItemViewMode.Movie.EpisodeView";
							return true;
						}
					}
					return false;
				};
			else
				itemsView.CurrentCollectionView.Filter = item =>
				{
					// In this mode every item is cast to EpisodeItemViewModel.
					var episode = (EpisodeItemViewModel) item;
					if (episode.Metadata != null &&
					    ((episode.Metadata.Name != null && episode.Metadata.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) ||
					     (episode.RawFileName != null && episode.RawFileName.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) ||
					     (episode.Metadata.Directors != null && episode.Metadata.Directors.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) ||
					     (episode.Metadata.Cast != null && episode.Metadata.Cast.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))))
					{
						SearchedLevel = "MediaHub.MediaItemViewMode.Movie.EpisodeView";
						return true;
					}
					return false;
				};
		}

		/// <summary>
		/// A change notice is raised only when the value actually differs.
		/// </summary>
		public SearchStackControl SearchStackControl
		{
			get => searchStackControl;
			set
			{
				if (value != searchStackControl)
				{
					searchStackControl = value;
					ReportPropertyChanged(nameof(SearchStackControl));
				}
			}
		}

		/// <summary>
		/// A search that changed the stack state asks it to go back, and clearing the filter shows
		/// every item again before the base handling runs.
		/// </summary>
		protected override void OnSearchStopped()
		{
			if (SearchStackControl != SearchStackControl.None)
				SearchStackControl = SearchStackControl.GoBack;

			itemsView.CurrentCollectionView.Filter = null;
			base.OnSearchStopped();
		}

		/// <summary>
		/// Work is queued with BeginInvoke; the selection is hidden before the sender's query is
		/// copied into SearchQuery.
		/// </summary>
		public void BeginHandleSearchRequest(ISearchViewModel sender)
		{
			BeginInvoke(new Action(() => {
				SearchStackControl = SearchStackControl.HideSelection;
				SearchQuery = sender.SearchQuery;
			}));
		}

		protected override void OnActivated()
		{
			base.OnActivated();
			// The search tip is shown on activation only while the first-visit flag is still set.
			if (Properties.Settings.Default.IsFirstIntoTVShow)
			{
				IsSearchBalloonTipVisible = true;
			}
		}

		protected override void OnDeactivated()
		{
			// Leaving the view resets the stack state and the query, then clears and saves the
			// first-visit flag so the tip is not shown on later visits.
			SearchStackControl = SearchStackControl.None;
			SearchQuery = string.Empty;
			Properties.Settings.Default.IsFirstIntoTVShow = false;
			Properties.Settings.Default.Save();
			IsSearchBalloonTipVisible = false;
			base.OnDeactivated();
		}

		public override bool IsBalloonWindowClosed
		{
			get => base.IsBalloonWindowClosed;
			set
			{
				// Only a real change is stored and reported; closing the balloon also clears and
				// saves the first-visit flag.
				if (base.IsBalloonWindowClosed != value)
				{
					base.IsBalloonWindowClosed = value;
					ReportPropertyChanged(nameof(IsBalloonWindowClosed));
					if (value)
					{
						Properties.Settings.Default.IsFirstIntoTVShow = false;
						Properties.Settings.Default.Save();
					}
				}
			}
		}

	}
}
