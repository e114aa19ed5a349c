/*
 * Groups episodes into shows keyed by TVShowKey, with each show holding its seasons and episodes,
 * and shows one level at a time through CurrentCollectionView. MediaItemViewMode picks the level,
 * and setting it rebuilds the view from the first selected show or season. The matching selection
 * must therefore be set before the mode changes. DefaultAction steps down one level per call, and
 * on the episode level runs the main view's default command. CreateMetadata reads show and season
 * records from the local media library and attaches metadata with a folder per show and per
 * season.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// The TV show items of a TV show view: its episodes as shows, seasons and episodes, and the
    /// level shown (MediaItemViewMode: the shows, the seasons of the first selected show, or the
    /// episodes of the first selected season) with its selection. DefaultAction opens the next
    /// level of the selection; the owner plays episodes.
    /// </summary>
    public class TVShowItemsViewModel : ViewModelBase, ITVShowItemsViewModel
    {
        /// <summary>
        /// The modes are compared with ==, so only these exact strings switch the level. Any other
        /// value shows the list of shows and makes DefaultAction do nothing.
        /// </summary>
        public const string TVShowView = "MediaHub.MediaItemViewMode.Movie.TVShowView";
        public const string SeasonView = "MediaHub.MediaItemViewMode.Movie.SeasonView";
        public const string EpisodeView = "MediaHub.MediaItemViewMode.Movie.EpisodeView";

        private readonly MainViewModelBase owner;
        /// <summary>
        /// The single list of shows owned here. Episodes enter only through AddEpisode and leave
        /// through RemoveEpisode or Clear.
        /// </summary>
        private readonly ObservableCollection<TVShowItemViewModel> shows = new ObservableCollection<TVShowItemViewModel>();
        /// <summary>
        /// The selection lists are never null, because the setters replace null with an empty list.
        /// Count and FirstOrDefault can therefore be used on them without checks.
        /// </summary>
        private IList<TVShowItemViewModel> selectedTVShows = new List<TVShowItemViewModel>();
        private IList<SeasonItemViewModel> selectedSeasons = new List<SeasonItemViewModel>();
        private IList<EpisodeItemViewModel> selectedEpisodes = new List<EpisodeItemViewModel>();
        private string mediaItemViewMode = TVShowView;
        private ICollectionView currentCollectionView;

        public TVShowItemsViewModel(MainViewModelBase owner)
        {
            this.owner = owner;
            // The view starts on the show list, matching the TVShowView starting mode.
            currentCollectionView = CollectionViewSource.GetDefaultView(shows);
        }

        public ICollectionView CurrentCollectionView
        {
            get { return currentCollectionView; }
        }

        public string MediaItemViewMode
        {
            get { return mediaItemViewMode; }
            set
            {
                // The view is rebuilt on every set, even when the value is unchanged.
                mediaItemViewMode = value;
                UpdateCollectionView();
                ReportPropertyChanged("MediaItemViewMode");
            }
        }

        public IList<TVShowItemViewModel> SelectedTVShows
        {
            get { return selectedTVShows; }
        }

        public IList<SeasonItemViewModel> SelectedSeasons
        {
            get { return selectedSeasons; }
        }

        public IList<EpisodeItemViewModel> SelectedEpisodes
        {
            get { return selectedEpisodes; }
        }

        public void SetSelectedTVShows(IList<TVShowItemViewModel> shows)
        {
            // The caller's list is kept by reference, so later edits to it show here. A new
            // selection does not rebuild CurrentCollectionView; only setting MediaItemViewMode
            // does.
            selectedTVShows = shows ?? new List<TVShowItemViewModel>();
            ReportPropertyChanged("SelectedTVShows");
        }

        public void SetSelectedSeasons(IList<SeasonItemViewModel> seasons)
        {
            selectedSeasons = seasons ?? new List<SeasonItemViewModel>();
            ReportPropertyChanged("SelectedSeasons");
        }

        public void SetSelectedEpisodes(IList<EpisodeItemViewModel> episodes)
        {
            selectedEpisodes = episodes ?? new List<EpisodeItemViewModel>();
            ReportPropertyChanged("SelectedEpisodes");
        }

        /// <summary>
        /// Puts the episode under its show (made when the show is new) and season.
        /// </summary>
        public void AddEpisode(EpisodeItemViewModel episode)
        {
            if (episode == null)
                throw new ArgumentNullException("episode");

            // Linear search by key. A show is created only for an unseen key, so each key has one
            // show.
            var show = shows.FirstOrDefault(item => item.Key == episode.TVShowKey);
            if (show == null)
            {
                show = new TVShowItemViewModel { Key = episode.TVShowKey };
                shows.Add(show);
            }

            show.AddEpisode(episode);
        }

        /// <summary>
        /// Takes the episode out; a show left without episodes goes too.
        /// </summary>
        public bool RemoveEpisode(EpisodeItemViewModel episode)
        {
            if (episode == null)
                throw new ArgumentNullException("episode");

            var show = shows.FirstOrDefault(item => item.Key == episode.TVShowKey);
            // False when no show has the episode's key or that show does not hold the episode. In
            // both cases nothing changes.
            if (show == null || !show.RemoveEpisode(episode))
            {
                return false;
            }

            // A show emptied by this removal is dropped from the list.
            if (show.Count == 0)
            {
                shows.Remove(show);
            }

            return true;
        }

        public void Clear()
        {
            shows.Clear();
            // The selections are reset after the shows are cleared, so none of them still points
            // at a removed show. CurrentCollectionView is not rebuilt here.
            SetSelectedTVShows(null);
            SetSelectedSeasons(null);
            SetSelectedEpisodes(null);
        }

        public void CreateMetadata()
        {
            // Iterates a copy, so the loop does not depend on shows staying unchanged while it
            // runs.
            foreach (var show in shows.ToList())
            {
                CreateMetadata(show.Key);
            }
        }

        /// <summary>
        /// Reads the show's and its seasons' information from the library and gives them their
        /// metadata (posters in the show's folder under the application data).
        /// </summary>
        public void CreateMetadata(long pkshow)
        {
            var show = shows.FirstOrDefault(item => item.Key == pkshow);
            if (show == null)
            {
                return;
            }

            // Both lookups happen inside the delegate passed to Invoke. ToList fills the season
            // list before the delegate returns.
            var entities = MediaLibraries.LocalLibrary.Invoke(mediaLibrary => new
            {
                Show = mediaLibrary.Entities.MovieAndTVShow.FirstOrDefault(item => item.PKMovieAndTVShow == pkshow),
                Seasons = mediaLibrary.Entities.TVShowSeason.Where(item => item.FKMovieAndTVShow == pkshow).ToList()
            }, System.Windows.Threading.DispatcherPriority.Normal);

            // When the library has no record, the show and its seasons keep their current
            // metadata.
            if (entities.Show == null)
            {
                return;
            }

            // For pkshow 42 the folder is BaseDirectoryForAppData + "\tvshows\-42\". A season
            // whose PKTVShowSeason is 7 then gets "...\-42\season-7\". The invariant culture keeps
            // the number in plain digits.
            var folder = DefaultSettings.BaseDirectoryForAppData + @"\tvshows\-" + pkshow.ToString(System.Globalization.CultureInfo.InvariantCulture) + @"\";
            show.Metadata = new TVShowMetadata(folder, string.Empty) { Item = entities.Show };
            foreach (var season in show.Seasons)
            {
                // Seasons are matched by name through SameSeason; a season without a matching
                // record keeps its metadata.
                var seasonEntity = entities.Seasons.FirstOrDefault(item => SameSeason(item.Season, season.Name));
                if (seasonEntity != null)
                {
                    season.Metadata = new TVShowMetadata(folder + "season-" + seasonEntity.PKTVShowSeason.ToString(System.Globalization.CultureInfo.InvariantCulture) + @"\", string.Empty) { Item = seasonEntity };
                }
            }
        }

        public IEnumerable<IUIMediaItem> GetItems()
        {
            return GetItems(shows);
        }

        public IEnumerable<IUIMediaItem> GetItems(IEnumerable<TVShowItemViewModel> shows)
        {
            if (shows == null)
                throw new ArgumentNullException("shows");

            // Returns a list made at call time: every episode of each show, in show order.
            return shows.SelectMany(show => show.GetEpisodes()).Cast<IUIMediaItem>().ToList();
        }

        /// <summary>
        /// Opens the next level of the selection: a show's seasons, a season's episodes; on an
        /// episode the owner's default command plays it.
        /// </summary>
        public void DefaultAction()
        {
            // Each call moves down at most one level, and only when the current level has a
            // selection; otherwise nothing happens.
            if (MediaItemViewMode == TVShowView && selectedTVShows.Count > 0)
            {
                MediaItemViewMode = SeasonView;
            }
            else if (MediaItemViewMode == SeasonView && selectedSeasons.Count > 0)
            {
                MediaItemViewMode = EpisodeView;
            }
            else if (MediaItemViewMode == EpisodeView && selectedEpisodes.Count > 0)
            {
                // The command runs only when owner.MainView is a MainViewModel and its
                // DefaultCommand can execute.
                var mainView = owner == null ? null : owner.MainView as MainViewModel;
                if (mainView != null && mainView.DefaultCommand.CanExecute(null))
                {
                    mainView.DefaultCommand.Execute(null);
                }
            }
        }

        public void Dispose()
        {
            Clear();
            GC.SuppressFinalize(this);
        }

        private void UpdateCollectionView()
        {
            // TVShowView, and any unrecognised mode, show the list of shows.
            System.Collections.IEnumerable source = shows;
            if (mediaItemViewMode == SeasonView)
            {
                var show = selectedTVShows.FirstOrDefault();
                // With no selected show, an empty array gives an empty view instead of a null
                // source. The same holds for seasons below.
                source = show == null ? (System.Collections.IEnumerable)new SeasonItemViewModel[0] : show.Seasons;
            }
            else if (mediaItemViewMode == EpisodeView)
            {
                var season = selectedSeasons.FirstOrDefault();
                source = season == null ? (System.Collections.IEnumerable)new EpisodeItemViewModel[0] : season.Episodes;
            }

            // GetDefaultView returns the shared default view for that collection. Sorting or
            // filtering set on it therefore applies to every binding of the same collection.
            currentCollectionView = CollectionViewSource.GetDefaultView(source);
            ReportPropertyChanged("CurrentCollectionView");
        }

        private static bool SameSeason(string first, string second)
        {
            // Leading zeros and case are ignored, so "01" matches "1" and "S2" matches "s2". A
            // null name is treated as empty.
            return string.Equals((first ?? string.Empty).TrimStart('0'), (second ?? string.Empty).TrimStart('0'), StringComparison.OrdinalIgnoreCase);
        }
    }
}
