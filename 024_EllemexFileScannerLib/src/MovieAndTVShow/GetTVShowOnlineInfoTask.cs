/*
 * Looks up TV shows from the local media library on TMDb and writes the online details, posters
 * and episode stills back into the library. The base task calls ProcessChunk again and again, and
 * it runs whichever step activeSubTask holds: QueryFiles loads the show list once and hands out
 * slices of chunkSize shows, and ProcessFiles searches each show online, picks a result and passes
 * the details to ProcessTVShow, ProcessSeason and ProcessEpisode. Those methods download images
 * into folders under CoverImageSaveFolderPathBase and change library entities through
 * MediaLibraries.LocalLibrary, mostly with BeginInvoke, so those writes run after the calling code
 * has moved on. A shared CancellationTokenSource ends pending waits once IsCanceled is set, and
 * progress is reported through a static event.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Extensions;
using Ellemex.Framework.Toolkit;
using Ellemex.MediaLibrary;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using TMDbAPILib.JsonObject.Search;
using TMDbAPILib.JsonObject.TvShows;
using TMDbAPILib.TMDbAPIHelper;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    /// <summary>
    /// State is kept in instance fields between ProcessChunk calls, so one instance makes one pass
    /// over the show list; the name cache and the counters are never cleared.
    /// </summary>
    public class GetTVShowOnlineInfoTask : Ellemex.Framework.SmmBasics.Task
    {
        /// <summary>
        /// Root folder for downloaded images: show posters go to "&lt;base&gt;&lt;show id&gt;\",
        /// season posters to "&lt;base&gt;&lt;show id&gt;\&lt;season id&gt;\", episode stills to
        /// "&lt;base&gt;&lt;fileNamePart&gt;\"; the "&lt;base&gt;-&lt;PK&gt;..." folders are only
        /// cleaned, never written.
        /// </summary>
        private readonly String CoverImageSaveFolderPathBase = DefaultSettings.BaseDirectoryForAppData + "\\tvshows\\";

        /// <summary>
        /// get details of getting information from online
        /// </summary>
        public static event EventHandler<GetOnlineMovieAndTVShowInfoEventArgs> GetOnlineTVShowInfoProgressChanged;

        /// <summary>
        /// The three counters only grow during a pass: found by the first name search, found after
        /// an empty first search, and not found or not answered.
        /// </summary>
        public int GetDataByFileNameCount
        {
            get { return this.getDataByFileNameCount; }
        }

        public int GetDataByFolderNameCount
        {
            get { return this.getDataByFolderNameCount; }
        }

        public int FailToGetDataByFolderNameCount
        {
            get { return this.failToGetDataByFolderNameCount; }
        }

        /// <summary>
        /// Key = TVShow Name
        /// </summary>
        private Dictionary<string, TvShow> TMDbTVShows = new Dictionary<string, TvShow>();

        /// <summary>
        /// Get online information about get the data by  filename
        /// </summary>
        private int getDataByFileNameCount;

        /// <summary>
        /// Get online information about get the data by folder name
        /// </summary>
        private int getDataByFolderNameCount;

        /// <summary>
        /// Get online information about get the data by folder name failed
        /// </summary>
        private int failToGetDataByFolderNameCount;

        /// <summary>
        /// Written to a show's TMDBId when every search fails, so later passes skip that show
        /// because its TMDBId is no longer empty.
        /// </summary>
        private const String UNDEFINEID = "-1";
        private const int UNDEFINEINTID = -1;

        /// <summary>
        /// Caps the poster URLs gathered per show or season, and sets how many files the cleanup of
        /// the "&lt;base&gt;-&lt;PK&gt;" folders keeps.
        /// </summary>
        private const int MAXIMAGENUM = 10;
        private const int defaultSeason = 1;
        /// <summary>
        /// Used both for the slice QueryFiles cuts from restItems and for the number of items
        /// ProcessFiles pulls from the enumerator.
        /// </summary>
        private int chunkSize = 9;
        /// <summary>
        /// totalCount is the full list size; restCount is how many shows were left before the
        /// current slice was taken; both only feed the progress event.
        /// </summary>
        private int totalCount;
        private int restCount;

        /// <summary>
        /// Every network wait passes this token, so canceling it makes a pending Wait throw
        /// OperationCanceledException.
        /// </summary>
        private CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
        /// <summary>
        /// One client is shared by all image downloads of this task and is released in Dispose.
        /// </summary>
        private HttpClient httpClient = new HttpClient(new SimpleHttpClientHandler());

        private const String DIRECTOR = "Director";
        private const String WRITER = "Writer";
        /// <summary>
        /// Step to run on the next ProcessChunk call: QueryFiles and ProcessFiles hand over to each
        /// other, and null ends the task.
        /// </summary>
        private Action activeSubTask;
        /// <summary>
        /// Enumerator over the current slice; QueryFiles disposes the old one before creating a new
        /// one.
        /// </summary>
        private IEnumerator<MovieAndTVShowInfo> itemEnumerator;
        /// <summary>
        /// Shows not yet sliced; set to null after a slice shorter than chunkSize, which marks the
        /// end of the list.
        /// </summary>
        private IList<MovieAndTVShowInfo> restItems;
        /// <summary>
        /// Full list loaded once; besides slicing, ProcessFiles searches it for another show with
        /// the same original title.
        /// </summary>
        private IList<MovieAndTVShowInfo> allFilesToProcess;
        private IList<MovieAndTVShowInfo> filesToProcess;
        /// <summary>
        /// Snapshot of all season entities taken with the first load; the merge step moves seasons
        /// found in this list.
        /// </summary>
        private IList<TVShowSeason> allSeasons;
        private bool isCanceled = false;

        public GetTVShowOnlineInfoTask()
            : base(TaskPriority.Low)
        {
            // The first ProcessChunk call loads the show list.
            activeSubTask = QueryFiles;
        }

        public Boolean IsCanceled
        {
            get
            {
                return this.isCanceled;
            }

            // Setting true cancels the shared token; setting false only clears the flag, because a
            // canceled CancellationTokenSource stays canceled.
            set
            {
                if (value)
                {
                    cancelTokenSource.Cancel();
                }

                this.isCanceled = value;
            }
        }

        /// <summary>
        /// override the OnTaskStarted
        /// </summary>
        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();
        }

        /// <summary>
        /// OnTaskCompleted
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void OnTaskCompleted()
        {
            // An exception from the base completion handler is traced and not passed on.
            try
            {
                base.OnTaskCompleted();
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Cuts the next slice of shows and switches to ProcessFiles, or sets activeSubTask to null
        /// when no shows are left, which ends the task.
        /// </summary>
        private void QueryFiles()
        {
            // The lambda runs on the library through Invoke, and the code after it reads the
            // fields the lambda sets.
            MediaLibraries.LocalLibrary.Invoke(
                mediaLibrary =>
                {
                    // The list is loaded only on the first call; if Entities is null nothing is
                    // loaded, restItems stays null and the task ends below.
                    if (allFilesToProcess == null)
                    {
                        if (mediaLibrary.Entities == null)
                        {
                            return;
                        }

                        allFilesToProcess = MovieAndTVShowDatabaseHelper.GetTVShowFromDatabase();
                        totalCount = allFilesToProcess.Count;
                        restItems = allFilesToProcess;
                        // Seasons are copied into a list now, so the merge step later works on
                        // this snapshot.
                        allSeasons = mediaLibrary.Entities.TVShowSeason.ToList();
                    }

                    return;
                },
                DispatcherPriority.Normal);

            if (restItems != null)
            {
                // Example with 20 shows: the first call takes 9 with restCount 20 and keeps 11;
                // the second takes 9 with restCount 11 and keeps 2; the third takes 2 with
                // restCount 2 and sets restItems to null; the fourth finds nothing and ends.
                filesToProcess = restItems.Take(chunkSize).ToList();
                restCount =  restItems.Count;
                // A full slice keeps the remainder, even an empty one; with exactly 18 shows the
                // third call gets an empty slice and ends the task there.
                restItems = filesToProcess.Count == chunkSize ? restItems.Skip(chunkSize).ToList() : null;
            }
            else
            {
                restCount = 0;
                filesToProcess = null;
            }            

            // An empty or null slice ends the task, because ProcessChunk then returns false.
            if (filesToProcess.IsNullOrEmpty())
            {
                activeSubTask = null;
                return;
            }

            if (!filesToProcess.Any())
            {
                activeSubTask = null;
                return;
            }

            // The enumerator from the previous slice is disposed before it is replaced.
            if (itemEnumerator != null)
            {
                itemEnumerator.Dispose();
            }

            itemEnumerator = filesToProcess.GetEnumerator();
            activeSubTask = ProcessFiles;
        }

        /// <summary>
        /// Orders search results by ascending Priority, so the smallest year distance comes first;
        /// equal priorities return 1 instead of 0.
        /// </summary>
        private int SortByPriority(SearchTv m1, SearchTv m2)
        {
            if (m1.Priority.CompareTo(m2.Priority) == 0)
            {
                return 1;
            }

            return m1.Priority.CompareTo(m2.Priority);
        }

        [SuppressMessage("Microsoft.Performance", "CA1809:AvoidExcessiveLocals")]
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected virtual void ProcessFiles()
        {
            // Pulls up to chunkSize items through an extension method on the enumerator that
            // QueryFiles built over a slice of at most chunkSize shows.
            IList<MovieAndTVShowInfo> filesChunk = this.itemEnumerator.Take(chunkSize);
            int processedCount = 0;
            foreach (var tvShow in filesChunk)
            {
                processedCount++;
                // The static event is copied to a local, so a handler removed in the meantime
                // cannot turn the check and the call into a null call.
                var handler = GetOnlineTVShowInfoProgressChanged;
                if (handler != null)
                {
                    // The event fires before any skip check, so skipped shows are counted too;
                    // example: totalCount 20, second slice with restCount 11, first item gives
                    // RestCount 10 and ProcessCount 10.
                    handler(
                        this,
                        new GetOnlineMovieAndTVShowInfoEventArgs()
                        {
                            RestCount = restCount - processedCount,
                            ProcessCount = totalCount - restCount + processedCount,
                            TotalCount = totalCount
                        });
                }

                try
                {
                    // Returning here leaves activeSubTask as it is, without handing back to
                    // QueryFiles.
                    if (IsCanceled || IsCompleted)
                    {
                        return;
                    }

                    // A name already handled in this pass is skipped, whether it was found, not
                    // found (Id -1), or failed with an exception.
                    if (TMDbTVShows.ContainsKey(tvShow.MovieAndTVShow.Name))
                    {
                        continue;
                    }

                    // A show that already has a TMDBId is skipped, including one marked with
                    // UNDEFINEID after an earlier failed search, so only shows without an id are
                    // looked up.
                    if (!string.IsNullOrEmpty(tvShow.MovieAndTVShow.TMDBId) || tvShow.MovieAndTVShow.TMDBId == UNDEFINEID)
                    {
                        continue;
                    }

                    var task = TMDbHelper.Client.SearchTvShowAsync(tvShow.MovieAndTVShow.Name);

                    // Once the token is canceled, Wait throws OperationCanceledException, which
                    // reaches the general catch below.
                    task.Wait(cancelTokenSource.Token);
                    if (IsCanceled || IsCompleted)
                    {
                        return;
                    }

                    // A null response counts as a failure; the name is not cached, so a later show
                    // with the same name is searched again.
                    if (task.Result == null)
                    {
                        this.failToGetDataByFolderNameCount++;
                        continue;
                    }

                    String releaseDate = string.Empty;
                    // Only an empty, non-null result list starts the fallback searches; any other
                    // answer counts as found by file name in the else branch.
                    if (task.Result.Results != null && task.Result.Results.Count <= 0)
                    {
                        // The cleaned name is searched only when it is non-empty and differs from
                        // the stored name, ignoring case.
                        var title = Others.RemoveOthers(tvShow.MovieAndTVShow.Name);
                        if (!title.IsNullOrEmpty() && String.Compare(title, tvShow.MovieAndTVShow.Name, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            task = TMDbHelper.Client.SearchTvShowAsync(title);
                            task.Wait(cancelTokenSource.Token);
                        }

                        if (task.Result == null || task.Result.Results.Count <= 0)
                        {
                            String folderString = tvShow.FolderPath;
                            // The folder fallback is used only for shows below the watch folder,
                            // not for files lying directly in it.
                            if (folderString != tvShow.WatchFolder)
                            {
                                // Example: FolderPath "D:\TV\Show Name (2010)\" is trimmed to
                                // "D:\TV\Show Name (2010)", and the part after the last backslash,
                                // "Show Name (2010)", goes to the detector.
                                int index = folderString.TrimEnd('\\').LastIndexOf('\\');
                                MoviePropertiesDetector detect = new MoviePropertiesDetector(folderString.TrimEnd('\\').Substring(index + 1), true);
                                MoviePropertyValues propertyValues = detect.DetectProperties();
                                // The detected title is searched only if it differs from the
                                // stored name; if that finds nothing, its cleaned form is tried
                                // the same way.
                                if (!propertyValues.Title.IsNullOrEmpty() && String.Compare(propertyValues.Title, tvShow.MovieAndTVShow.Name, StringComparison.OrdinalIgnoreCase) != 0)
                                {
                                    task = TMDbHelper.Client.SearchTvShowAsync(propertyValues.Title);
                                    task.Wait(cancelTokenSource.Token);
                                    if (task.Result == null || task.Result.Results.Count <= 0)
                                    {
                                        title = Others.RemoveOthers(propertyValues.Title);
                                        if (!title.IsNullOrEmpty() && String.Compare(title, propertyValues.Title, StringComparison.OrdinalIgnoreCase) != 0)
                                        {
                                            task = TMDbHelper.Client.SearchTvShowAsync(title);
                                            task.Wait(cancelTokenSource.Token);
                                        }
                                    }
                                }

                                // The release date found in the folder name is kept only when a
                                // search after it returned results, and is used below to prefer a
                                // result with the same year.
                                if (task != null && task.Result.Results.Count > 0)
                                {
                                    releaseDate = propertyValues.ReleaseDate;
                                }
                            }
                        }

                        if (task.Result == null || task.Result.Results.Count <= 0)
                        {
                            MHStackTrace.Instance.TraceMessage("Cant get the tvShow information, file name: " +
                                                                       tvShow.FileName + " folder path: " +
                                                                       tvShow.FolderPath);
                            // Caching Id -1 makes later shows with the same name in this pass skip
                            // the search; the UNDEFINEID marker is written and saved later on the
                            // library.
                            this.TMDbTVShows.Add(tvShow.MovieAndTVShow.Name, new TvShow() { Id = -1 });
                            MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
                                {
                                    tvShow.MovieAndTVShow.TMDBId = UNDEFINEID;
                                    mediaLibrary.Save(true);
                                });
                            this.failToGetDataByFolderNameCount++;
                            continue;
                        }

                        // Any success after an empty first search lands here, including a hit with
                        // the cleaned file name.
                        this.getDataByFolderNameCount++;
                    }
                    else
                    {
                        this.getDataByFileNameCount++;
                    }

                    // The year to match comes from Year, then DateReleased, then the folder's
                    // release date; it stays -1 when all are empty.
                    int searchResultNumber = -1;
                    if (!string.IsNullOrEmpty(tvShow.MovieAndTVShow.Year))
                    {
                        // Convert.ToInt32 needs plain integer text such as "2010"; other text
                        // throws FormatException, and the general catch then caches the name and
                        // goes on with the next show.
                        searchResultNumber = Convert.ToInt32(tvShow.MovieAndTVShow.Year, CultureInfo.InvariantCulture);
                    }
                    else if (!string.IsNullOrEmpty(tvShow.MovieAndTVShow.DateReleased))
                    {
                        searchResultNumber = Convert.ToInt32(tvShow.MovieAndTVShow.DateReleased, CultureInfo.InvariantCulture);
                    }
                    else if (!string.IsNullOrEmpty(releaseDate))
                    {
                        searchResultNumber = Convert.ToInt32(releaseDate, CultureInfo.InvariantCulture);
                    }

                    // prefer the same year tv show or some different year tv show
                    if (searchResultNumber > 0)
                    {
                        foreach (var searchTv in task.Result.Results)
                        {
                            if (searchTv.FirstAirDate.HasValue)
                            {
                                // Example: year 2010 and results first aired in 2008, 2010 and
                                // 2013 get priorities 2, 0 and 3, and after sorting the 2010 show
                                // is first.
                                searchTv.Priority = Math.Abs(searchTv.FirstAirDate.Value.Year - searchResultNumber);
                            }
                        }

                        task.Result.Results.Sort(SortByPriority);
                    }

                    // A result with an air date and priority 0 wins; otherwise the first result is
                    // taken, which after sorting is the closest year, or TMDb's own order when no
                    // year was known.
                    var searchProduct = task.Result.Results.FirstOrDefault(it => it.FirstAirDate.HasValue && it.Priority == 0);
                    if (searchProduct == null)
                    {
                        searchProduct = task.Result.Results.FirstOrDefault();
                    }

                    var task2 = TMDbHelper.Client.GetTvShowDetailAsync(searchProduct.Id);
                    task2.Wait(cancelTokenSource.Token);
                    if (IsCanceled || IsCompleted)
                    {
                        return;
                    }

                    var tmdbTV = task2.Result;
                    // Null details leave the name uncached and the show unchanged.
                    if (task2.Result == null)
                    {
                        continue;
                    }

                    // The ContainsKey check at the start of the loop means the name is not yet a
                    // key, so Add does not throw here.
                    TMDbTVShows.Add(tvShow.MovieAndTVShow.Name, tmdbTV);

                    // Posters are downloaded now, while the show's fields are written later on the
                    // library through BeginInvoke.
                    ProcessTVShow(task2.Result, tvShow.MovieAndTVShow);

                    // Seasons and episodes are handled, and NeedUpdate is cleared, only when the
                    // online show lists at least one season.
                    if (tmdbTV.Seasons.Count > 0)
                    {
                        // Only season numbers already stored for the show are fetched online.
                        IList<int> seasonNums = MovieAndTVShowDatabaseHelper.GetSeasonsByTVShow(tvShow.MovieAndTVShow);
                        TvSeason season = null;
                        if (seasonNums.Count > 0)
                        {
                            foreach (var seasonNum in seasonNums)
                            {
                                // Each season has its own try, so a failing season is traced and
                                // the next one still runs.
                                try
                                {
                                    if (isCanceled)
                                    {
                                        return;
                                    }

                                    // The show id is taken from the online details, since
                                    // ProcessTVShow assigns the show's TMDBId through BeginInvoke.
                                    int tvShowId = tmdbTV.Id;
                                    var task6 = TMDbHelper.Client.GetTvSeasonDetailAsync(tvShowId, seasonNum);
                                    task6.Wait(cancelTokenSource.Token);
                                    season = task6.Result;
                                    if (season == null)
                                    {
                                        continue;
                                    }

                                    // A response without id, episodes and name is treated as if no
                                    // season came back.
                                    if (season.Id == null && season.Episodes == null && season.Name == null)
                                    {
                                        continue;
                                    }

                                    // ProcessSeason runs only for a season that exists locally;
                                    // otherwise the season's episodes are skipped too.
                                    var tvShowSeason = MovieAndTVShowDatabaseHelper.FindSeason(season, tvShow.MovieAndTVShow);
                                    if (tvShowSeason != null)
                                    {
                                        ProcessSeason(season, tvShow.MovieAndTVShow, tvShowSeason, tmdbTV);
                                    }

                                    if (tvShowSeason == null)
                                    {
                                        continue;
                                    }

                                    var episodeNums = MovieAndTVShowDatabaseHelper.GetEpisodeByTVSeason(tvShowSeason);
                                    // Only online episodes whose number exists locally in this
                                    // season are processed.
                                    foreach (var episode in season.Episodes.Where(i => episodeNums.Contains(i.EpisodeNumber)).ToList())
                                    {
                                        TVShowEpisode episodesSaving = MovieAndTVShowDatabaseHelper.FindEpisode(episode, tvShow.MovieAndTVShow);
                                        if (episodesSaving != null)
                                        {
                                            // Example: show 100, season 200, episode 300 and local
                                            // key 7 give "100\200\300-7", the episode's image
                                            // folder below CoverImageSaveFolderPathBase.
                                            string fileNamePart = tmdbTV.Id.ToString(CultureInfo.CurrentCulture) + "\\" + season.Id + "\\" + episode.Id + "-" + episodesSaving.PKTVShowEpisode;
                                            this.ProcessEpisode(episode, episodesSaving, fileNamePart, tvShow.MovieAndTVShow.PKMovieAndTVShow);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MHStackTrace.Instance.Trace(ex);
                                }
                            }
                        }
                        else
                        {
                            // Without stored season numbers, the show's local episode numbers are
                            // matched against season 1 of the online show.
                            var episodeNums = MovieAndTVShowDatabaseHelper.GetEpisodeByTVShow(tvShow.MovieAndTVShow);
                            if (episodeNums.Count == 0)
                            {
                                // continue moves on to the next show, so NeedUpdate stays set and
                                // the merge step is skipped; a null season response below does the
                                // same.
                                continue;
                            }

                            try
                            {
                                if (isCanceled)
                                {
                                    return;
                                }

                                int tvShowId = tmdbTV.Id;
                                var task6 = TMDbHelper.Client.GetTvSeasonDetailAsync(tvShowId, 1);
                                task6.Wait(cancelTokenSource.Token);
                                season = task6.Result;
                                if (season == null)
                                {
                                    continue;
                                }

                                foreach (var episode in season.Episodes.Where(i => episodeNums.Contains(i.EpisodeNumber)).ToList())
                                {
                                    TVShowEpisode episodesSaving = null;

                                    episodesSaving = MovieAndTVShowDatabaseHelper.FindEpisode(episode, tvShow.MovieAndTVShow);
                                    if (episodesSaving != null)
                                    {
                                        // Without a season, the folder part omits the season id,
                                        // for example "100\300-7".
                                        string fileNamePart = tmdbTV.Id.ToString(CultureInfo.CurrentCulture) + "\\" + episode.Id + "-" + episodesSaving.PKTVShowEpisode;
                                        this.ProcessEpisode(episode, episodesSaving, fileNamePart, tvShow.MovieAndTVShow.PKMovieAndTVShow);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MHStackTrace.Instance.Trace(ex);
                            }
                        }


                        // The flag is cleared on the library after the seasons and episodes were
                        // handled; a failed save is traced there.
                        MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
                        {
                            try
                            {
                                tvShow.MovieAndTVShow.NeedUpdate = false;
                                mediaLibrary.Save(true);
                            }
                            catch (Exception ex)
                            {
                                MHStackTrace.Instance.Trace(ex);
                            }
                        });
                    }

                    // Looks for another show in the loaded list with the same original title,
                    // ignoring case, and a different key; OriginalTitle is set by ProcessTVShow
                    // through BeginInvoke, so only shows whose update already ran can match.
                    var show = allFilesToProcess.Select(item => item.MovieAndTVShow).
                               FirstOrDefault(tvshow => !string.IsNullOrEmpty(tvshow.OriginalTitle) && string.Compare(tvshow.OriginalTitle, task2.Result.OriginalName, StringComparison.OrdinalIgnoreCase) == 0 && tvshow.PKMovieAndTVShow != tvShow.MovieAndTVShow.PKMovieAndTVShow);
                    if (show != null)
                    {
                        MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
                        {
                            // Each season of this show moves to the other show unless that show
                            // already has a season with the same number; such seasons stay where
                            // they are.
                            foreach (var season in this.allSeasons.Where(it => it.FKMovieAndTVShow == tvShow.MovieAndTVShow.PKMovieAndTVShow).ToList())
                            {
                                var findSeason = this.allSeasons.FirstOrDefault(item => item.FKMovieAndTVShow == show.PKMovieAndTVShow && item.Season == season.Season);
                                if (findSeason == null)
                                {
                                    season.FKMovieAndTVShow = show.PKMovieAndTVShow;
                                }
                            }

                            mediaLibrary.Save(true);

                            // All episodes and then all files of this show are moved to the other
                            // show, with a save after each step.
                            foreach (var file in mediaLibrary.Entities.TVShowEpisode.Where(file => file.FKMovieAndTVShow == tvShow.MovieAndTVShow.PKMovieAndTVShow).ToList())
                            {
                                file.FKMovieAndTVShow = show.PKMovieAndTVShow;
                            }

                            mediaLibrary.Save(true);

                            foreach (var file in mediaLibrary.Entities.MovieAndTVShowFile.Where(file => file.FKMovieAndTVShow == tvShow.MovieAndTVShow.PKMovieAndTVShow).ToList())
                            {
                                file.FKMovieAndTVShow = show.PKMovieAndTVShow;
                            }

                            mediaLibrary.Save(true);
                        });
                    }
                }
                catch (HttpRequestException ex)
                {
                    // An empty TvShow is cached so the name is not retried in this pass; no TMDBId
                    // is written, so a later pass searches it again.
                    if (!this.TMDbTVShows.ContainsKey(tvShow.MovieAndTVShow.Name))
                    {
                        this.TMDbTVShows.Add(tvShow.MovieAndTVShow.Name, new TvShow());
                    }

                    MHStackTrace.Instance.Trace(ex);
                }
                catch (Exception ex)
                {
                    if (!this.TMDbTVShows.ContainsKey(tvShow.MovieAndTVShow.Name))
                    {
                        this.TMDbTVShows.Add(tvShow.MovieAndTVShow.Name, new TvShow());
                    }

                    MHStackTrace.Instance.Trace(ex);

                    // Any other failure triggers a network test; if it fails, IsCanceled cancels
                    // the token and Abort is called on the task.
                    if (!GetMovieOnlineInfoTask.TestNetwork())
                    {
                        IsCanceled = true;
                        Abort();
                    }
                }
            }

            // The next ProcessChunk call goes back to QueryFiles for the next slice.
            this.activeSubTask = QueryFiles;
        }

        /// <summary>
        /// Downloads a set of images in parallel into filePath, naming each file after the last
        /// segment of its URL path and skipping those already on disk.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void DownloadImages(IList<Uri> urls, string filePath)
        {
            urls = urls.Where(
               url => !System.IO.File.Exists(filePath + url.AbsolutePath.Split("/".ToCharArray()).Last()))
               .ToList();

            List<System.Threading.Tasks.Task> imageTaskList = new List<System.Threading.Tasks.Task>();
            foreach (var url in urls)
            {
                // Every download is started before any is awaited.
                imageTaskList.Add(this.httpClient.GetByteArrayAsync(url));                
            }

            // WaitAll throws OperationCanceledException on cancel and AggregateException if a
            // download fails; nothing here catches either.
            System.Threading.Tasks.Task.WaitAll(imageTaskList.ToArray(), cancelTokenSource.Token);
            if (urls.Count != imageTaskList.Count)
            {
                throw new ArgumentException("download image count is not correct!");
            }

            for (int i = 0; i < urls.Count; i++)
            {
                // The i-th task belongs to the i-th URL because both lists were filled in the same
                // order; each image is decoded and saved as JPEG whatever its source format.
                using (
                    Image image =
                        Image.FromStream(
                            new MemoryStream(((Task<byte[]>)imageTaskList[i]).Result)))
                {
                    string saveImagePath = filePath + urls[i].AbsolutePath.Split("/".ToCharArray()).Last();
                    image.Save(saveImagePath, ImageFormat.Jpeg);
                }
            }
        }

        /// <summary>
        /// Downloads one image to fileName unless that file exists or the task was canceled; any
        /// error, including cancellation, is only traced, so a missing image never stops the
        /// caller.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void DownloadImage(Uri uri, string fileName)
        {
            try
            {
                if (!System.IO.File.Exists(fileName) && !IsCanceled)
                {
                    var downloadTask = this.httpClient.GetByteArrayAsync(uri);
                    downloadTask.Wait(cancelTokenSource.Token);
                    // The bytes are decoded with System.Drawing and written again as JPEG, while
                    // the file keeps the name the caller chose.
                    using (Image image =
                        Image.FromStream(
                            new MemoryStream(downloadTask.Result)))
                    {
                        image.Save(fileName, ImageFormat.Jpeg);
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Downloads a season's posters, trims an older "&lt;base&gt;-&lt;PK&gt;" folder, and
        /// writes the season's online fields to the local season entity; any failure is traced.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "writersString")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.String.Join(System.String,System.String[])")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void ProcessSeason(TvSeason tmdbSeason, Ellemex.Framework.MediaLibrary.MovieAndTVShow tvShow, TVShowSeason season, TvShow tmdbTV)
        {
            try
            {
                List<Uri> urls = new List<Uri>();
                String posterSize = TMDbHelper.Client.PosterImageSize;

                // Example: 12 posters with the main poster not among the first 10 give the main
                // poster plus 9 others, 10 URLs; entries with empty paths are left out.
                if (tmdbSeason.Images.Posters.Count > 0)
                {
                    int count = tmdbSeason.Images.Posters.Count > MAXIMAGENUM ? MAXIMAGENUM : tmdbSeason.Images.Posters.Count;
                    if (!tmdbSeason.Images.Posters.Take(count).Any(item => item.FilePath == tmdbSeason.PosterPath))
                    {
                        urls.Add(TMDbHelper.Client.GetImageUrl(posterSize, tmdbSeason.PosterPath, false));
                        count--;
                    }

                    foreach (var backup in tmdbSeason.Images.Posters.Take(count))
                    {
                        if (!string.IsNullOrEmpty(backup.FilePath))
                        {
                            urls.Add(TMDbHelper.Client.GetImageUrl(posterSize, backup.FilePath, false));
                        }
                    }
                }
                else
                {
                    // With no poster list only the main poster path is used.
                    urls.Add(TMDbHelper.Client.GetImageUrl(posterSize, tmdbSeason.PosterPath, false));
                }

                // Season posters are stored below the show's folder, under the online season id.
                string filePath = CoverImageSaveFolderPathBase + tmdbTV.Id.ToString(CultureInfo.CurrentCulture) + "\\" + tmdbSeason.Id + "\\";
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                if (urls.Count > 0)
                {
                    // Example: key 42 and season "2" give "<base>-42\-2\".
                    string movieAndTVShowFilePath = string.Format(CultureInfo.CurrentCulture, "{0}-{1}\\-{2}\\", CoverImageSaveFolderPathBase, tvShow.PKMovieAndTVShow, season.Season);
                    // Keeps the first MAXIMAGENUM minus urls.Count files in GetFiles order and
                    // deletes the rest; 4 URLs keep 6 files, 10 URLs delete all; a failed delete
                    // is only logged as a warning.
                    int needDeleteNumber = MAXIMAGENUM - urls.Count;
                    if (Directory.Exists(movieAndTVShowFilePath))
                    {
                        int i = 1;
                        foreach (string image in Directory.GetFiles(movieAndTVShowFilePath).ToList())
                        {
                            if (System.IO.File.Exists(image))
                            {
                                if (i <= needDeleteNumber)
                                {
                                    i++;
                                    continue;
                                }
                                else
                                {
                                    try
                                    {
                                        System.IO.File.Delete(image);
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        Trace.TraceWarning(ex.Message);
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }

                // Each poster is saved under its URL's last path segment, and existing files are
                // not downloaded again.
                foreach (var url in urls)
                {
                    string fileName = filePath + url.AbsolutePath.Split("/".ToCharArray()).Last();
                    this.DownloadImage(url, fileName);
                }

                // The entity update runs on the library through Invoke with Normal priority;
                // errors inside are traced there.
                MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                    {
                        try
                        {
                            string strJsonInfo = string.Empty;
                            string writersString = string.Empty;
                            // Cast names joined by ";" become SeasonRegulars; without credits it
                            // is left empty.
                            if (tmdbSeason.Credits != null)
                            {
                                var jsonInfo = tmdbSeason.Credits.Cast.Select(i => i.Name);
                                strJsonInfo = string.Join(";", jsonInfo.ToArray());

                                var writers = tmdbSeason.Credits.Crew.Where(i => i.Job == WRITER).Select(i => i.Name);
                                writersString = string.Join(";", writers.ToArray());
                            }

                            string seasonRegulars = strJsonInfo;
                            string name = string.Empty;
                            if (tmdbSeason.Name != null)
                            {
                                name = tmdbSeason.Name;
                            }

                            // Id is converted with a plain ToString, without a culture.
                            string tmdbId = tmdbSeason.Id.ToString();
                            string dateReleased = string.Empty;
                            string year = string.Empty;
                            if (tmdbTV.FirstAirDate.HasValue)
                            {
                                // Date and year come from the show's first air date, not the
                                // season's; ToShortDateString follows the current culture.
                                dateReleased = tmdbTV.FirstAirDate.Value.ToShortDateString();
                                year = tmdbTV.FirstAirDate.Value.Year.ToString(CultureInfo.CurrentCulture);
                            }

                            string posters = string.Empty;
                            // Only the file name without extension is stored, so it matches the
                            // downloaded file minus its extension.
                            if (!String.IsNullOrEmpty(tmdbSeason.PosterPath))
                            {
                                posters = Path.GetFileNameWithoutExtension(tmdbSeason.PosterPath);
                            }

                            season.SeasonRegulars = seasonRegulars;
                            season.Name = name;
                            season.DateReleased = dateReleased;
                            season.Year = year;
                            season.Posters = posters;
                            season.TMDBId = tmdbId;

                            mediaLibrary.Save(true);
                        }
                        catch (Exception ex)
                        {
                            MHStackTrace.Instance.Trace(ex);
                        }
                    },
                    DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Downloads an episode still, trims an older per-episode folder, and writes the episode's
        /// online fields, plus a title for its matching file, to the library through BeginInvoke.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void ProcessEpisode(TvSeasonEpisode episode, TVShowEpisode episodesSaving, string fileNamePart, long movieAndTVShow)
        {
            string filePath = CoverImageSaveFolderPathBase + fileNamePart + "\\";
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            // The still's file name is the last segment of its URL path, placed in the folder
            // built from fileNamePart.
            Uri urlEpisode = TMDbHelper.Client.GetImageUrl(TMDbHelper.Client.PosterImageSize, episode.StillPath, false);
            string imagePath = filePath + urlEpisode.AbsolutePath.Split("/".ToCharArray()).Last();

            if (!string.IsNullOrEmpty(imagePath))
            {
                // Example: show key 42, season "1" and episode "3" give "<base>-42\-1\-3", without
                // a trailing backslash.
                string movieAndTVShowFilePath = string.Format(CultureInfo.CurrentCulture, "{0}-{1}\\-{2}\\-{3}", CoverImageSaveFolderPathBase, movieAndTVShow, episodesSaving.Season, episodesSaving.Episode);
                if (Directory.Exists(movieAndTVShowFilePath))
                {
                    List<string> images = Directory.GetFiles(movieAndTVShowFilePath).ToList();
                    // When that folder holds MAXIMAGENUM files or more, only the last file
                    // GetFiles lists is deleted.
                    if (images.Count >= MAXIMAGENUM)
                    {
                        string deleteImagePath = images.Last();
                        try
                        {
                            System.IO.File.Delete(deleteImagePath);
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceWarning(ex.Message);
                        }                        
                    }
                }
            }

            this.DownloadImage(urlEpisode, imagePath);
            MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
            {
                try
                {
                    string directorsString = string.Empty;
                    string writersString = string.Empty;
                    if (episode.Crew != null)
                    {
                        // Directors and writers are joined by "," here, unlike the ";" used for
                        // shows and seasons.
                        var directors = from i in episode.Crew where i.Job == DIRECTOR select i.Name;
                        directorsString = string.Join(",", directors.ToArray());
                        var writers = from i in episode.Crew where i.Job == WRITER select i.Name;
                        writersString = string.Join(",", writers.ToArray());
                    }

                    string tmdbId = episode.Id.ToString(CultureInfo.CurrentCulture);                    

                    // Writers is always overwritten, empty when no writer is listed, while
                    // Directors changes only when at least one director was found.
                    episodesSaving.Writers = writersString;
                    if (!directorsString.IsNullOrEmpty())
                    {
                        episodesSaving.Directors = directorsString;
                    }

                    if (episode.AirDate.HasValue)
                    {
                        episodesSaving.DateReleased = episode.AirDate.Value.ToShortDateString();
                    }

                    episodesSaving.Name = episode.Name;
                    // One decimal is written only when the invariant culture's text contains ".".
                    // Example: 7.5 gives "7.5", 8 gives "8".
                    if (episode.VoteAverage.ToString(CultureInfo.InvariantCulture).Contains("."))
                    {
                        episodesSaving.Rating = string.Format(CultureInfo.InvariantCulture, "{0:0.0}", episode.VoteAverage);
                    }
                    else
                    {
                        episodesSaving.Rating = string.Format(CultureInfo.InvariantCulture, "{0:0}", episode.VoteAverage);
                    }

                    episodesSaving.Posters = Path.GetFileNameWithoutExtension(episode.StillPath);
                    episodesSaving.TMDBId = tmdbId;

                    MovieAndTVShowFile movieFiles;

                    // Without a season the file is matched by show key and episode only, taking
                    // the first match.
                    if (episodesSaving.Season.IsNullOrEmpty())
                    {
                        movieFiles =
                            mediaLibrary.Entities.MovieAndTVShowFile.Where(movieFile => movieFile.FKMovieAndTVShow == movieAndTVShow)
                                .Where((movieFile => movieFile.Episode == episodesSaving.Episode))
                                .FirstOrDefault();
                    }
                    else
                    {
                        movieFiles =
                            mediaLibrary.Entities.MovieAndTVShowFile.Where(movieFile => movieFile.FKMovieAndTVShow == movieAndTVShow)
                                .Where(movieFile => movieFile.Season == episodesSaving.Season)
                                .Where((movieFile => movieFile.Episode == episodesSaving.Episode))
                                .FirstOrDefault();
                    }

                    if (movieFiles != null)
                    {
                        var file = mediaLibrary.Entities.File.Where(file1 => file1.PKFile == movieFiles.FKFile).FirstOrDefault();
                        // The file title is set only when the episode has a name; example: episode
                        // "3" and name "Pilot" give "3 Pilot".
                        if (file != null && !episodesSaving.Name.IsNullOrEmpty())
                        {
                            if (episodesSaving.Episode.IsNullOrEmpty())
                            {
                                file.Title = episodesSaving.Name;
                            }
                            else
                            {
                                file.Title = episodesSaving.Episode + " " + episodesSaving.Name;
                            }

                            // These flags mark the file for a metadata write-back limited to Gmds.
                            file.IsMetadataNeededWriteBack = true;
                            file.OnlyWriteBackGmds = true;
                        }
                    }

                    // Unlike Save(true), this call also starts the write-back of the files flagged
                    // above.
                    mediaLibrary.SaveAndStartWriteBack();
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            });
        }

        /// <summary>
        /// Downloads a show's posters, trims the older "&lt;base&gt;-&lt;PK&gt;\" folder, and
        /// writes the show's online fields through BeginInvoke; exceptions are traced, except
        /// security and IO-related ones outside the listed types.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void ProcessTVShow(TvShow tmdbTV, Ellemex.Framework.MediaLibrary.MovieAndTVShow tvShow)
        {
            try
            {
                List<Uri> urls = new List<Uri>();
                String posterSize = TMDbHelper.Client.PosterImageSize;
                // Same poster choice as in ProcessSeason: at most MAXIMAGENUM URLs, with the main
                // poster first when it is not among them.
                if (tmdbTV.Images.Posters.Count > 0)
                {
                     int count = tmdbTV.Images.Posters.Count > MAXIMAGENUM ? MAXIMAGENUM : tmdbTV.Images.Posters.Count;
                    if (!tmdbTV.Images.Posters.Take(count).Any(item => item.FilePath == tmdbTV.PosterPath))
                     {
                         urls.Add(TMDbHelper.Client.GetImageUrl(posterSize, tmdbTV.PosterPath, false));
                         count--;
                     }

                     foreach (var backup in tmdbTV.Images.Posters.Take(count))
                     {
                         if (!string.IsNullOrEmpty(backup.FilePath))
                         {
                             urls.Add(TMDbHelper.Client.GetImageUrl(posterSize, backup.FilePath, false));
                         }
                     }
                }
                else
                {
                    urls.Add(TMDbHelper.Client.GetImageUrl(posterSize, tmdbTV.PosterPath, false));
                }               

                // The show's poster folder is named after its online id.
                string tmdbId = tmdbTV.Id.ToString(CultureInfo.InvariantCulture);
                String filePath = CoverImageSaveFolderPathBase + tmdbId + "\\";

                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                if (urls.Count > 0)
                {
                    // Example: key 42 gives "<base>-42\"; the keep-and-delete rule is the same as
                    // for seasons.
                    string movieAndTVShowFilePath = string.Format(CultureInfo.CurrentCulture, "{0}-{1}\\", CoverImageSaveFolderPathBase, tvShow.PKMovieAndTVShow);
                    int needDeleteNumber = MAXIMAGENUM - urls.Count;
                    if (Directory.Exists(movieAndTVShowFilePath))
                    {
                        int i = 1;
                        foreach (string image in Directory.GetFiles(movieAndTVShowFilePath).ToList())
                        {
                            if (System.IO.File.Exists(image))
                            {
                                if (i <= needDeleteNumber)
                                {
                                    i++;
                                    continue;
                                }
                                else
                                {
                                    try
                                    {
                                        System.IO.File.Delete(image);
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        Trace.TraceWarning(ex.Message);
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }

                foreach (var url in urls)
                {
                    string fileName = filePath + url.AbsolutePath.Split("/".ToCharArray()).Last();
                    this.DownloadImage(url, fileName);
                }

                // A null collection in the online details throws inside this lambda; the catch
                // traces it and the save is skipped.
                MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
                    {
                        try
                        {
                            // Cast names joined by ";" go into Starts, and the creators into
                            // FeaturedCrew.
                            var names = tmdbTV.Credits.Cast.Select(i => i.Name);
                            tvShow.Starts = string.Join(";", names.ToArray());
                            tvShow.OriginalTitle = tmdbTV.OriginalName;

                            var country = tmdbTV.OriginCountry.Select(i => i);
                            tvShow.Country = string.Join(";", country.ToArray());

                            var createBy = tmdbTV.CreatedBy.Select(i => i.Name);
                            tvShow.FeaturedCrew = string.Join(";", createBy.ToArray());

                            var writers = from i in tmdbTV.Credits.Crew where i.Job == WRITER select i.Name;
                            tvShow.Writers = string.Join(";", writers.ToArray());

                            var genres = tmdbTV.Genres.Select(i => i.Name);
                            tvShow.Genres = string.Join(";", genres.ToArray());

                            // Ratings are stored as country code and rating pairs, for example
                            // "US:TV-14;DE:12".
                            var ratings = tmdbTV.ContentRatings.Results.Select(i => i.Iso_3166_1 + ":" + i.Rating);
                            tvShow.ContentRating = string.Join(";", ratings.ToArray());

                            // The stored name is replaced by the online name, while the cache in
                            // ProcessFiles stays keyed by the old name.
                            tvShow.Name = tmdbTV.Name;
                            // Example: 7.46 is written as "7.5" and 8 as "8".
                            if (tmdbTV.VoteAverage.ToString(CultureInfo.InvariantCulture).Contains("."))
                            {
                                tvShow.Rating = string.Format(CultureInfo.InvariantCulture, "{0:0.0}", tmdbTV.VoteAverage);
                            }
                            else
                            {
                                tvShow.Rating = string.Format(CultureInfo.InvariantCulture, "{0:0}", tmdbTV.VoteAverage);
                            }                            
                            
                            tvShow.Languages = string.Join(";", tmdbTV.Languages.ToArray());
                        
                            // Year and date change only when the online show has a first air date;
                            // the date follows the current culture.
                            if (tmdbTV.FirstAirDate.HasValue)
                            {
                                tvShow.Year = tmdbTV.FirstAirDate.Value.Year.ToString(CultureInfo.CurrentCulture);
                                tvShow.DateReleased = tmdbTV.FirstAirDate.Value.ToShortDateString();
                            }

                            if (!String.IsNullOrEmpty(tmdbTV.PosterPath))
                            {
                                tvShow.Posters = Path.GetFileNameWithoutExtension(tmdbTV.PosterPath);
                            }

                            tvShow.TMDBId = tmdbTV.Id.ToString(CultureInfo.CurrentCulture);                        

                            mediaLibrary.Save(true);
                        }
                        catch (Exception ex)
                        {
                            MHStackTrace.Instance.Trace(ex);
                        }
                    });
            }
            catch (Exception ex)
            {
                // Exceptions of the listed types are traced.
                if (ex is SmmException
                    || ex is PathTooLongException
                    || ex is NotSupportedException
                    || ex is ArgumentException
                    || ex is ArgumentNullException)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
                else if (!(ex is System.Security.SecurityException) && !ex.IsIORelatedException())
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }                
        }

        /// <summary>
        /// Runs the current step and returns true while a step is still pending; when the step
        /// throws, activeSubTask is left unchanged, so the same step runs on the next call.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override Boolean ProcessChunk()
        {
            try
            {
                if (activeSubTask != null)
                {
                    activeSubTask();
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            return (activeSubTask != null);
        }

        /// <summary>
        /// Base disposal runs first, then the HTTP client, the token source and the current
        /// enumerator, which is set to null.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            base.Dispose(disposing);
            httpClient.Dispose();
            cancelTokenSource.Dispose();
            if (itemEnumerator != null)
            {
                itemEnumerator.Dispose();
                itemEnumerator = null;
            }
        }
    }
}
