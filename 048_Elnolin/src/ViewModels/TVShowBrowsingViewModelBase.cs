using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Base of the TV show screens (all shows, a watchlist, a smart album): the library's TV show
    /// episodes of the screen as shows, seasons and episodes, the level shown (MediaItemViewMode:
    /// the shows, the seasons of the selected show, or the episodes of the selected season) with
    /// its selection, the filter (online information or not) and sort choices, and hiding files
    /// that are offline. A subclass narrows the episodes (BaseFilter) and keeps its filter and sort
    /// mode.
    /// </summary>
    public abstract class TVShowBrowsingViewModelBase : MainViewModelBase, ITVShowBrowsingViewModel
    {
        private const string TVShowView = "MediaHub.MediaItemViewMode.Movie.TVShowView";
        private const string SeasonView = "MediaHub.MediaItemViewMode.Movie.SeasonView";
        private const string EpisodeView = "MediaHub.MediaItemViewMode.Movie.EpisodeView";

        private static readonly MovieAndTVShowFilterModes[] rawFilterModes = { MovieAndTVShowFilterModes.All, MovieAndTVShowFilterModes.WithOnline, MovieAndTVShowFilterModes.WithoutOnline };

        private readonly ObservableCollection<TVShowItemViewModel> shows = new ObservableCollection<TVShowItemViewModel>();
        private readonly ICoreSettings coreSettings = CompositionHelper.Default.Container.GetExportedValue<ICoreSettings>();
        private IList<TVShowItemViewModel> selectedTVShows = new List<TVShowItemViewModel>();
        private IList<SeasonItemViewModel> selectedSeasons = new List<SeasonItemViewModel>();
        private IList<EpisodeItemViewModel> selectedEpisodes = new List<EpisodeItemViewModel>();
        private List<IUIMediaItem> selectedItems = new List<IUIMediaItem>();
        private string mediaItemViewMode = TVShowView;
        private ICollectionView currentCollectionView;
        private ICollectionView itemsSortingModes;
        private ICollectionView filteringModes;
        private int itemsCount;

        protected TVShowBrowsingViewModelBase()
        {
            currentCollectionView = CollectionViewSource.GetDefaultView(shows);
            HideOfflineFiles = coreSettings.HideOfflineFiles;
            coreSettings.PropertyChanged += CoreSettings_PropertyChanged;
        }

        /// <summary>
        /// The filter of the screen (whether shows with online information are shown).
        /// </summary>
        protected abstract MovieAndTVShowFilterModes CurrentFilterMode { get; set; }

        /// <summary>
        /// The sort mode of the screen; setting it sorts the shown items.
        /// </summary>
        public abstract ItemSortMode CurrentSortMode { get; set; }

        /// <summary>
        /// Whether files that are offline are left out (the library's setting).
        /// </summary>
        protected bool HideOfflineFiles { get; private set; }

        public string MediaItemViewMode
        {
            get { return mediaItemViewMode; }
            set
            {
                if (mediaItemViewMode != value)
                {
                    mediaItemViewMode = value;
                    UpdateCurrentCollectionView();
                    ReportPropertyChanged("MediaItemViewMode");
                }
            }
        }

        /// <summary>
        /// The shows, seasons or episodes of the level shown.
        /// </summary>
        public ICollectionView CurrentCollectionView
        {
            get { return currentCollectionView; }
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

        /// <summary>
        /// The episodes that the selection of the level shown covers.
        /// </summary>
        public List<IUIMediaItem> SelectedItems
        {
            get { return selectedItems; }
        }

        /// <summary>
        /// The number of episodes of the screen.
        /// </summary>
        public int ItemsCount
        {
            get { return itemsCount; }
            set
            {
                if (itemsCount != value)
                {
                    itemsCount = value;
                    ReportPropertyChanged("ItemsCount");
                }
            }
        }

        /// <summary>
        /// The sort modes to choose from; choosing one sets <see cref="CurrentSortMode"/>.
        /// </summary>
        public ICollectionView ItemsSortingModes
        {
            get
            {
                if (itemsSortingModes == null)
                {
                    itemsSortingModes = CollectionViewSource.GetDefaultView(Enum.GetValues(typeof(ItemSortMode)).Cast<ItemSortMode>().Distinct().ToList());
                    itemsSortingModes.MoveCurrentTo(CurrentSortMode);
                    itemsSortingModes.CurrentChanged += (sender, e) =>
                    {
                        if (itemsSortingModes.CurrentItem is ItemSortMode mode && mode != CurrentSortMode)
                        {
                            CurrentSortMode = mode;
                        }
                    };
                }

                return itemsSortingModes;
            }
        }

        /// <summary>
        /// The filters to choose from; choosing one sets the screen's filter and reads the episodes
        /// again.
        /// </summary>
        public ICollectionView FilteringModes
        {
            get
            {
                if (filteringModes == null)
                {
                    filteringModes = CollectionViewSource.GetDefaultView(rawFilterModes);
                    filteringModes.MoveCurrentTo(CurrentFilterMode);
                    filteringModes.CurrentChanged += (sender, e) =>
                    {
                        if (filteringModes.CurrentItem is MovieAndTVShowFilterModes mode && mode != CurrentFilterMode)
                        {
                            CurrentFilterMode = mode;
                            LibraryAdapter.BeginInvoke(mediaLibrary => CreateCollectionView(mediaLibrary));
                        }
                    };
                }

                return filteringModes;
            }
        }

        public void SetSelectedTVShows(IList<TVShowItemViewModel> value)
        {
            selectedTVShows = value ?? new List<TVShowItemViewModel>();
            ReportPropertyChanged("SelectedTVShows");
            SetSelection(GetItems(selectedTVShows).ToList());
        }

        public void SetSelectedSeasons(IList<SeasonItemViewModel> value)
        {
            selectedSeasons = value ?? new List<SeasonItemViewModel>();
            ReportPropertyChanged("SelectedSeasons");
            SetSelection(selectedSeasons.SelectMany(season => season.GetEpisodes()).Cast<IUIMediaItem>().ToList());
        }

        public void SetSelectedEpisodes(IList<EpisodeItemViewModel> value)
        {
            selectedEpisodes = value ?? new List<EpisodeItemViewModel>();
            ReportPropertyChanged("SelectedEpisodes");
            SetSelection(selectedEpisodes.Cast<IUIMediaItem>().ToList());
        }

        /// <summary>
        /// Sets the selected episodes; an empty list also clears the show, season and episode
        /// selections.
        /// </summary>
        public void SetSelectedItems(IList<IUIMediaItem> value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (value.Count == 0)
            {
                selectedTVShows = new List<TVShowItemViewModel>();
                selectedSeasons = new List<SeasonItemViewModel>();
                selectedEpisodes = new List<EpisodeItemViewModel>();
                ReportPropertyChanged("SelectedTVShows", "SelectedSeasons", "SelectedEpisodes");
            }

            SetSelection(value);
        }

        /// <summary>
        /// Opens the next level of the selection: a show's seasons, a season's episodes; on
        /// episodes the screen's default command plays them.
        /// </summary>
        public void DefaultAction()
        {
            if (mediaItemViewMode == TVShowView && selectedTVShows.Count > 0)
            {
                MediaItemViewMode = SeasonView;
            }
            else if (mediaItemViewMode == SeasonView && selectedSeasons.Count > 0)
            {
                MediaItemViewMode = EpisodeView;
            }
            else if (mediaItemViewMode == EpisodeView && selectedEpisodes.Count > 0)
            {
                var command = DefaultActionCommand;
                if (command != null && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
        }

        /// <summary>
        /// Puts the episode under its show (made when the show is new) and season.
        /// </summary>
        public void AddEpisode(EpisodeItemViewModel episode)
        {
            if (episode == null)
            {
                throw new ArgumentNullException("episode");
            }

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
        public void RemoveEpisode(EpisodeItemViewModel episode)
        {
            if (episode == null)
            {
                return;
            }

            var show = shows.FirstOrDefault(item => item.Key == episode.TVShowKey);
            if (show != null && show.RemoveEpisode(episode) && show.Count == 0)
            {
                shows.Remove(show);
            }
        }

        /// <summary>
        /// The episodes of the given shows; of all shows of the screen when none are given.
        /// </summary>
        public IEnumerable<IUIMediaItem> GetItems(IEnumerable<TVShowItemViewModel> selectedShows = null)
        {
            return (selectedShows ?? shows).SelectMany(show => show.GetEpisodes()).Cast<IUIMediaItem>().ToList();
        }

        /// <summary>
        /// Reads the show's and its seasons' information from the library and gives them their
        /// metadata (posters in the show's folder under the application data).
        /// </summary>
        public void CreateMetadata(long tvShowKey)
        {
            var show = shows.FirstOrDefault(item => item.Key == tvShowKey);
            if (show == null)
            {
                return;
            }

            var entities = LibraryAdapter.Invoke(mediaLibrary => new
            {
                Show = mediaLibrary.Entities.MovieAndTVShow.FirstOrDefault(item => item.PKMovieAndTVShow == tvShowKey),
                Seasons = mediaLibrary.Entities.TVShowSeason.Where(item => item.FKMovieAndTVShow == tvShowKey).ToList()
            }, System.Windows.Threading.DispatcherPriority.Normal);

            if (entities.Show == null)
            {
                return;
            }

            var folder = DefaultSettings.BaseDirectoryForAppData + @"\tvshows\-" + tvShowKey.ToString(System.Globalization.CultureInfo.InvariantCulture) + @"\";
            show.Metadata = new TVShowMetadata(folder, string.Empty) { Item = entities.Show };
            foreach (var season in show.Seasons)
            {
                var seasonEntity = entities.Seasons.FirstOrDefault(item => string.Equals((item.Season ?? string.Empty).Trim(), (season.Name ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase));
                if (seasonEntity != null)
                {
                    season.Metadata = new TVShowMetadata(folder + "season-" + seasonEntity.PKTVShowSeason.ToString(System.Globalization.CultureInfo.InvariantCulture) + @"\", string.Empty) { Item = seasonEntity };
                }
            }
        }

        /// <summary>
        /// The library's TV show episodes as item view models, with their show, season and episode.
        /// </summary>
        protected IQueryable<EpisodeItemViewModel> BaseQuery(Entities entities)
        {
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }

            return from file in entities.File
                   join showFile in entities.MovieAndTVShowFile on file.PKFile equals showFile.FKFile
                   join show in entities.MovieAndTVShow on showFile.FKMovieAndTVShow equals show.PKMovieAndTVShow
                   join folder in entities.Folder on file.FKFolder equals folder.PKFolder
                   join drive in entities.Drive on folder.FKDrive equals drive.PKDrive
                   select new EpisodeItemViewModel
                   {
                       FileKey = file.PKFile,
                       RawFileName = file.FileName,
                       RawFolderName = folder.FolderName,
                       RawDriveName = drive.DriveName,
                       Extension = file.Extension,
                       FileSize = file.FileSize,
                       FileCreationTime = file.FileCreationTime,
                       FileModificationTime = file.FileModificationTime,
                       MediaKindString = file.MediaKindString,
                       MimeType = file.MimeType,
                       ItemImportTime = file.ItemImportTime,
                       ItemCreationTime = file.ItemCreationTime,
                       Title = file.Title,
                       Genre = file.Genre,
                       Comment = file.Comment,
                       Rating = file.Rating,
                       ProductionYear = file.ProductionYear,
                       RawDuration = file.Duration,
                       Width = file.Width,
                       Height = file.Height,
                       FileAttributes = file.FileAttributes,
                       IsFileOffline = (file.FileAttributes & (int)System.IO.FileAttributes.Offline) != 0,
                       IsMarked = file.IsEdited != 0,
                       ThumbnailState = (ThumbnailState)file.ThumbnailStateInternal,
                       LastPlayedTime = file.LastPlayedTime,
                       TVShowKey = show.PKMovieAndTVShow,
                       TVShowTMDBId = show.TMDBId,
                       Season = showFile.Season,
                       Episode = showFile.Episode,
                       DateReleased = show.DateReleased,
                   };
        }

        /// <summary>
        /// Narrows the episodes to those of the screen; by default the files that are offline are
        /// left out when the library hides them.
        /// </summary>
        protected virtual IQueryable<EpisodeItemViewModel> BaseFilter(MediaLibrary mediaLibrary, IQueryable<EpisodeItemViewModel> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            return HideOfflineFiles ? items.Where(item => !item.IsFileOffline) : items;
        }

        /// <summary>
        /// Called when the library's hiding of offline files changed: reads the episodes again.
        /// </summary>
        protected virtual void RefreshOfflineFilesChanged()
        {
            LibraryAdapter.BeginInvoke(mediaLibrary => CreateCollectionView(mediaLibrary));
        }

        /// <summary>
        /// Reads the screen's episodes on the library's thread and shows them (grouped as shows)
        /// on the UI thread, sorted by the screen's sort mode.
        /// </summary>
        protected void CreateCollectionView(MediaLibrary mediaLibrary)
        {
            if (mediaLibrary == null)
            {
                throw new ArgumentNullException("mediaLibrary");
            }

            var episodes = BaseFilter(mediaLibrary, BaseQuery(mediaLibrary.Entities)).ToList();
            Dispatcher.BeginInvoke(new Action(() =>
            {
                shows.Clear();
                foreach (var episode in episodes)
                {
                    AddEpisode(episode);
                }

                foreach (var showKey in shows.Select(show => show.Key).ToList())
                {
                    CreateMetadata(showKey);
                }

                ItemsCount = episodes.Count;
                selectedTVShows = new List<TVShowItemViewModel>();
                selectedSeasons = new List<SeasonItemViewModel>();
                selectedEpisodes = new List<EpisodeItemViewModel>();
                mediaItemViewMode = TVShowView;
                UpdateCurrentCollectionView();
                ReportPropertyChanged("MediaItemViewMode", "SelectedTVShows", "SelectedSeasons", "SelectedEpisodes");
                SetSelection(EmptyItemsList);
                IsLoading = false;
            }));
        }

        /// <summary>
        /// Sorts the items of the level shown by the screen's sort mode.
        /// </summary>
        protected void Sort()
        {
            if (currentCollectionView == null)
            {
                return;
            }

            using (currentCollectionView.DeferRefresh())
            {
                currentCollectionView.SortDescriptions.Clear();
                switch (CurrentSortMode)
                {
                    case ItemSortMode.Name:
                    case ItemSortMode.FileName:
                        currentCollectionView.SortDescriptions.Add(new SortDescription(mediaItemViewMode == EpisodeView ? "RawFileName" : "Name", ListSortDirection.Ascending));
                        break;
                    case ItemSortMode.Date:
                        currentCollectionView.SortDescriptions.Add(new SortDescription(mediaItemViewMode == EpisodeView ? "ItemImportTime" : "Metadata.DateReleasedSort", ListSortDirection.Descending));
                        break;
                    case ItemSortMode.Rating:
                        currentCollectionView.SortDescriptions.Add(new SortDescription(mediaItemViewMode == EpisodeView ? "Rating" : "Metadata.MovieRatingSort", ListSortDirection.Descending));
                        break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                coreSettings.PropertyChanged -= CoreSettings_PropertyChanged;
            }

            base.Dispose(disposing);
        }

        private void SetSelection(IList<IUIMediaItem> value)
        {
            selectedItems = new List<IUIMediaItem>(value);
            ReportPropertyChanged("SelectedItems");
        }

        private void UpdateCurrentCollectionView()
        {
            System.Collections.IEnumerable source = shows;
            if (mediaItemViewMode == SeasonView)
            {
                var show = selectedTVShows.FirstOrDefault();
                source = show == null ? (System.Collections.IEnumerable)new SeasonItemViewModel[0] : show.Seasons;
            }
            else if (mediaItemViewMode == EpisodeView)
            {
                var season = selectedSeasons.FirstOrDefault();
                source = season == null ? (System.Collections.IEnumerable)new EpisodeItemViewModel[0] : season.Episodes;
            }

            currentCollectionView = CollectionViewSource.GetDefaultView(source);
            Sort();
            ReportPropertyChanged("CurrentCollectionView");
        }

        private void CoreSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HideOfflineFiles" && HideOfflineFiles != coreSettings.HideOfflineFiles)
            {
                HideOfflineFiles = coreSettings.HideOfflineFiles;
                RefreshOfflineFilesChanged();
            }
        }
    }
}
