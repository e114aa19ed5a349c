/*
 * Fetches online metadata from TMDb for the selected movies or TV shows and lets the user accept
 * the matches they pick. GetMetaDataCommand wraps each selected item in a MovieViewModel and
 * builds a sorted view over those rows. It then opens a non-modal dialog and starts a background
 * task that searches item by item, posting results to the UI thread at the row held in fileIndex.
 * CancelCommand stops that task through the shared cancellation token. AcceptCommand writes the
 * chosen ids into the local media library and starts an update task. Reset closes the dialog and
 * clears the shared state, so the next run starts fresh.
 */
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.FileScannerLib.MovieAndTVShow;
using Ellemex.MediaLibrary;
using Ellemex.Library.DispatcherExtensions;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.SdkLibrary.AttributedModel;
using Elnolin.Dialogs;
using Elnolin.Helper;
using Elnolin.IndexingManager;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;
using System.Threading.Tasks;
using TMDbAPILib.JsonObject.Image;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportViewModel("Movie.MovieAndTVShowInformationViewModel")]
    class MovieAndTVShowInformationViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Same string as the ExportViewModel attribute; GetMetaDataCommand also uses it as the key
        /// for loading the default tile view setting.
        /// </summary>
        public const string ContractName = "Movie.MovieAndTVShowInformationViewModel";
        /// <summary>
        /// Decides how GetMetaDataCommand reads its parameter and which search the worker runs;
        /// only Movie and TVShow trigger a search, the other two values only fill the list.
        /// </summary>
        public enum MetaDataType
        {
            Movie,
            TVShow,
            TVShowSeason,
            TVShowEpisode
        }
        public const string TmdbText = "This product uses the TMDb API but is not endorsed or certified by TMDb.";

        #region private fields
        /// <summary>
        /// Index into itemsSource of the file being fetched now. The worker task increments it
        /// after each file, the UI-thread callbacks read it to pick the row to fill, and Reset sets
        /// it back to 0.
        /// </summary>
        int fileIndex;
        /// <summary>
        /// Guards only the increment and the bound check in the worker loop.
        /// </summary>
        readonly object fileIndexLock = new object();

        /// <summary>
        /// Selection the current run was started with; for Movie and TVShowEpisode it is a deferred
        /// Where query, so each Count() or ToList() applies the offline filter again.
        /// </summary>
        IEnumerable<object> selectedMovieOrTVShowFiles;
        /// <summary>
        /// One MovieViewModel per selected file, in the same order, so fileIndex lines up with the
        /// worker's position in its loop.
        /// </summary>
        ObservableCollection<MovieViewModel> itemsSource;

        bool isRetriving;
        /// <summary>
        /// Set when Cancel is pressed during a run; the next fetch call or the worker's
        /// continuation sees it and calls Reset.
        /// </summary>
        bool isClosing;

        TMDbAPILib.Client.TMDbClient client;
        GetMovieInformationDialog dialog;

        /// <summary>
        /// Set at the start of each per-file fetch, so the remaining-time estimate only measures
        /// time spent on the current file.
        /// </summary>
        DateTime startTime;

        CancellationTokenSource cancelTokenSource;

        /// <summary>
        /// Copied from cancelTokenSource whenever a new source is made; the worker loop, the search
        /// waits and the poster downloads all watch this token.
        /// </summary>
        CancellationToken token;
        int failToGetMoiveInfoCount; //Record the times failed to get movie information from tmdb
        int failToGetTVShowInfoCount; //Record the times failed to get TV Show information from tmdb
        /// <summary>
        /// Number of selected files, counted when the worker starts; the success count sent to
        /// analytics is totalNum minus the matching fail counter.
        /// </summary>
        int totalNum;
        #endregion

        #region public property

        /// <summary>
        /// Exposes the constant as an instance property so the view can bind to the attribution
        /// text.
        /// </summary>
        public string TMDBTEXT
        {
            get { return TmdbText; }
        }

        /// <summary>
        /// Must be set before GetMetaDataCommand runs. The worker, the continuation and
        /// AcceptCommand read it again, so changing it mid-run changes their branch.
        /// </summary>
        public MetaDataType CurrentMetaDataType { get; set; }

        public CancellationTokenSource CancelTokenSource { get { return cancelTokenSource; } }

        public TMDbAPILib.Client.TMDbClient Client { get { return client; } }

        HttpClient httpClient;
        /// <summary>
        /// Created on first use with CustomHttpClientHandler, then reused for every poster download
        /// in this view model.
        /// </summary>
        public HttpClient HttpClient
        {
            get
            {
                if (httpClient == null)
                {
                    httpClient = new HttpClient(new CustomHttpClientHandler()) { MaxResponseContentBufferSize = int.MaxValue };
                }
                return httpClient;
            }
        }

        ICollectionView collectionView;
        public ICollectionView CollectionView { get { return collectionView; } }

        CollectionSortBase collectionSort;
        public CollectionSortBase CollectionSort { get { return collectionSort; } }

        /// <summary>
        /// The getter and setter raise nothing; the fetch methods call ReportPropertyChanged by
        /// name after they update it.
        /// </summary>
        public double TotalProgress { get; set; }

        public TimeSpan TotalRemainTime { get; set; }

        // this flag only for handling getting metadata dialog while click "x", not cancel button
        public bool IsCloseButtonClicked { get; private set; }

        // this flag only for handling not refresh getting metadata dialog after app exit
        public bool IsAppExit { get; set; }

        /// <summary>
        /// Raises change notification only when the value actually changes; Reset writes the field
        /// directly, so it clears the flag without notifying.
        /// </summary>
        public bool IsRetriving
        {
            get
            {
                return isRetriving;
            }
            set
            {
                if (value != isRetriving)
                {
                    isRetriving = value;
                    ReportPropertyChanged("IsRetriving");
                }
            }
        }

        #endregion

        #region Command
        /// <summary>
        /// Starts with a ready token source and a TMDb client for the lower-cased UI culture.
        /// IsCloseButtonClicked starts true, so any close that Reset did not make counts as the x
        /// button.
        /// </summary>
        public MovieAndTVShowInformationViewModel()
        {
            cancelTokenSource = new CancellationTokenSource();
            token = cancelTokenSource.Token;
            client = new TMDbAPILib.Client.TMDbClient(App.UICulture.ToLower(CultureInfo.CurrentCulture), "YOUR_TMDB_API_KEY", true, "api.themoviedb.org");
            IsCloseButtonClicked = true;
        }

        /// <summary>
        /// Restoring the dialog to Normal removes the progress entry. Minimizing it while a run is
        /// active adds the entry.
        /// </summary>
        void dialog_StateChanged(object sender, EventArgs e)
        {
            if (dialog != null)
            {
                if (dialog.WindowState == System.Windows.WindowState.Normal)
                {
                    GetMovieInformationProgressInfoViewModel.Instance.RemoveGetMovieInformationProgressInfo();
                    return;
                }
                else if (dialog.WindowState == System.Windows.WindowState.Minimized && isRetriving)
                {
                    GetMovieInformationProgressInfoViewModel.Instance.AddGetMovieInformationProgressInfo();
                }
            }
        }

        /// <summary>
        /// Each get returns a new command object. CanExecute allows only one dialog at a time and
        /// needs at least one item whose file is online; the parameter must cast to
        /// IEnumerable&lt;IUIMediaItem&gt;.
        /// </summary>
        public ICommand GetMetaDataCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (parameter) => 
                    {
                        return dialog == null && ((IEnumerable<IUIMediaItem>)parameter).Any(item => !item.IsFileOffline);
                    },

                    ExecuteCallback = (parameter) =>
                    {
                        // Reset here because these auto-properties keep the values of the previous
                        // run.
                        TotalProgress = 0;
                        TotalRemainTime = TimeSpan.Zero;

                        if (CurrentMetaDataType == MetaDataType.Movie)
                        {
                            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Manage Movies", "Get movie information from menu" });

                            selectedMovieOrTVShowFiles = ((IEnumerable<IUIMediaItem>)parameter).Where(item => !item.IsFileOffline);

                        }
                        else if (CurrentMetaDataType == MetaDataType.TVShow)
                        {
                            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] { "General", "Manage TV Shows", "Get TV Show information from menu" });

                            // TV shows and seasons are taken without the offline filter.
                            selectedMovieOrTVShowFiles = (IEnumerable<TVShowItemViewModel>)parameter;
                        }
                        else if (CurrentMetaDataType == MetaDataType.TVShowSeason)
                        {
                            selectedMovieOrTVShowFiles = (IEnumerable<SeasonItemViewModel>)parameter;
                        }
                        else if (CurrentMetaDataType == MetaDataType.TVShowEpisode)
                        {
                            selectedMovieOrTVShowFiles = ((IEnumerable<EpisodeItemViewModel>)parameter).Where(item => !item.IsFileOffline);
                        }

                        // Built from the filtered selection in order, so row i matches the i-th
                        // file the worker processes.
                        itemsSource = new ObservableCollection<MovieViewModel>(selectedMovieOrTVShowFiles.Select((file) => new MovieViewModel(file)).ToList());

                        CustomSort customSort =
                            new MovieCustomSort(new SortDescriptionCollection(), null, new SortDescriptionCollection());

                        this.collectionView = new CustomCollectionView(itemsSource, new TitleViewGroupFactory(), customSort, true);

                        // If the default tile setting fails to load, the error is traced and no
                        // new CollectionSort is made for this session; the view still lists the
                        // rows.
                        try
                        {
                            ViewSetting setting = KwikViewHelper.Value.GetSettingDefaultTile(ContractName);
                            this.collectionSort = new CollectionSortBase(setting, this.collectionView, true);
                        }
                        catch (Exception exception)
                        {
                            MHStackTrace.Instance.Trace(exception);
                        }

                        // A new source is made for each run, because a cancelled source cannot be
                        // reused; the old one is disposed first.
                        if (cancelTokenSource != null)
                        {
                            cancelTokenSource.Dispose();
                            cancelTokenSource = null;
                        }
                        cancelTokenSource = new CancellationTokenSource();
                        token = cancelTokenSource.Token;

                        // The token passed to StartNew only prevents the task from starting if it
                        // is already cancelled. Once the task runs, the loop checks the token for
                        // each file, and the waits inside the fetch methods observe it.
                        Task.Factory.StartNew(() =>
                        {
                            client.ClearRequest();

                            App.Current.Dispatcher.Invoke(new Action(() => 
                            {
                                // IsRetriving raises PropertyChanged for the view, so it is set
                                // through the UI dispatcher.
                                IsRetriving = true;
                            }
                            ));

                            failToGetMoiveInfoCount = 0;
                            failToGetTVShowInfoCount = 0;

                            totalNum = selectedMovieOrTVShowFiles.Count();

                            // Iterates a snapshot list. For TVShowSeason and TVShowEpisode no
                            // fetch is made, so the loop only advances fileIndex.
                            foreach (var file in selectedMovieOrTVShowFiles.ToList())
                            {
                                if (token.IsCancellationRequested)
                                {
                                    break;
                                }
                                if (CurrentMetaDataType == MetaDataType.Movie)
                                {
                                    GetMovieInformation((MovieItemViewModel)file);
                                } else if (CurrentMetaDataType == MetaDataType.TVShow)
                                {
                                    GetTVShowInformation((TVShowItemViewModel)file);
                                }
                                // fileIndex moves on only after the fetch method's synchronous
                                // Invoke has filled row fileIndex. Example: with 3 files, rows 0,
                                // 1 and 2 are filled, then fileIndex reaches 3 and the loop
                                // breaks.
                                lock (fileIndexLock)
                                {
                                    fileIndex++;
                                    if (fileIndex >= selectedMovieOrTVShowFiles.Count())
                                    {
                                        break; ;
                                    }
                                }
                            }
                        },
                        token).ContinueWith((x) =>
                        {
                            if (CurrentMetaDataType == MetaDataType.TVShow)
                            {
                                //send GA for TV Show
                                if (failToGetTVShowInfoCount > 0)
                                {
                                    GAnalyticsHelper.TrackLevelTwoEvent("Happend Screen", failToGetTVShowInfoCount,
                                        new string[] { "Get TV Show info from online", "Failed to manually get TV Show info" });
                                }
                                // Successes are the total minus the failures. For example, 10
                                // shows with 3 failures send a failure count of 3 and a success
                                // count of 7.
                                if (totalNum - failToGetTVShowInfoCount > 0)
                                {
                                    GAnalyticsHelper.TrackLevelTwoEvent("Happend Screen", totalNum - failToGetTVShowInfoCount,
                                        new string[] { "Get TV Show info from online", "Manually got metadata for a TV Show" });
                                }
                            }
                            else if (CurrentMetaDataType == MetaDataType.Movie)
                            {
                                //send GA for Movie
                                if (failToGetMoiveInfoCount > 0)
                                {
                                    GAnalyticsHelper.TrackLevelTwoEvent("Happend Screen", failToGetMoiveInfoCount,
                                        new string[] { "Get movie info from online", "Failed to manually get movie info" });
                                }
                                if (totalNum - failToGetMoiveInfoCount > 0)
                                {
                                    GAnalyticsHelper.TrackLevelTwoEvent("Happend Screen", totalNum - failToGetMoiveInfoCount,
                                        new string[] { "Get movie info from online", "Manually got metadata for a movie" });
                                }
                            }
                            // After the app has exited, the UI is no longer touched.
                            if (IsAppExit)
                                return;
                            App.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // If Cancel was pressed during the run, the session is torn down.
                                // Otherwise every row is marked finished and the dialog stays open
                                // so the user can choose matches.
                                if (isClosing)
                                {
                                    Reset();
                                }
                                else
                                {
                                    foreach (var item in itemsSource)
                                    {
                                        item.IsGettingMetadataFinished = true;
                                    }
                                    IsRetriving = false;
                                }
                                // Removed in both cases, so a minimized dialog leaves no stale
                                // progress entry.
                                GetMovieInformationProgressInfoViewModel.Instance.RemoveGetMovieInformationProgressInfo();
                            }));
                        });

                        // Season and episode runs keep an empty title and skip the live guide
                        // call.
                        string title = string.Empty;
                        switch (CurrentMetaDataType)
                        {
                            case MetaDataType.Movie:
                                title = Strings.IDS_GET_MOVIE_INFORMATION;
                                LiveGuideHelper.Instance.Select(
                                    2,
                                    5,
                                    18,
                                    0,
                                    5,
                                    0,
                                    string.Empty,
                                    string.Empty);
                                break;
                            case MetaDataType.TVShow:
                                title = Strings.IDS_GET_TVSHOW_INFORMATION;
                                LiveGuideHelper.Instance.Select(
                                   2,
                                   5,
                                   20,
                                   0,
                                   6,
                                   0,
                                   string.Empty,
                                   string.Empty);
                                break;
                            default:
                                break;
                        }

                        // Shown non-modally, so the worker and the UI keep running. While dialog
                        // is set, GetMetaDataCommand is disabled and Restore and Accept can run.
                        dialog = new GetMovieInformationDialog
                        {
                            Title = title,
                            Owner = App.Current.FindActiveWindow(),
                        };
                        dialog.StateChanged += new EventHandler(dialog_StateChanged);
                        dialog.Show();
                    }
                };
            }
        }

        /// <summary>
        /// Setting the window back to Normal also removes the progress entry, through
        /// dialog_StateChanged.
        /// </summary>
        public ICommand RestoreCommand
        {
            get
            {
                return new GenericCommand
                {     
                    CanExecuteCallback = (parameter) => 
                    {
                        return dialog != null;
                    },

                    ExecuteCallback = (parameter) => 
                    {
                        if (dialog != null)
                        {
                            dialog.WindowState = WindowState.Normal;
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Enabled only once retrieval has ended and no cancel is pending. The library edits run in
        /// the callback given to MediaLibraries.LocalLibrary.BeginInvoke, and the follow-up work is
        /// posted back to the dispatcher.
        /// </summary>
        public ICommand AcceptCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) =>
                    {
                        return dialog != null && !isRetriving && !isClosing;
                    },
                    ExecuteCallback = (a) =>
                    {
                        if (CurrentMetaDataType == MetaDataType.Movie)
                        {
                            LiveGuideHelper.Instance.Select(
                                2,
                                5,
                                19,
                                0,
                                9,
                                0,
                                string.Empty,
                                string.Empty);
                            MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
                            {
                                // Maps each item's existing TMDBId to the id of the chosen match;
                                // an item without a TMDBId has the chosen id written straight into
                                // it instead.
                                IDictionary<string, string> idsMap = new Dictionary<string, string>();
                                // Runs before this loop sets NeedUpdate on the accepted items.
                                MovieAndTVShowDatabaseHelper.ResetMovieNeedUpdate();
                                try
                                {
                                    foreach (var item in itemsSource)
                                    {
                                        // Items still on their Original match are left untouched.
                                        if (item.CurrentMatch != MovieMatchType.Original)
                                        {
                                            OriginalMovieItemViewModel itemOriginalMetaData = item[MovieMatchType.Original] as OriginalMovieItemViewModel;
                                            MovieItemViewModel movieItem = itemOriginalMetaData.MediaItem as MovieItemViewModel;
                                            if (movieItem == null)
                                            {
                                                return;
                                            }
                                            if (itemOriginalMetaData == null)
                                            {
                                                return;
                                            }
                                            //Increase Add Operation
                                            if (!movieItem.Movie.TMDBId.IsNullOrEmpty())
                                            {
                                                // Example: a movie stored with TMDBId 550 whose
                                                // chosen match has Id 680 adds the entry 550 to 680,
                                                // which StartUpdateSelectMovieTask receives.
                                                idsMap[movieItem.Movie.TMDBId] = item.Id.ToString(CultureInfo.InvariantCulture);
                                            }
                                            else
                                            {
                                                movieItem.Movie.TMDBId = item.Id.ToString(CultureInfo.InvariantCulture);
                                            }

                                            movieItem.Movie.NeedUpdate = true;
                                        }
                                    }
                                    // One save covers all edited items.
                                    mediaLibrary.Save();
                                }
                                catch (Exception exception)
                                {
                                    MHStackTrace.Instance.Trace(exception);
                                }
                                // Posted after Save, whether or not Save threw. itemsSource is set
                                // to null first, so Reset skips disposing the rows.
                                this.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    PowerManagementHelper.SetPowerManagementMode();
                                    MediaLibraryIndexingManager.Instance.StartUpdateSelectMovieTask(idsMap);
                                    itemsSource = null;
                                    Reset();
                                }));
                            });
                        }
                        else if (CurrentMetaDataType == MetaDataType.TVShow)
                        {
                            LiveGuideHelper.Instance.Select(
                                2,
                                5,
                                21,
                                0,
                                10,
                                0,
                                string.Empty,
                                string.Empty);
                            // Same flow as the movie branch, but the ids live on the
                            // MovieAndTVShow metadata of each TVShowItemViewModel.
                            MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
                            {
                                IDictionary<string, string> idsMap = new Dictionary<string, string>();
                                MovieAndTVShowDatabaseHelper.ResetTVShowNeedUpdate();
                                try
                                {
                                    foreach (var item in itemsSource)
                                    {
                                        if (item.CurrentMatch != MovieMatchType.Original)
                                        {
                                            OriginalMovieItemViewModel itemOriginalMetaData = item[MovieMatchType.Original] as OriginalMovieItemViewModel;
                                            TVShowItemViewModel tvShowItem = itemOriginalMetaData.MediaItem as TVShowItemViewModel;
                                            if (tvShowItem == null)
                                            {
                                                return;
                                            }
                                            if (itemOriginalMetaData == null)
                                            {
                                                return;
                                            }
                                            MovieAndTVShow movieAndTVShow = tvShowItem.Metadata.Item as MovieAndTVShow;
                                            //Increase Add Operation
                                            if (!movieAndTVShow.TMDBId.IsNullOrEmpty())
                                            {
                                                idsMap[movieAndTVShow.TMDBId] = item.Id.ToString(CultureInfo.InvariantCulture);
                                            }
                                            else
                                            {
                                                movieAndTVShow.TMDBId = item.Id.ToString(CultureInfo.CurrentCulture);
                                            }

                                            movieAndTVShow.NeedUpdate = true;
                                        }
                                    }
                                    mediaLibrary.Save();
                                }
                                catch (Exception exception)
                                {
                                    MHStackTrace.Instance.Trace(exception);
                                }
                                this.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    PowerManagementHelper.SetPowerManagementMode();
                                    MediaLibraryIndexingManager.Instance.StartUpdateSelectTVShowTask(idsMap);
                                    itemsSource = null;
                                    Reset();
                                }));
                            });
                        }
                    }
                };
            }
        }

        /// <summary>
        /// During a run, Cancel stops the token, marks the rows finished and sets isClosing, which
        /// leaves teardown to the next fetch call or the continuation. When no run is active, it
        /// resets at once.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) =>
                    {
                        return !isClosing;
                    },
                    ExecuteCallback = (a) =>
                    {
                        if (isRetriving)
                        {
                            cancelTokenSource.Cancel();
                            FinishRetriving();
                            if (dialog != null)
                            {
                                dialog.IsMinimizeButtonHidden = false;
                            }
                            isClosing = true;
                        }
                        else
                        {
                            Reset();
                        }
                    }
                };
            }
        }
        #endregion
        #region private methods
        /// <summary>
        /// Tears the session down in order: unhooks and closes the dialog, clears the flags and
        /// fileIndex, disposes every row and the sort, then disposes the token source. Only
        /// GetMetaDataCommand makes a new token source, so a new run must start there.
        /// </summary>
        void Reset()
        {
            if (dialog != null)
            {
                dialog.StateChanged -= new EventHandler(dialog_StateChanged);
                // IsCloseButtonClicked is false only while this Close runs, so close handlers can
                // tell this close from the x button.
                IsCloseButtonClicked = false;
                dialog.Close();
                IsCloseButtonClicked = true;
                dialog = null;
            }

            isRetriving = false;
            isClosing = false;
            fileIndex = 0;

            if (!itemsSource.IsNullOrEmpty())
            {
                foreach (var item in itemsSource)
                {
                    item.Dispose();
                }
                itemsSource.Clear();
            }

            itemsSource = null;

            collectionView = null;

            if (collectionSort != null)
            {
                this.collectionSort.Dispose();
                this.collectionSort = null;
            }

            if (CancelTokenSource != null)
            {
                cancelTokenSource.Dispose();
                cancelTokenSource = null;
            }
        }

        /// <summary>
        /// Comparison for List.Sort that puts lower Priority first; equal priorities return 1
        /// instead of 0.
        /// </summary>
        int SortByPriority(TMDbAPILib.JsonObject.Search.SearchBase m1, TMDbAPILib.JsonObject.Search.SearchBase m2)
        {
            if (m1.Priority.CompareTo(m2.Priority) == 0)
                return 1;
            else
                return m1.Priority.CompareTo(m2.Priority);
        }

        /// <summary>
        /// Runs on the worker thread. It searches TMDb by name, blocking until the token is
        /// cancelled, and ranks the results by year. It then downloads one poster and synchronously
        /// posts the matches into row fileIndex on the UI thread.
        /// </summary>
        private void GetMovieInformation(MovieItemViewModel item)
        {
            if (IsAppExit)
            {
                return;
            }
            if (isClosing)
            {
                Reset();
                return;
            }
            startTime = System.DateTime.Now;
            var movies = new TMDbAPILib.JsonObject.Search.SearchContainer<TMDbAPILib.JsonObject.Search.SearchMovie>();
            try
            {
                Task<TMDbAPILib.JsonObject.Search.SearchContainer<TMDbAPILib.JsonObject.Search.SearchMovie>> task = client.SearchMovieAsync(item.Name);
                task.Wait(token);
                movies = task.Result;
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }

            // A failed or cancelled search leaves movies as the empty container made above. A null
            // Results counts as a failure and returns early, so the row is not marked finished.
            if (movies.Results == null)
            {
                failToGetMoiveInfoCount++;
                return;
            }

            // No results also counts as a failure, but the method carries on, so the row is still
            // marked finished below.
            if (movies.Results.Count <= 0)
            {
                failToGetMoiveInfoCount++;
            }

            // Ranking happens only when the file has a year. Example: for year 2010, results from
            // 2009, 2012 and one without a date get priorities 1, 2 and 2010, so the 2009 film
            // sorts first.
            int year = item.Year.IsNullOrEmpty() ? 0 : Convert.ToInt32(item.Year, CultureInfo.InvariantCulture);

            if (year != 0)
            {
                foreach (var result in movies.Results)
                {
                    int result_year = result.ReleaseDate == null ? 0 : result.ReleaseDate.Value.Year;

                    result.Priority = Math.Abs(result_year - year);
                }
                movies.Results.Sort(SortByPriority);
            }

            // Only the first-ranked result's poster is downloaded, at the first logo size, and
            // that one stream is passed with every match.
            Stream CoverImageStream = null;
            if (movies.Results != null && movies.Results.Count > 0)
            {
                try
                {
                    var url = client.GetImageUrl(client.Config.Images.LogoSizes[0], movies.Results.ElementAt(0).PosterPath);
                    Task<byte[]> task = HttpClient.GetByteArrayAsync(url);
                    task.Wait(token);
                    CoverImageStream = new MemoryStream(task.Result);
                }
                catch (Exception exception)
                {
                    MHStackTrace.Instance.Trace(exception);
                }
            }

            // Invoke blocks the worker until this row is filled, so fileIndex cannot move on in
            // between.
            App.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            if (movies.Results != null)
                            {
                                // These checks cover a session that was reset, or rows that ran
                                // out, while the search was running.
                                if (itemsSource == null)
                                    return;
                                if (itemsSource.Count <= 0)
                                    return;

                                if (itemsSource.Count <= fileIndex)
                                    return;
                                var search = itemsSource.ElementAt(fileIndex);
                                foreach (var movieResult in movies.Results)
                                {
                                    // PosterPath is replaced with a full URL at the first poster
                                    // size before the match is added.
                                    movieResult.PosterPath = client.GetImageUrl(client.Config.Images.PosterSizes.FirstOrDefault(), movieResult.PosterPath).ToString();
                                    search.AddOnlineMatch(movieResult, CoverImageStream);
                                }
                            }

                            itemsSource.ElementAt(fileIndex).IsGettingMetadataFinished = true;

                            if (!selectedMovieOrTVShowFiles.IsNullOrEmpty())
                            {
                                // Example: fileIndex 2 of 8 files gives 25, the share finished
                                // before the current file.
                                TotalProgress = (double)fileIndex / (double)selectedMovieOrTVShowFiles.Count() * 100;
                                ReportPropertyChanged("TotalProgress");
                            }

                            double totalMilliseconds = 0;
                            if (startTime != null)
                                totalMilliseconds = (DateTime.Now - startTime).TotalMilliseconds;

                            if (TotalProgress != 0)
                            {
                                // Example: 3000 ms spent on this file at 25% gives 3000 / 25 * 75
                                // = 9000 ms left. On the first file TotalProgress is 0, so the
                                // estimate keeps its previous value.
                                TotalRemainTime = TimeSpan.FromMilliseconds(totalMilliseconds / TotalProgress * (100 - TotalProgress));
                                ReportPropertyChanged("TotalRemainTime");
                            }
                        }
                        catch (Exception exception)
                        {
                            MHStackTrace.Instance.Trace(exception);
                        }
                    }
            ));
        }

        /// <summary>
        /// Same steps as GetMovieInformation, but it searches by the show's metadata name and ranks
        /// by first air date.
        /// </summary>
        private void GetTVShowInformation(TVShowItemViewModel item)
        {
            if (IsAppExit)
                return;
            if (isClosing)
            {
                Reset();
                return;
            }
            startTime = System.DateTime.Now;
            var tvShows = new TMDbAPILib.JsonObject.Search.SearchContainer<TMDbAPILib.JsonObject.Search.SearchTv>();
            try
            {
                Task<TMDbAPILib.JsonObject.Search.SearchContainer<TMDbAPILib.JsonObject.Search.SearchTv>> task = client.SearchTvShowAsync(item.Metadata.Name);
                task.Wait(token);
                tvShows = task.Result;
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
            if (tvShows.Results == null)
            {
                failToGetTVShowInfoCount++;
                return;
            }

            if (tvShows.Results.Count <= 0)
            {
                failToGetTVShowInfoCount++;
            }


            // Example: for year 2015, a show first aired in 2014 gets priority 1 and sorts before
            // one from 2018 with priority 3.
            int year = item.Metadata.Year.IsNullOrEmpty() ? 0 : Convert.ToInt32(item.Metadata.Year, CultureInfo.InvariantCulture);
            if (year != 0)
            {
                foreach (var result in tvShows.Results)
                {
                    int result_year = result.FirstAirDate == null ? 0 : result.FirstAirDate.Value.Year;

                    result.Priority = Math.Abs(result_year - year);
                }
                tvShows.Results.Sort(SortByPriority);
            }

            // As for movies, one poster from the top-ranked show is shared by all matches.
            Stream CoverImageStream = null;
            if (tvShows.Results != null && tvShows.Results.Count > 0)
            {
                try
                {
                    var url = client.GetImageUrl(client.Config.Images.LogoSizes[0], tvShows.Results.ElementAt(0).PosterPath);
                    Task<byte[]> task = HttpClient.GetByteArrayAsync(url);
                    task.Wait(token);
                    CoverImageStream = new MemoryStream(task.Result);
                }
                catch (Exception exception)
                {
                    MHStackTrace.Instance.Trace(exception);
                }
            }

            App.Current.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    if (tvShows.Results != null)
                    {
                        if (itemsSource == null)
                            return;
                        if (itemsSource.Count <= 0)
                            return;

                        if (itemsSource.Count <= fileIndex)
                            return;
                        var search = itemsSource.ElementAt(fileIndex);
                        foreach (var tvShowResult in tvShows.Results)
                        {
                            tvShowResult.PosterPath = client.GetImageUrl(client.Config.Images.PosterSizes.FirstOrDefault(), tvShowResult.PosterPath).ToString();
                            search.AddOnlineMatch(tvShowResult, CoverImageStream);
                        }
                    }

                    // Runs even when Results is empty, so shows with no matches still count as
                    // finished.
                    itemsSource.ElementAt(fileIndex).IsGettingMetadataFinished = true;

                    if (!selectedMovieOrTVShowFiles.IsNullOrEmpty())
                    {
                        TotalProgress = (double)fileIndex / (double)selectedMovieOrTVShowFiles.Count() * 100;
                        ReportPropertyChanged("TotalProgress");
                    }

                    double totalMilliseconds = 0;
                    if (startTime != null)
                        totalMilliseconds = (DateTime.Now - startTime).TotalMilliseconds;

                    if (TotalProgress != 0)
                    {
                        TotalRemainTime = TimeSpan.FromMilliseconds(totalMilliseconds / TotalProgress * (100 - TotalProgress));
                        ReportPropertyChanged("TotalRemainTime");
                    }
                }
                catch (Exception exception)
                {
                    MHStackTrace.Instance.Trace(exception);
                }
            }
            ));
        }

        /// <summary>
        /// Uses Invoke, so the caller waits until the UI thread has marked every row finished and
        /// cleared IsRetriving; nothing happens if the rows are already gone.
        /// </summary>
        private void FinishRetriving()
        {
            App.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (itemsSource != null)
                {
                    foreach (var item in itemsSource)
                    {
                        item.IsGettingMetadataFinished = true;
                    }
                    IsRetriving = false;
                }
            }));
        }
        #endregion
        #region IDisposable members

        /// <summary>
        /// Reset does the teardown whatever the value of disposing. It already disposes
        /// cancelTokenSource, so the second check finds it null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Reset();
            if (cancelTokenSource != null)
            {
                cancelTokenSource.Dispose();
                cancelTokenSource = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
