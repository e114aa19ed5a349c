/*
 * Looks up TMDb metadata and poster images for movie files in the local media library and writes
 * the results back to the library. The work runs as a small state machine: activeSubTask
 * alternates between QueryFiles, which takes the next chunk of library items, and ProcessFiles,
 * which searches TMDb for each item, downloads covers and saves the fields. The task stops when
 * activeSubTask becomes null. The candidate list is built once by LoadFilesToProcess, and
 * restItems holds the part not yet handed out. Cancellation goes through IsCanceled, which also
 * cancels the token that every blocking HTTP wait uses.
 */
namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.Extensions;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Framework.SmmBasics.Extensions;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.MediaLibrary;

    using TMDbAPILib;
    using TMDbAPILib.JsonObject.General;
    using TMDbAPILib.JsonObject.Movies;
    using TMDbAPILib.JsonObject.Search;

    /// <summary>
    /// A high-priority task whose ProcessChunk runs one sub-step per call and reports whether
    /// another sub-step is queued.
    /// </summary>
    public class GetMovieOnlineInfoTask : Ellemex.Framework.SmmBasics.Task
    {
        /// <summary>
        /// Written to TMDBId when no TMDb match could be found, so later passes treat the item as
        /// already handled and skip it.
        /// </summary>
        private const string UNDEFINEID = "-1";

        /// <summary>
        /// Id given to the placeholder Movie recorded for a failed lookup; the write-back step
        /// recognises it and stores UNDEFINEID.
        /// </summary>
        private const int UNDEFINEINTID = -1;

        /// <summary>
        /// Crew Job values are compared to DIRECTOR and WRITER with exact, case-sensitive equality
        /// when directors and writers are extracted.
        /// </summary>
        private const string DIRECTOR = "Director";

        private const string WRITER = "Writer";

        // has cover arts no more than this value
        private const int MAXIMAGENUM = 10;

        /// <summary>
        /// The event is static, so a subscriber receives progress from every instance, raised once
        /// per item before that item is searched.
        /// </summary>
        public static event EventHandler<GetOnlineMovieAndTVShowInfoEventArgs> GetOnlineMovieInfoProgressChanged;

        /// <summary>
        /// Root of the per-movie cover folders, each named "{TMDb id}-{PKMovieAndTVShow}\"; the
        /// older per-file folders are "-{PKFile}\" directly under it.
        /// </summary>
        private string CoverImageSaveFolderPathBase =
            DefaultSettings.BaseDirectoryForAppData + "\\movies\\";

        /// <summary>
        /// getDataByFileNameCount counts items whose first search by name returned results; the
        /// folder counters count items that needed a fallback search, split by success and failure.
        /// </summary>
        private int getDataByFileNameCount;

        private int getDataByFolderNameCount;

        private int failToGetDataByFolderNameCount;

        /// <summary>
        /// total count of media file to scan
        /// </summary>
        private int totalCount;

        /// <summary>
        /// rest count of media file that has no TMBD Id
        /// </summary>
        private int restCount;

        /// <summary>
        /// chunk media files to be scanned, default is 9
        /// </summary>
        private int chunkSize = 9;

        /// <summary>
        /// Next sub-step to run: QueryFiles, ProcessFiles, or null once nothing is left.
        /// </summary>
        private Action activeSubTask;

        /// <summary>
        /// Enumerator over the current chunk, created by QueryFiles and read by ProcessFiles; the
        /// old one is disposed before it is replaced.
        /// </summary>
        private IEnumerator<MovieAndTVShowInfo> itemEnumerator;

        /// <summary>
        /// rest media files to be scanned
        /// </summary>
        private List<MovieAndTVShowInfo> restItems;

        /// <summary>
        /// Filled once by LoadFilesToProcess; while it is non-null, later QueryFiles calls do not
        /// reload from the database.
        /// </summary>
        private List<MovieAndTVShowInfo> allFilesToProcess;

        private List<MovieAndTVShowInfo> filesToProcess;

        public int GetDataByFileNameCount => getDataByFileNameCount;

        public int GetDataByFolderNameCount => getDataByFolderNameCount;

        public int FailToGetDataByFolderNameCount => failToGetDataByFolderNameCount;

        /// <summary>
        /// One shared client for all image downloads, disposed in Dispose.
        /// </summary>
        private HttpClient httpClient = new HttpClient(new SimpleHttpClientHandler());

        /// <summary>
        /// Its token is passed to every Wait on a TMDb or image request, so cancelling unblocks a
        /// request that is in progress.
        /// </summary>
        private CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

        public bool IsCanceled
        {
            get
            {
                return isCanceled;
            }
            set
            {
                // Setting true cancels the token source; a cancelled source cannot be reset, so
                // setting false later clears only the flag, and the token stays cancelled.
                if (value)
                {
                    cancelTokenSource.Cancel();
                }
                isCanceled = value;
            }
        }

        public GetMovieOnlineInfoTask()
            : base(TaskPriority.PriorityHigh)
        {
            // The first ProcessChunk call loads the library items and picks the first chunk.
            activeSubTask = QueryFiles;
        }

        /// <summary>
        /// Runs the queued sub-step and traces any exception without rethrowing it. It returns true
        /// while a sub-step is still queued. If a sub-step throws before it reassigns
        /// activeSubTask, the same sub-step stays queued for the next call.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                if (activeSubTask != null)
                {
                    activeSubTask();
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }

            return activeSubTask != null;
        }

        /// <summary>
        /// Picks the next chunk of at most chunkSize items from restItems. If fewer than chunkSize
        /// items come back, restItems is set to null, so the next call ends the task. Example with
        /// 20 items: the chunks hold 9, then 9 (11 left), then 2; restItems is then null, and the
        /// fourth call stops. With exactly 18 items, the third call takes an empty list and stops.
        /// </summary>
        private void QueryFiles()
        {
            // LoadFilesToProcess runs through the library's Invoke, so it gets the MediaLibrary
            // instance it needs to query entities.
            MediaLibraries.LocalLibrary.Invoke(LoadFilesToProcess);

            if (restItems != null)
            {
                // restCount is taken before the chunk is removed, so the progress figures in
                // ProcessFiles count down from the items that remained before this chunk.
                restCount = restItems.Count;

                filesToProcess = restItems.Take(chunkSize).ToList();

                restItems = filesToProcess.Count == chunkSize ?
                    restItems.Skip(chunkSize).ToList() : null;
            }
            else
            {
                // Reached when loading found no entities or an earlier short chunk emptied the
                // queue; a null filesToProcess ends the task just below.
                restCount = 0;
                filesToProcess = null;
            }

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

            if (itemEnumerator != null)
            {
                itemEnumerator.Dispose();
            }
            itemEnumerator = filesToProcess.GetEnumerator();
            // The next ProcessChunk call processes this chunk; ProcessFiles then queues QueryFiles
            // again.
            activeSubTask = ProcessFiles;
        }

        private bool isCanceled;

        /// <summary>
        /// Used to sort search results in ascending order of Priority, the distance from the
        /// expected release year. Equal priorities return 1 instead of 0.
        /// </summary>
        private int SortByPriority(SearchMovie m1, SearchMovie m2)
        {
            if (m1.Priority.CompareTo(m2.Priority) == 0)
            {
                return 1;
            }
            return m1.Priority.CompareTo(m2.Priority);
        }
        /// <summary>
        /// Handles one chunk in two phases. First, for each item without a TMDBId, it searches TMDb
        /// by file name, then by a cleaned name, then by the folder name, and picks the result
        /// closest to the known year. It fetches the details, downloads posters and records the
        /// outcome in TMDbMovies, keyed by Name. Second, inside the library's Invoke, it copies
        /// those results onto the entities, saves, and starts write-back. An early return on
        /// cancellation or completion skips the save phase and leaves activeSubTask unchanged.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
    "Microsoft.Performance",
    "CA1809:AvoidExcessiveLocals")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Maintainability",
            "CA1505:AvoidUnmaintainableCode")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected virtual void ProcessFiles()
        {
            IList<MovieAndTVShowInfo> movies = itemEnumerator.Take(chunkSize);
            // Keyed by the item's Name as it was before the update, so items in one chunk that
            // share a Name share a single result.
            IDictionary<string, Movie>
                TMDbMovies = new Dictionary<string, Movie>();

            int processFileCount = 0;
            foreach (MovieAndTVShowInfo movie in movies)
            {
                processFileCount++;
                // Example: with totalCount 20 and restCount 11 on the second chunk, the third item
                // reports RestCount 8 and ProcessCount 12.
                if (GetOnlineMovieInfoProgressChanged != null)
                    GetOnlineMovieInfoProgressChanged(this,
                        new GetOnlineMovieAndTVShowInfoEventArgs
                        {
                            RestCount = restCount - processFileCount,
                            TotalCount = totalCount,
                            ProcessCount = totalCount - restCount + processFileCount
                        });
                try
                {
                    if (IsCanceled || IsCompleted)
                    {
                        return;
                    }

                    // Any non-empty TMDBId, including the "-1" failure marker, means the item was
                    // handled earlier, so no request is made.
                    if (!string.IsNullOrEmpty(movie.MovieAndTVShow.TMDBId) || movie.MovieAndTVShow.TMDBId == UNDEFINEID)
                    {
                        continue;
                    }

                    Task<SearchContainer<SearchMovie>> searchTask = TMDbHelper.Client.SearchMovieAsync(movie.MovieAndTVShow.Name);
                    // Wait throws OperationCanceledException when the token is cancelled; the
                    // general catch at the end of the loop handles it.
                    searchTask.Wait(cancelTokenSource.Token);

                    if (IsCanceled || IsCompleted)
                    {
                        return;
                    }

                    if (searchTask.Result == null)
                    {
                        continue;
                    }

                    string releaseDateFromMoviePropertiesDetector = string.Empty;
                    // No hit on the stored name: first retry with Others.RemoveOthers applied to
                    // it, but only if that changes the name (compared case-insensitively) and
                    // leaves something.
                    if (searchTask.Result.Results.Count <= 0)
                    {
                        string titlePattern = Others.RemoveOthers(movie.MovieAndTVShow.Name);
                        if (!titlePattern.IsNullOrEmpty() &&
                            string.Compare(titlePattern, movie.MovieAndTVShow.Name,
                            StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            searchTask = TMDbHelper.Client.SearchMovieAsync(titlePattern);
                            searchTask.Wait(cancelTokenSource.Token);
                        }
                        if (searchTask.Result == null || searchTask.Result.Results.Count <= 0)
                        {
                            // Folder fallback: this applies only when the file sits below its
                            // watch folder, because the watch folder's own name says nothing about
                            // the movie.
                            string currentFolderPath = movie.FolderPath;
                            if (currentFolderPath != movie.WatchFolder)
                            {
                                // Takes the last path segment, ignoring a trailing backslash; for
                                // "D:\Movies\Title (1999)\CD1\" this gives "CD1".
                                int lastIndex = currentFolderPath.TrimEnd('\\').LastIndexOf('\\');
                                string folder = currentFolderPath.TrimEnd('\\').Substring(lastIndex + 1);
                                List<string> excludeFolderForPattern = new List<string>();
                                // These patterns match disc-part folders such as CD1, DVD, BD02 or
                                // BDMV. A folder is excluded only when one match covers its whole
                                // name.
                                excludeFolderForPattern.Add("(CD\\d{0,2})");
                                excludeFolderForPattern.Add("(DVD\\d{0,2})");
                                excludeFolderForPattern.Add("(BD\\d{0,2})");
                                excludeFolderForPattern.Add("(BDMV\\d{0,2})");
                                bool isExcludeFolder = false;
                                foreach (string pattern in excludeFolderForPattern)
                                {
                                    MatchCollection match = Regex.Matches(folder, pattern, RegexOptions.IgnoreCase);
                                    if (match != null && match.Count == 1 && match[0].Groups[0].Value == folder)
                                    {
                                        isExcludeFolder = true;
                                        break;
                                    }
                                }
                                // For a disc-part or "sample" folder, the search moves up one
                                // level. In the example, "D:\Movies\Title (1999)\CD1\" becomes
                                // "D:\Movies\Title (1999)\", with folder "Title (1999)".
                                if (isExcludeFolder || string.Compare(folder, "sample", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    currentFolderPath = currentFolderPath.Substring(0, lastIndex + 1);
                                    lastIndex = currentFolderPath.TrimEnd('\\').LastIndexOf('\\');
                                    folder = currentFolderPath.TrimEnd('\\').Substring(lastIndex + 1);
                                }

                                // Checked again because moving up one level may land on the watch
                                // folder itself.
                                if (currentFolderPath != movie.WatchFolder)
                                {
                                    // Extracts a title and release date from the folder name. The
                                    // title is searched first, then its RemoveOthers form if
                                    // needed; each search runs only when it differs from what was
                                    // already tried.
                                    MoviePropertiesDetector detector = new MoviePropertiesDetector(folder, false);
                                    MoviePropertyValues values = detector.DetectProperties();

                                    if (!string.IsNullOrEmpty(values.Title) &&
                                        string.Compare(values.Title, movie.MovieAndTVShow.Name, StringComparison.OrdinalIgnoreCase) != 0)
                                    {
                                        searchTask = TMDbHelper.Client.SearchMovieAsync(values.Title);
                                        searchTask.Wait(cancelTokenSource.Token);
                                        if (searchTask.Result == null || searchTask.Result.Results.Count <= 0)
                                        {
                                            titlePattern = Others.RemoveOthers(values.Title);
                                            if (!titlePattern.IsNullOrEmpty() &&
                                                string.Compare(titlePattern, values.Title, StringComparison.OrdinalIgnoreCase) != 0)
                                            {
                                                searchTask = TMDbHelper.Client.SearchMovieAsync(titlePattern);
                                                searchTask.Wait(cancelTokenSource.Token);
                                            }
                                        }
                                    }
                                    // The release date from the folder is kept only when a
                                    // folder-based search gave results; it later serves as the
                                    // year when the item has none.
                                    if (searchTask != null && searchTask.Result.Results.Count > 0)
                                    {
                                        releaseDateFromMoviePropertiesDetector = values.ReleaseDate;
                                    }
                                }
                            }
                        }

                        // All fallbacks failed: a placeholder with Id -1 is recorded, and the save
                        // phase turns it into the "-1" marker.
                        if (searchTask.Result == null || searchTask.Result.Results.Count <= 0)
                        {
                            MHStackTrace.Instance.TraceMessage(
                                "Cant get the movie information, file name: " + movie.FileName + " folder path: " + movie.FolderPath);
                            TMDbMovies.Add(movie.MovieAndTVShow.Name, new Movie() { Id = UNDEFINEINTID });
                            failToGetDataByFolderNameCount ++;
                            continue;
                        }
                        else
                        {
                            // This counter also counts success from the cleaned-file-name retry,
                            // because that retry is part of the same no-results branch.
                            getDataByFolderNameCount++;
                        }
                    }
                    else
                    {
                        getDataByFileNameCount ++;
                    }

                    // The expected year comes from Year, then DateReleased, then the folder's
                    // detected date. Each must be a plain integer string; otherwise
                    // Convert.ToInt32 throws, and the general catch records a blank Movie.
                    int year = UNDEFINEINTID;
                    if (!string.IsNullOrEmpty(movie.MovieAndTVShow.Year))
                    {
                        year = Convert.ToInt32(movie.MovieAndTVShow.Year, CultureInfo.InvariantCulture);
                    }
                    else if (!string.IsNullOrEmpty(movie.MovieAndTVShow.DateReleased))
                    {
                        year = Convert.ToInt32(movie.MovieAndTVShow.DateReleased, CultureInfo.InvariantCulture);
                    }
                    else if (!string.IsNullOrEmpty(releaseDateFromMoviePropertiesDetector))
                    {
                        year = Convert.ToInt32(releaseDateFromMoviePropertiesDetector, CultureInfo.InvariantCulture);
                    }
                    // Without a year, no Priority is set and no sort runs, so each result's
                    // Priority keeps whatever value it already had.
                    if (year > 0)
                    {
                        foreach (SearchMovie sortbyrealeasedate in searchTask.Result.Results)
                        {
                            if (sortbyrealeasedate.ReleaseDate.HasValue)
                            {
                                // Priority is the distance in years. For an expected 1999, results
                                // from 2001 and 1999 get 2 and 0. Results without a release date
                                // keep their existing Priority.
                                sortbyrealeasedate.Priority = Math.Abs(sortbyrealeasedate.ReleaseDate.Value.Year - year);
                            }
                        }
                        searchTask.Result.Results.Sort(SortByPriority);
                    }

                    // Prefers a dated result from exactly the expected year. Otherwise it takes
                    // the first result, which after the sort is the closest dated one.
                    SearchMovie searchMovie = searchTask.Result.Results.FirstOrDefault(it =>
                        it.ReleaseDate.HasValue && it.Priority == 0);
                    if (searchMovie == null)
                    {
                        searchMovie = searchTask.Result.Results.FirstOrDefault();
                    }

                    // Fetches the chosen result's full record; its credits, countries, genres and
                    // poster list are used below.
                    Task<Movie> infoTask = TMDbHelper.Client.GetMovieDetailAsync(searchMovie.Id, null);
                    infoTask.Wait(cancelTokenSource.Token);

                    if (IsCanceled || IsCompleted)
                    {
                        return;
                    }

                    if (infoTask.Result == null)
                    {
                        continue;
                    }

                    Movie info = infoTask.Result;
                    IList<Uri> urlsToGetImage = new List<Uri>();
                    // get complete images
                    if (info == null)
                    {
                        return;
                    }
                    try
                    {
                        string posterImageSize = TMDbHelper.Client.PosterImageSize;
                        // Up to MAXIMAGENUM poster URLs are collected, skipping entries with empty
                        // paths. If the movie has no poster list, the single PosterPath is used
                        // instead.
                        if (info.Images.Posters.Count > 0)
                        {
                            int takeCount = info.Images.Posters.Count > MAXIMAGENUM ? MAXIMAGENUM : info.Images.Posters.Count;
                            foreach (ImageData imageData in info.Images.Posters.Take(takeCount))
                            {
                                if (!string.IsNullOrEmpty(imageData.FilePath))
                                {
                                    urlsToGetImage.Add(TMDbHelper.Client.GetImageUrl(posterImageSize, imageData.FilePath));
                                }
                            }
                        }
                        else
                        {
                            urlsToGetImage.Add(TMDbHelper.Client.GetImageUrl(posterImageSize, info.PosterPath));
                        }

                        // The cover folder name combines the TMDb id and the library key, so a
                        // movie matched to a different TMDb entry gets a separate folder.
                        string coverFolderName = info.Id.ToString(CultureInfo.InvariantCulture) + "-" + movie.MovieAndTVShow.PKMovieAndTVShow;
                        string coverSaveFolderPath = CoverImageSaveFolderPathBase + coverFolderName + "\\";
                        if (!Directory.Exists(coverSaveFolderPath))
                        {
                            Directory.CreateDirectory(coverSaveFolderPath);
                        }

                        if (urlsToGetImage.Count > 0)
                        {
                            // Looks up the file linked to this movie so that its older "-{PKFile}"
                            // cover folder can be trimmed; -1 means there is no link.
                            long pkMovieFile = MediaLibraries.LocalLibrary.Invoke((MediaLibrary mediaLibrary) =>
                            {
                                MovieAndTVShowFile movieFile =
                                mediaLibrary.Entities.MovieAndTVShowFile.FirstOrDefault(
                                f => f.FKMovieAndTVShow == movie.MovieAndTVShow.PKMovieAndTVShow);
                                if (movieFile != null)
                                {
                                    return movieFile.FKFile;
                                }

                                return -1;
                            });

                            if (pkMovieFile >= 0)
                            {
                                string currentCoverImageDir = CoverImageSaveFolderPathBase + "-" + pkMovieFile + "\\";
                                // Older covers are trimmed so that they and the new URLs together
                                // stay at MAXIMAGENUM. With 7 new URLs, the first 3 files in
                                // Directory.GetFiles order are kept and the rest are deleted; with
                                // 10, all are deleted.
                                int maxAvailableNum = MAXIMAGENUM - urlsToGetImage.Count;
                                if (Directory.Exists(currentCoverImageDir))
                                {
                                    int count = 1;
                                    foreach (string coverFileName in Directory.GetFiles(currentCoverImageDir).ToList())
                                    {
                                        if (System.IO.File.Exists(coverFileName))
                                        {
                                            if (count > maxAvailableNum)
                                            {
                                                try
                                                {
                                                    System.IO.File.Delete(coverFileName);
                                                }
                                                catch (Exception e)
                                                {
                                                    System.Diagnostics.Trace.TraceWarning(e.Message);
                                                }
                                            }
                                            else
                                            {
                                                count++;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        foreach (Uri url in urlsToGetImage)
                        {
                            // Each image is saved under the last segment of its URL path, and
                            // DownloadImage skips names that already exist. Image and file errors
                            // only go to the trace; the fetched record is still stored below.
                            string coverFileName = coverSaveFolderPath + url.AbsolutePath.Split("/".ToCharArray()).Last();
                            DownloadImage(url, coverFileName);
                        }

                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.Write(e.Message);
                    }

                    // The first result for a Name wins; later items with the same Name reuse it in
                    // the save phase.
                    if (!TMDbMovies.ContainsKey(movie.MovieAndTVShow.Name))
                    {
                        TMDbMovies.Add(movie.MovieAndTVShow.Name, info);
                    }
                }
                catch (HttpRequestException requestException)
                {
                    // A request failure records a blank Movie. Its Id is not -1, so the save phase
                    // tries to copy it, and that copy fails inside its own try block.
                    if (!TMDbMovies.ContainsKey(movie.MovieAndTVShow.Name))
                    {
                        TMDbMovies.Add(movie.MovieAndTVShow.Name, new Movie());
                    }
                    MHStackTrace.Instance.Trace(requestException);
                }
                catch (Exception e)
                {
                    if (!TMDbMovies.ContainsKey(movie.MovieAndTVShow.Name))
                    {
                        TMDbMovies.Add(movie.MovieAndTVShow.Name, new Movie());
                    }
                    MHStackTrace.Instance.Trace(e);
                    // Any other failure probes the TMDb site; if it cannot be reached, the task
                    // cancels its waits and aborts instead of failing on every remaining item.
                    if (!TestNetwork())
                    {
                        IsCanceled = true;
                        Abort();
                    }
                }
            }

            // All entity updates for the chunk happen inside one Invoke call and are saved
            // together by the single SaveAndStartWriteBack at the end.
            MediaLibraries.LocalLibrary.Invoke((MediaLibrary mediaLibrary) =>
            {
                foreach (MovieAndTVShowInfo movie in movies)
                {
                    if (TMDbMovies.TryGetValue(movie.MovieAndTVShow.Name, out Movie info))
                    {
                        try
                        {
                            // Failed lookups get only the "-1" marker; continue also skips the
                            // file-title update.
                            if (info.Id == -1)
                            {
                                movie.MovieAndTVShow.TMDBId = UNDEFINEID;
                                continue;
                            }
                            // Cast, countries, directors, writers and genres are each stored as
                            // one string joined with ";". A missing collection throws, which is
                            // traced, and the fields set before the throw keep their new values.
                            IEnumerable<string> starts = info.Credits.Cast.Select(i => i.Name);
                            movie.MovieAndTVShow.Starts = string.Join(";", starts.ToArray());

                            movie.MovieAndTVShow.OriginalTitle = info.OriginalTitle;

                            IEnumerable<string> countries = info.ProductionCountries.Select(i => i.Name);
                            movie.MovieAndTVShow.Country = string.Join(";", countries.ToArray());

                            IEnumerable<string> directors = info.Credits.Crew.Where(i => i.Job == DIRECTOR).Select(i => i.Name);
                            movie.MovieAndTVShow.Directors = string.Join(";", directors.ToArray());

                            IEnumerable<string> writers = info.Credits.Crew.Where(i => i.Job == WRITER).Select(i => i.Name);
                            movie.MovieAndTVShow.Writers = string.Join(";", writers.ToArray());

                            IEnumerable<string> genres = info.Genres.Select(i => i.Name);
                            movie.MovieAndTVShow.Genres = string.Join(";", genres.ToArray());

                            // The stored name is replaced by the TMDb title. The file title below
                            // is copied from this name, even when the copy step above threw.
                            movie.MovieAndTVShow.Name = info.Title;

                            // VoteAverage and Year use the invariant culture, but DateReleased
                            // uses ToShortDateString, so it follows the current culture.
                            movie.MovieAndTVShow.Rating = info.VoteAverage.ToString(CultureInfo.InvariantCulture);

                            if (info.ReleaseDate.HasValue)
                            {
                                movie.MovieAndTVShow.Year = info.ReleaseDate.Value.Year.ToString(CultureInfo.InvariantCulture);
                                movie.MovieAndTVShow.DateReleased = info.ReleaseDate.Value.ToShortDateString();
                            }

                            movie.MovieAndTVShow.TMDBId = info.Id.ToString(CultureInfo.InvariantCulture);
                        }
                        catch (Exception e)
                        {
                            MHStackTrace.Instance.Trace(e);
                        }

                        // The movie's linked file record receives the title, with flags set so
                        // that only GMDS metadata is written back.
                        MovieAndTVShowFile movieFiles =
                        mediaLibrary.Entities.MovieAndTVShowFile.Where(
                            movieFile =>
                                movieFile.FKMovieAndTVShow ==
                                movie.MovieAndTVShow.PKMovieAndTVShow).
                            FirstOrDefault();

                        if (movieFiles != null)
                        {
                            // saving name will affect to the watch list feature
                            Ellemex.Framework.MediaLibrary.File file =
                                mediaLibrary.Entities.File.Where(@file => @file.PKFile == movieFiles.FKFile).FirstOrDefault();

                            if (file != null &&
                                !string.IsNullOrEmpty(movie.MovieAndTVShow.Name))
                            {
                                file.Title = movie.MovieAndTVShow.Name;
                                file.IsMetadataNeededWriteBack = true;
                                file.OnlyWriteBackGmds = true;
                            }
                        }
                    }
                }
                // One save per chunk; nothing is saved for items of a chunk that ended in an early
                // return.
                mediaLibrary.SaveAndStartWriteBack(StartWriteBack.EnhancedWriteBack);
            });


            // Queues the next chunk; QueryFiles ends the task once restItems is used up.
            activeSubTask = QueryFiles;
        }

        /// <summary>
        /// download images by multi-threading
        /// </summary>
        /// <param name="urls">urls to get</param>
        /// <param name="filePath">save path</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Performance",
        "CA1811:AvoidUncalledPrivateCode")]
        private void DownloadImages(IList<Uri> urls, string filePath)
        {
            // URLs whose target file already exists are dropped first, so the index of each URL
            // matches the index of its download task.
            urls = urls.Where(url => !System.IO.File.Exists(filePath + url.AbsolutePath.Split("/".ToCharArray()).Last())).ToList();

            List<System.Threading.Tasks.Task> tasks = new List<System.Threading.Tasks.Task>();

            foreach (Uri url in urls)
            {
                // All downloads start at once and are awaited together; WaitAll throws if any of
                // them fails or the token is cancelled.
                tasks.Add(httpClient.GetByteArrayAsync(url));
            }

            System.Threading.Tasks.Task.WaitAll(tasks.ToArray(), cancelTokenSource.Token);
            if (urls.Count != tasks.Count)
            {
                throw new ArgumentException("download image count is not correct!");
            }

            // save to local files
            for (int i = 0; i < urls.Count; i++)
            {
                // Each payload is decoded as an image and re-encoded as JPEG, whatever its source
                // format, under the URL's last path segment.
                using (Image img = Image.FromStream(new MemoryStream((tasks[i] as Task<byte[]>).Result)))
                {
                    string fileName = filePath + urls[i].AbsolutePath.Split("/".ToCharArray()).Last();
                    img.Save(fileName, ImageFormat.Jpeg);
                }
            }
        }

        /// <summary>
        /// Downloads one image and saves it as JPEG, unless the file already exists or the task has
        /// been cancelled. Every failure, including cancellation and undecodable data, is traced
        /// and swallowed, so the caller goes on with the next URL.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Performance",
        "CA1811:AvoidUncalledPrivateCode")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void DownloadImage(Uri uri, string fileName)
        {
            try
            {
                if (!System.IO.File.Exists(fileName) && !IsCanceled)
                {
                    Task<byte[]> task = httpClient.GetByteArrayAsync(uri);
                    // The wait is bounded only by cancellation; any timeout comes from the
                    // HttpClient handler.
                    task.Wait(cancelTokenSource.Token);
                    using (Image img = Image.FromStream(new MemoryStream(task.Result)))
                    {
                        img.Save(fileName, ImageFormat.Jpeg);
                    }
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void OnTaskCompleted()
        {
            // Exceptions from the base completion handling are traced so that they do not escape
            // the task runner.
            try
            {
                base.OnTaskCompleted();
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        /// <summary>
        /// The base is disposed first; then the HTTP client, the token source and the chunk
        /// enumerator are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            httpClient.Dispose();
            httpClient = null;
            cancelTokenSource.Dispose();
            if (itemEnumerator != null)
            {
                itemEnumerator.Dispose();
                itemEnumerator = null;
            }
        }

        /// <summary>
        /// Timeout for the reachability probe, in milliseconds.
        /// </summary>
        private const int TEST_TIMEOUT = 10000;

        /// <summary>
        /// Reports whether the TMDb website answers a plain request within TEST_TIMEOUT. It also
        /// sets the process-wide ServicePointManager.SecurityProtocol to SystemDefault, which
        /// affects every later WebRequest in the process.
        /// </summary>
        public static bool TestNetwork()
        {
            // Let the operating system choose the TLS protocol versions
            ServicePointManager.SecurityProtocol =
                SecurityProtocolType.SystemDefault;

            // The Reload cache level and KeepAlive false make the probe open a fresh connection
            // and fetch the page again, so a cached or pooled result cannot fake success.
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri("https://www.themoviedb.org"));
            webRequest.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Reload);
            webRequest.Timeout = TEST_TIMEOUT;
            webRequest.KeepAlive = false;
            try
            {
                // Only WebException counts as unreachable; any other exception goes to the caller,
                // which in ProcessFiles is outside its try block.
                using (webRequest.GetResponse()) { }
            }
            catch (WebException e)
            {
                System.Diagnostics.Trace.TraceInformation(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs inside the library's Invoke. It builds allFilesToProcess once and points restItems
        /// at it. If Entities is null it returns without setting anything, so restItems stays null
        /// and QueryFiles ends the task.
        /// </summary>
        private void LoadFilesToProcess(MediaLibrary mediaLibrary)
        {
            if (allFilesToProcess == null)
            {
                Entities entities = mediaLibrary.Entities;
                if (entities == null)
                {
                    return;
                }
                // Watch folders are the indexed folders set to scan "video/movie" content; their
                // paths are matched against folder paths below.
                IEnumerable<string> movieWatchFolders =
                    mediaLibrary.IndexedFolders.Where(folder => folder.ScannedMediaKindsStrings.Contains("video/movie")).Select(folder => folder.FolderPath);

                // Each folder's full path is DriveName plus FolderName and is paired with every
                // watch folder it begins with, compared case-insensitively. A folder under two
                // nested watch folders yields two pairs, so its files appear twice in the result.
                var folders = (
                                    from folder in mediaLibrary.Entities.Folder
                                    from drive in mediaLibrary.Entities.Drive
                                    where folder.FKDrive == drive.PKDrive
                                    select new
                                    {
                                        folder,
                                        drive
                                    }).Select(folder =>
                                    new
                                    {
                                        folder.folder,
                                        folder.drive.DriveName
                                    }).ToList().SelectMany(folder =>
                movieWatchFolders,
                (folder, watchFolder) =>
                    new
                    {
                        folder,
                        watchFolder
                    }).Where(d => (d.folder.DriveName + d.folder.folder.FolderName).StartsWith(d.watchFolder, StringComparison.OrdinalIgnoreCase)).Select(
                d =>
                    new
                    {
                        d.folder,
                        d.watchFolder
                    }).ToList();

                var movieFolders =
                folders.Select(item => item.folder).ToList();

                // File kinds are stored as enum names, so the filter compares with "Movie", the
                // name of MediaKind.Movie.
                string type = MediaKind.Movie.ToString();
                // Loads movie-kind files into memory, keeps those in a matched folder, and joins
                // them through MovieAndTVShowFile to MovieAndTVShow. Each row carries the file's
                // folder path and watch folder, which the folder-name fallback in ProcessFiles
                // uses.
                List<MovieAndTVShowInfo> result =
                   (from file in mediaLibrary.Entities.File.Where(@file => @file.MediaKindString == type).ToList()
                        .Where(item => movieFolders.Any(folder => folder.folder.PKFolder == item.FKFolder)).ToList()
                    join folderToWatchFolder in folders
                    on file.FKFolder equals folderToWatchFolder.folder.folder.PKFolder
                    join movieFile in entities.MovieAndTVShowFile
                    on file.PKFile equals movieFile.FKFile
                    join movie in entities.MovieAndTVShow
                    on movieFile.FKMovieAndTVShow equals movie.PKMovieAndTVShow
                    select new MovieAndTVShowInfo(movie, folderToWatchFolder.folder.DriveName + folderToWatchFolder.folder.folder.FolderName,
                        folderToWatchFolder.watchFolder, file.FileName)).ToList();

                // totalCount is set once here and used in every progress report as the fixed
                // total.
                this.allFilesToProcess = result;
                restItems = allFilesToProcess;
                this.totalCount = allFilesToProcess.Count;
            }
        }
    }
}
