/*
 * Refreshes TV shows flagged for update by fetching show, season and episode details from TMDb,
 * downloading poster and still images into folders under the app-data "tvshows" directory, and
 * writing the fetched fields back into the local media library. The constructor loads the flagged
 * shows and can remap their TMDb ids. The task framework then calls OnTaskStarted to create the
 * enumerator, ProcessChunk once per show until it returns false, and finally OnTaskCompleted. Each
 * chunk runs OnAction, which calls ProcessTVShow, then ProcessSeason and ProcessEpisode for
 * seasons and episodes already in the library, and last clears the show's NeedUpdate flag. Network
 * waits share one cancellation token that CancelCommand cancels, while the isAbort flag stops work
 * between steps.
 */
namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Ellemex.FileScannerLib.MovieDatabases.MovieDatabaseHelper;
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Framework.SmmBasics.Extensions;
    using Ellemex.Framework.Toolkit;
    using Ellemex.Library;
    using Ellemex.MediaLibrary;
    using TMDbAPILib.JsonObject.General;
    using TMDbAPILib.JsonObject.Search;
    using TMDbAPILib.JsonObject.TvShows;
    using MHSTackTrace = Ellemex.Framework.MediaLibrary.Helper.MHStackTrace;

    /// <summary>
    /// A task run by the framework's chunked scheduler at Move2KOrMovie priority, handling one TV
    /// show per chunk. Its instance fields hold the state that all methods below share: the
    /// enumerator, the progress counters, the start time, one HttpClient and one cancellation
    /// source.
    /// </summary>
    public class UpdateSelectTVShowTask : Ellemex.Framework.SmmBasics.Task
    {
        /// <summary>
        /// Occurs when [get online movie information progress changed].
        /// </summary>
        public static event EventHandler<GetOnlineMovieAndTVShowInfoEventArgs> GetOnlineTVShowInfoProgressChanged;

        /// <summary>
        /// Cancellation token source
        /// </summary>
        private CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

        /// <summary>
        /// The is abort
        /// </summary>
        private bool isAbort;

        /// <summary>
        /// The media items
        /// </summary>
        private IEnumerable<Ellemex.Framework.MediaLibrary.MovieAndTVShow> mediaItems;

        /// <summary>
        /// The enumerator
        /// </summary>
        private IEnumerator<Ellemex.Framework.MediaLibrary.MovieAndTVShow> enumerator;

        /// <summary>
        /// Http client
        /// </summary>
        private HttpClient httpClient = new HttpClient(new SimpleHttpClientHandler());

        /// <summary>
        /// The default season
        /// </summary>
        private const int defaultSeason = 1;

        /// <summary>
        /// Cover Image Save Folder Path Base
        /// </summary>
        private string CoverImageSaveFolderPathBase = DefaultSettings.BaseDirectoryForAppData + "\\tvshows\\";

        /// <summary>
        /// The start time.
        /// </summary>
        private DateTime startTime;

        /// <summary>
        /// The total count.
        /// </summary>
        private int totalCount;

        /// <summary>
        /// The finished count.
        /// </summary>
        private int finishedCount;

        /// <summary>
        /// The maximum image number
        /// </summary>
        private const int MAXIMAGENUM = 10;

        /// <summary>
        /// The real character name for a crew of type Director
        /// </summary>
        private const string DIRECTOR = "Director";

        /// <summary>
        /// The real character name for a crew of type Writer
        /// </summary>
        private const string WRITER = "Writer";

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateSelectTVShowTask"/> class.
        /// </summary>
        /// <param name="idsMap">Map of the movies which using old TMDB id and should be updated with a new id</param>
        public UpdateSelectTVShowTask(IDictionary<string, string> idsMap = null)
            : base(Ellemex.Framework.SmmBasics.TaskPriority.Move2KOrMovie)
        {
            // The returned sequence is enumerated three times: by the remap loop below, by Count,
            // and again in OnTaskStarted.
            this.mediaItems = MovieAndTVShowDatabaseHelper.GetTVShowFromDatabaseNeedUpdate();

            // Without a map, no ids change. Each show whose current TMDBId is a key in the map
            // gets the mapped value. For example, a map {"123":"456"} turns a show with id "123"
            // into "456" before any TMDb lookup uses it.
            if (idsMap != null)
            {
                foreach (var item in this.mediaItems)
                {
                    if (idsMap.ContainsKey(item.TMDBId))
                    {
                        item.TMDBId = idsMap[item.TMDBId];
                    }
                }
            }

            // totalCount is fixed here and finishedCount grows in ProcessChunk. Together they
            // drive the progress event, TotalProgress and TotalRemainTime.
            this.totalCount = this.mediaItems.Count();
            this.finishedCount = 0;
        }

        #region ITask Members
        #region Task
        /// <summary>
        /// Aborts this instance.
        /// </summary>
        public override void Abort()
        {
            base.Abort();
            // isAbort is checked by OnAction, by ProcessSeason's download loop and by
            // DownloadImage between steps. Abort does not cancel the token, so a network wait
            // already under way runs until it ends.
            this.isAbort = true;
        }

        /// <summary>
        /// Processes the chunk.
        /// </summary>
        /// <returns>
        /// <c>false</c> if the task is done; otherwise <c>true</c>.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            // IsAborted comes from the base class. Once it is set, the task reports itself done
            // without touching the enumerator.
            if (this.IsAborted)
            {
                return false;
            }

            try
            {
                // The enumerator is created in OnTaskStarted, so that method must run before the
                // first chunk. One show is handled per call: true asks for another chunk, while
                // false (items exhausted, or an exception) ends the task.
                if (this.enumerator.MoveNext())
                {
                    this.OnAction(this.enumerator.Current);
                    // The counter advances even when OnAction returned early for the show, for
                    // example after an abort or when TMDb had no data.
                    ++this.finishedCount;
                    return true;
                }
            }
            catch (Exception ex)
            {
                // An exception escaping OnAction, such as one from the database helper calls
                // outside its try blocks, is traced. The method then returns false, so the
                // remaining shows are not processed in this run.
                MHSTackTrace.Instance.Trace(ex);
            }

            return false;
        }

        /// <summary>
        /// Called when [task started].
        /// </summary>
        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();

            // startTime anchors the remaining-time estimate computed in TotalRemainTime.
            this.enumerator = this.mediaItems.GetEnumerator();
            this.startTime = DateTime.Now;
        }

        /// <summary>
        /// Called when [task completed].
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void OnTaskCompleted()
        {
            try
            {
                base.OnTaskCompleted();

                // The enumerator is dropped after the base completion runs. Exceptions are traced,
                // not rethrown.
                this.enumerator = null;
            }
            catch (Exception ex)
            {
                MHSTackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Downloads the images.
        /// </summary>
        /// <param name="urls">The urls.</param>
        /// <param name="filePath">The file path.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void DownloadImages(IList<Uri> urls, string filePath)
        {
            // Each local file name is the last segment of the URL path; for example,
            // ".../w500/abc.jpg" becomes filePath + "abc.jpg". URLs whose file already exists are
            // filtered out before anything is fetched.
            urls = urls.Where(url => !System.IO.File.Exists(filePath + url.AbsolutePath.Split("/".ToCharArray()).Last())).ToList();

            var downloadTasks = new List<System.Threading.Tasks.Task>();
            foreach (var url in urls)
            {
                // All downloads start at once on the shared HttpClient. WaitAll then blocks until
                // every one finishes, or throws OperationCanceledException when the token is
                // cancelled.
                downloadTasks.Add(this.httpClient.GetByteArrayAsync(url));
            }

            System.Threading.Tasks.Task.WaitAll(downloadTasks.ToArray(), this.cancelTokenSource.Token);

            // One task is added per remaining URL, so the two counts match unless that loop
            // changes.
            if (urls.Count != downloadTasks.Count)
            {
                throw new ArgumentException("download image count is not correct!");
            }

            for (int i = 0; i < urls.Count; ++i)
            {
                string fileName;

                // The tasks are index-aligned with urls. Each byte array is decoded with
                // System.Drawing and re-saved as JPEG, whatever its source format.
                using (var image = System.Drawing.Image.FromStream(new System.IO.MemoryStream((downloadTasks[i] as Task<byte[]>).Result)))
                {
                    fileName = filePath + urls[i].AbsolutePath.Split("/".ToCharArray()).Last();
                    image.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }
        }

        /// <summary>
        /// Downloads the image.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="fileName">The file name.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void DownloadImage(Uri uri, string fileName)
        {
            try
            {
                // An existing target file is never fetched again, so a rerun only downloads new
                // images. Nothing is fetched once the task is aborted.
                if (!System.IO.File.Exists(fileName) && !this.isAbort)
                {
                    Task<byte[]> downloadTask = this.httpClient.GetByteArrayAsync(uri);
                    // A cancelled token makes this wait throw OperationCanceledException. The
                    // catch below traces it like any other failure, so one bad image never stops
                    // the caller's loop.
                    downloadTask.Wait(this.cancelTokenSource.Token);

                    // The downloaded bytes are decoded as an image and written as JPEG to the
                    // exact fileName the caller built.
                    using (var image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(downloadTask.Result)))
                    {
                        image.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                }
            }
            catch (Exception ex)
            {
                MHSTackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Processes the season.
        /// </summary>
        /// <param name="tmdbSeason">The TMDB season.</param>
        /// <param name="season">The season.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "directorsString")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "writersString")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.String.Join(System.String,System.String[])")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void ProcessSeason(TvSeason tmdbSeason, Ellemex.Framework.MediaLibrary.MovieAndTVShow tvShow, Framework.MediaLibrary.TVShowSeason season, TvShow tmdbTV, bool excutive = true)
        {
            // The caller in OnAction passes true. Passing false makes the whole season update a
            // no-op.
            if (!excutive)
            {
                return;
            }

            string posterPath = tmdbSeason.PosterPath;
            if (!posterPath.IsNullOrEmpty())
            {
                posterPath = Path.GetFileNameWithoutExtension(posterPath);
            }

            string directorsString = string.Empty;
            string writersString = string.Empty;

            try
            {
                List<Uri> urls = new List<Uri>();

                string imageSize = TMDbHelper.Client.PosterImageSize;
                // Up to MAXIMAGENUM (10) poster URLs are collected. If the main poster is not
                // among the first takeCount gallery posters, it is added first and one fewer
                // gallery poster is taken. For example, 15 posters without the main one in the
                // first 10 give the main poster plus 9 gallery posters, while 4 posters that
                // include it give 4 URLs.
                if (tmdbSeason.Images.Posters.Count > 0)
                {
                    int takeCount = tmdbSeason.Images.Posters.Count > MAXIMAGENUM ? MAXIMAGENUM : tmdbSeason.Images.Posters.Count;
                    if (!tmdbSeason.Images.Posters.Take(takeCount).Any(item => item.FilePath == tmdbSeason.PosterPath))
                    {
                        urls.Add(TMDbHelper.Client.GetImageUrl(imageSize, tmdbSeason.PosterPath, false));
                        --takeCount;
                    }

                    foreach (var i in tmdbSeason.Images.Posters.Take(takeCount))
                    {
                        // Gallery entries with an empty FilePath are skipped, so the list can hold
                        // fewer than takeCount URLs.
                        if (!string.IsNullOrEmpty(i.FilePath))
                        {
                            urls.Add(TMDbHelper.Client.GetImageUrl(imageSize, i.FilePath, false));
                        }
                    }
                }
                else
                {
                    // With no gallery posters, only the season's main poster URL is used.
                    urls.Add(TMDbHelper.Client.GetImageUrl(imageSize, tmdbSeason.PosterPath, false));
                }

                // Season images go to <base>\tvshows\<TMDb show id>\<TMDb season id>\, and the
                // folder is created on first use.
                var filePathBase = this.CoverImageSaveFolderPathBase + tmdbTV.Id.ToString(System.Globalization.CultureInfo.CurrentCulture) + "\\" + tmdbSeason.Id + "\\";
                if (!Directory.Exists(filePathBase))
                {
                    Directory.CreateDirectory(filePathBase);
                }

                if (urls.Count > 0)
                {
                    // The cleanup folder is keyed by the library primary key and the season
                    // number. With key 42 and season 2, the format gives "<base>-42\-2\".
                    string di = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}-{1}\\-{2}\\", this.CoverImageSaveFolderPathBase, tvShow.PKMovieAndTVShow, season.Season);

                    // Max image count = 10.
                    int canCopyCount = MAXIMAGENUM - urls.Count;

                    // Delete images when the current images more than 10.
                    if (System.IO.Directory.Exists(di))
                    {
                        int index = 1;
                        // Files are kept in the order GetFiles lists them. index only advances on
                        // kept files, so the first canCopyCount files survive and the rest are
                        // deleted. For example, 7 new URLs give canCopyCount 3, so 3 files stay. A
                        // failed delete only logs a warning.
                        foreach (string file in System.IO.Directory.GetFiles(di).ToList())
                        {
                            if (System.IO.File.Exists(file))
                            {
                                if (index > canCopyCount)
                                {
                                    try
                                    {
                                        System.IO.File.Delete(file);
                                    }
                                    catch (Exception ex)
                                    {
                                        System.Diagnostics.Trace.TraceWarning(ex.Message);
                                    }
                                }
                                else
                                {
                                    index++;
                                }
                            }
                        }
                    }
                }

                foreach (var url in urls)
                {
                    // Returning here also skips the library update below, so the season's stored
                    // fields stay as they were.
                    if (this.isAbort)
                    {
                        return;
                    }

                    var filePath = filePathBase + url.AbsolutePath.Split("/".ToCharArray()).Last();

                    DownloadImage(url, filePath);
                }

                // The season fields are assigned and saved inside the delegate given to
                // LocalLibrary.Invoke. A failure there is traced inside the delegate.
                MediaLibraries.LocalLibrary.Invoke((mediaLibrary) =>
                    {
                        try
                        {
                            var startsString = string.Empty;
                            var originalTitle = string.Empty;
                            var featuredCrewString = string.Empty;
                            // When credits are missing, SeasonRegulars is stored as an empty
                            // string.
                            if (tmdbSeason.Credits != null)
                            {
                                var starts = tmdbSeason.Credits.Cast.Select(i => i.Name);
                                // Cast names are joined with ";", for example "A;B".
                                startsString = string.Join(";", starts.ToArray());

                                var directors = tmdbSeason.Credits.Crew.Where(i => i.Name == DIRECTOR).Select(i => i.Name);
                                directorsString = string.Join(";", directors.ToArray());

                                var writers = tmdbSeason.Credits.Crew.Where(i => i.Job == WRITER).Select(i => i.Name);
                                writersString = string.Join(";", writers.ToArray());
                            }

                            var nameString = string.Empty;
                            if (tmdbSeason.Name != null)
                            {
                                nameString = tmdbSeason.Name;
                            }

                            // The stored TMDb id is the season's own id. The release date and year
                            // come from the show's first air date, formatted with the current
                            // culture, and stay empty when that date is missing.
                            var tmdbIDString = tmdbSeason.Id.ToString();
                            var releasedString = string.Empty;
                            var yearString = string.Empty;
                            if (tmdbTV.FirstAirDate.HasValue)
                            {
                                releasedString = tmdbTV.FirstAirDate.Value.ToShortDateString();
                                yearString = tmdbTV.FirstAirDate.Value.Year.ToString(System.Globalization.CultureInfo.CurrentCulture);
                            }

                            string posterFileNameString = string.Empty;
                            // Posters holds the poster file name without its extension, so
                            // "/abc.jpg" becomes "abc". It is empty when there is no poster path.
                            if (!tmdbSeason.PosterPath.IsNullOrEmpty())
                            {
                                posterFileNameString = Path.GetFileNameWithoutExtension(tmdbSeason.PosterPath);
                            }

                            season.Name = nameString;
                            season.DateReleased = releasedString;
                            season.Year = yearString;
                            season.SeasonRegulars = startsString;
                            season.Posters = posterFileNameString;
                            season.TMDBId = tmdbIDString;

                            // Save(true) is called after every field is assigned, so all the
                            // season's changes are saved together.
                            mediaLibrary.Save(true);
                        }
                        catch (Exception ex)
                        {
                            MHSTackTrace.Instance.Trace(ex);
                        }
                    });
            }
            catch (Exception ex)
            {
                MHSTackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Processes the episode.
        /// </summary>
        /// <param name="episode">The episode.</param>
        /// <param name="movieAndTVShow">The movie and tv show.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void ProcessEpisode(TvSeasonEpisode episode, Ellemex.Framework.MediaLibrary.TVShowEpisode episodesSaving, string fileNamePart, long movieAndTVShow)
        {
            // fileNamePart comes from OnAction as "<show id>\<season id>\<episode id>-<episode
            // key>", or without the season id, so each episode gets its own image folder.
            string filePathBase = CoverImageSaveFolderPathBase + fileNamePart + "\\";

            if (!Directory.Exists(filePathBase))
            {
                Directory.CreateDirectory(filePathBase);
            }

            string downOnCurrentFile;
            // The still image URL is built with the poster image size, and the local file is named
            // after the URL's last path segment.
            System.Uri path = TMDbHelper.Client.GetImageUrl(TMDbHelper.Client.PosterImageSize, episode.StillPath, false);

            downOnCurrentFile = filePathBase + path.AbsolutePath.Split("/".ToCharArray()).Last();

            if (!string.IsNullOrEmpty(downOnCurrentFile))
            {
                // delete old images

                string filePathBaseOut = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}-{1}\\-{2}\\-{3}", CoverImageSaveFolderPathBase, movieAndTVShow, episodesSaving.Season, episodesSaving.Episode);
                // The old-image folder is keyed by show key, season and episode. When it holds 10
                // or more files, only the last one listed is deleted, so each run frees at most
                // one slot.
                if (Directory.Exists(filePathBaseOut))
                {
                    var subFiles = Directory.GetFiles(filePathBaseOut).ToList();
                    if (subFiles.Count >= MAXIMAGENUM)
                    {
                        string fileNameNeedDelete = subFiles.Last();
                        try
                        {
                            System.IO.File.Delete(fileNameNeedDelete);
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Trace.TraceWarning(ex.Message);
                        }
                    }
                }
            }

            // download image from tmdb
            DownloadImage(path, downOnCurrentFile);

            // The episode fields are written inside the delegate given to
            // LocalLibrary.BeginInvoke. Writers is always overwritten, even with an empty string,
            // while Directors changes only when TMDb lists at least one.
            MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
            {
                try
                {
                    String directorsString = string.Empty;
                    String writersString = string.Empty;

                    if (episode.Crew != null)
                    {
                        var directors = episode.Crew.Where(i => i.Job == DIRECTOR).Select(i => i.Name);
                        // Episode names are joined with ",", unlike the ";" used for show and
                        // season lists.
                        directorsString = string.Join(",", directors.ToArray());

                        var writers = episode.Crew.Where(i => i.Job == WRITER).Select(i => i.Name);
                        writersString = string.Join(",", writers.ToArray());
                    }

                    string tmdbIDString = episode.Id.ToString(System.Globalization.CultureInfo.CurrentCulture);

                    episodesSaving.Writers = writersString;

                    if (!directorsString.IsNullOrEmpty())
                    {
                        episodesSaving.Directors = directorsString;
                    }

                    // Without an air date, the stored DateReleased is left unchanged.
                    if (episode.AirDate.HasValue) episodesSaving.DateReleased = episode.AirDate.Value.ToShortDateString();
                    episodesSaving.Name = episode.Name;
                    // The rating keeps one decimal only when the invariant-culture text of the value
                    // contains ".", so a whole number such as 8 is stored as "8".
                    if (episode.VoteAverage.ToString(System.Globalization.CultureInfo.InvariantCulture).Contains("."))
                    {
                        // A fractional value is rounded to one decimal, so 7.46 is stored as
                        // "7.5".
                        episodesSaving.Rating = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0}", episode.VoteAverage);
                    }
                    else
                    {
                        episodesSaving.Rating = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0}", episode.VoteAverage);
                    }

                    episodesSaving.Posters = Path.GetFileNameWithoutExtension(episode.StillPath);
                    episodesSaving.TMDBId = tmdbIDString;

                    // Only the first file link matching the show key, season and episode is used.
                    // Its File row's Title is then rewritten from the episode name.
                    var movieFiles = mediaLibrary.Entities.MovieAndTVShowFile.Where(movieFile => movieFile.FKMovieAndTVShow == movieAndTVShow &&
                            movieFile.Season == episodesSaving.Season &&
                            movieFile.Episode == episodesSaving.Episode).FirstOrDefault();

                    if (movieFiles != null)
                    {
                        var file = mediaLibrary.Entities.File.Where(file => file.PKFile == movieFiles.FKFile).FirstOrDefault();

                        if (file != null && !episodesSaving.Name.IsNullOrEmpty())
                        {
                            // The episode value is appended unless the name already contains it.
                            // For example, name "Pilot" with episode "1" becomes "Pilot 1", while
                            // "Part 1" stays as it is.
                            if (episodesSaving.Name.Contains(episodesSaving.Episode))
                            {
                                file.Title = episodesSaving.Name;
                            }
                            else
                            {
                                file.Title = episodesSaving.Name + " " + episodesSaving.Episode;
                            }
                        }
                    }

                    mediaLibrary.Save(true);
                }
                catch (Exception ex)
                {
                    MHSTackTrace.Instance.Trace(ex);
                }
            });
        }

        /// <summary>
        /// Processes the TV show.
        /// </summary>
        /// <param name="tmdbTV">The TMDB tv.</param>
        /// <param name="tvShow">The tv show.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void ProcessTVShow(TvShow tmdbTV, Ellemex.Framework.MediaLibrary.MovieAndTVShow tvShow)
        {
            // Show posters are chosen by the same rule as in ProcessSeason: at most 10 URLs, with
            // the main poster first when it is not among the first ones.
            string posterPath = tmdbTV.PosterPath;
            if (!posterPath.IsNullOrEmpty())
            {
                posterPath = Path.GetFileNameWithoutExtension(posterPath);
            }

            try
            {
                List<Uri> urls = new List<Uri>();

                string imageSize = TMDbHelper.Client.PosterImageSize;
                if (tmdbTV.Images.Posters.Count > 0)
                {
                    int takeCount = tmdbTV.Images.Posters.Count > MAXIMAGENUM ? MAXIMAGENUM : tmdbTV.Images.Posters.Count;
                    if (!tmdbTV.Images.Posters.Take(takeCount).Any(item => item.FilePath == tmdbTV.PosterPath))
                    {
                        urls.Add(TMDbHelper.Client.GetImageUrl(imageSize, tmdbTV.PosterPath, false));
                        --takeCount;
                    }

                    foreach (var i in tmdbTV.Images.Posters.Take(takeCount))
                    {
                        if (!string.IsNullOrEmpty(i.FilePath))
                        {
                            urls.Add(TMDbHelper.Client.GetImageUrl(imageSize, i.FilePath, false));
                        }
                    }
                }
                else
                {
                    urls.Add(TMDbHelper.Client.GetImageUrl(imageSize, tmdbTV.PosterPath, false));
                }

                // The folder name uses the TMDb id formatted with the invariant culture, giving
                // <base>\tvshows\<id>\.
                var fileNamePart = tmdbTV.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);

                var filePath = this.CoverImageSaveFolderPathBase + fileNamePart + "\\";
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                if (urls.Count > 0)
                {
                    // The cleanup folder "<base>-<library key>\" follows the same
                    // keep-the-first-canCopyCount rule as the season cleanup.
                    string di = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}-{1}\\", this.CoverImageSaveFolderPathBase, tvShow.PKMovieAndTVShow);

                    // Max image count = 10.
                    int canCopyCount = MAXIMAGENUM - urls.Count;

                    // Delete images when the current images more than 10.
                    if (System.IO.Directory.Exists(di))
                    {
                        int index = 1;
                        foreach (string file in System.IO.Directory.GetFiles(di).ToList())
                        {
                            if (System.IO.File.Exists(file))
                            {
                                if (index > canCopyCount)
                                {
                                    try
                                    {
                                        System.IO.File.Delete(file);
                                    }
                                    catch (Exception ex)
                                    {
                                        System.Diagnostics.Trace.TraceWarning(ex.Message);
                                    }
                                }
                                else
                                {
                                    index++;
                                }
                            }
                        }
                    }
                }

                // No abort check is needed in this loop, because DownloadImage itself skips every
                // fetch once isAbort is set.
                foreach (var url in urls)
                {
                    var downOnCurrentFile = filePath + url.AbsolutePath.Split("/".ToCharArray()).Last();

                    DownloadImage(url, downOnCurrentFile);
                }

                // The show fields are written inside the delegate given to
                // LocalLibrary.BeginInvoke. Cast, countries, creators, writers, genres and
                // languages are each joined with ";". Any exception, for example from a missing
                // Credits or ContentRatings, is traced inside the delegate.
                MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
                {
                    try
                    {
                        var starts = tmdbTV.Credits.Cast.Select(i => i.Name);
                        tvShow.Starts = string.Join(";", starts.ToArray());
                        tvShow.OriginalTitle = tmdbTV.OriginalName;
                        var countries = tmdbTV.OriginCountry.Select(i => i);
                        tvShow.Country = string.Join(";", countries.ToArray());

                        var companies = tmdbTV.CreatedBy.Select(i => i.Name);
                        tvShow.FeaturedCrew = string.Join(";", companies.ToArray());

                        var writers = tmdbTV.Credits.Crew.Where(i => i.Job == WRITER).Select(i => i.Name);
                        tvShow.Writers = string.Join(";", writers.ToArray());

                        var genres = tmdbTV.Genres.Select(i => i.Name);
                        tvShow.Genres = string.Join(";", genres.ToArray());

                        // Each content rating is stored as "<country code>:<rating>", for example
                        // "US:TV-14", and the entries are joined with ";".
                        var contentRatings = tmdbTV.ContentRatings.Results.Select(i => i.Iso_3166_1 + ":" + i.Rating);
                        tvShow.ContentRating = string.Join(";", contentRatings.ToArray());

                        tvShow.Name = tmdbTV.Name;
                        if (tmdbTV.VoteAverage.ToString(System.Globalization.CultureInfo.InvariantCulture).Contains("."))
                        {
                            tvShow.Rating = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0}", tmdbTV.VoteAverage);
                        }
                        else
                        {
                            tvShow.Rating = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0}", tmdbTV.VoteAverage);
                        }

                        tvShow.Languages = string.Join(";", tmdbTV.Languages.ToArray());
                        if (tmdbTV.FirstAirDate.HasValue)
                        {
                            tvShow.Year = tmdbTV.FirstAirDate.Value.Year.ToString(System.Globalization.CultureInfo.CurrentCulture);
                            tvShow.DateReleased = tmdbTV.FirstAirDate.Value.ToShortDateString();
                        }

                        // Posters, Year and DateReleased are only overwritten when TMDb supplies a
                        // poster path or a first air date.
                        if (!tmdbTV.PosterPath.IsNullOrEmpty())
                        {
                            tvShow.Posters = Path.GetFileNameWithoutExtension(tmdbTV.PosterPath);
                        }

                        // TMDBId is written back from the fetched show's id.
                        tvShow.TMDBId = tmdbTV.Id.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        mediaLibrary.Save(true);
                    }
                    catch (Exception ex)
                    {
                        MHSTackTrace.Instance.Trace(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                // Security and IO-related exceptions are ignored silently, while every other
                // exception is traced.
                if (ex is SmmException || ex is PathTooLongException || ex is NotSupportedException || ex is ArgumentException || ex is ArgumentNullException)
                {
                    MHSTackTrace.Instance.Trace(ex);
                }
                else if (ex is System.Security.SecurityException || ex.IsIORelatedException())
                {
                    // Ignore
                }
                else
                {
                    MHSTackTrace.Instance.Trace(ex);
                }
            }
        }

        /// <summary>
        /// Processes the TV show with its seasons and episodes.
        /// </summary>
        /// <param name="tvShow">The tv show.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "tv")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected virtual void OnAction(Ellemex.Framework.MediaLibrary.MovieAndTVShow tvShow)
        {
            // Returning here, like every early return below, skips the NeedUpdate reset at the end
            // of the method.
            if (tvShow == null || this.isAbort)
            {
                return;
            }

            // The event is copied to a local before the null check, so a handler removed between
            // the check and the call cannot cause a null invocation. The event fires before the
            // show is processed; for example, 5 total and 2 finished report RestCount 3.
            var progress = GetOnlineTVShowInfoProgressChanged;
            if (progress != null)
            {
                progress(this, new GetOnlineMovieAndTVShowInfoEventArgs { RestCount = this.totalCount - this.finishedCount, TotalCount = this.totalCount, ProcessCount = this.finishedCount });
            }

            TvShow tmdbTV = null;

            try
            {
                // TMDBId is parsed as an int with the current culture. A non-numeric id throws,
                // the exception is traced, tmdbTV stays null, and the method returns.
                var getResult = TMDbHelper.Client.GetTvShowDetailAsync(Convert.ToInt32(tvShow.TMDBId, System.Globalization.CultureInfo.CurrentCulture), null);
                getResult.Wait(this.cancelTokenSource.Token);
                if (getResult.Result == null)
                {
                    return;
                }

                tmdbTV = getResult.Result;
            }
            catch (Exception ex)
            {
                MHSTackTrace.Instance.Trace(ex);
            }

            if (tmdbTV == null)
            {
                return;
            }

            // The show-level data is refreshed first. Seasons are handled only when TMDb lists at
            // least one, and otherwise control falls straight to the NeedUpdate reset.
            this.ProcessTVShow(tmdbTV, tvShow);

            if (tmdbTV.Seasons.Count > 0)
            {
                //获取已有的season
                var seasons = MovieAndTVShowDatabaseHelper.GetSeasonsByTVShow(tvShow);
                TvSeason getSeasonResult = null;

                // Each library season is fetched inside its own try block, so one failed season
                // does not stop the others. An abort returns at once and leaves the show flagged.
                if (seasons.Count > 0)
                {
                    foreach (var seasonNum in seasons)
                    {
                        try
                        {
                          if (this.isAbort)
                          {
                            return;
                          }

                            int tmdId = Convert.ToInt32(tvShow.TMDBId, System.Globalization.CultureInfo.CurrentCulture);
                            var GetSeason = TMDbHelper.Client.GetTvSeasonDetailAsync(tmdId, seasonNum, null);
                            GetSeason.Wait(this.cancelTokenSource.Token);
                            getSeasonResult = GetSeason.Result;
                            if (getSeasonResult == null)
                            {
                                continue;
                            }

                            // A response with no id, no episodes and no name is treated as an
                            // empty season and skipped.
                            if (getSeasonResult.Id == null && getSeasonResult.Episodes == null && getSeasonResult.Name == null)
                            {
                                continue;
                            }

                            // Only seasons already in the library are updated. ProcessSeason runs
                            // before that season's episodes are handled.
                            var season = MovieAndTVShowDatabaseHelper.FindSeason(getSeasonResult, tvShow);

                            if (season != null)
                            {
                                ProcessSeason(getSeasonResult, tvShow, season, tmdbTV, true);
                            }

                            if (season == null)
                            {
                                continue;
                            }

                            var episodeNums = MovieAndTVShowDatabaseHelper.GetEpisodeByTVSeason(season);

                            // Only episodes whose numbers exist in the library are handled. For
                            // example, library episodes {1,2} against TMDb episodes 1 to 10
                            // produce two ProcessEpisode calls.
                            foreach (TvSeasonEpisode episode in getSeasonResult.Episodes.Where(i => episodeNums.Contains(i.EpisodeNumber)).ToList())
                            {
                                var theEpisode = MovieAndTVShowDatabaseHelper.FindEpisode(episode, tvShow);
                                if (theEpisode != null)
                                {
                                // The image folder includes the TMDb season id, for example
                                // "100\200\300-7" for show 100, season 200, episode 300 and
                                // library episode key 7.
                                string fileNamePart = tmdbTV.Id.ToString(System.Globalization.CultureInfo.CurrentCulture) + "\\" + getSeasonResult.Id + "\\" + episode.Id + "-" + theEpisode.PKTVShowEpisode;
                                    this.ProcessEpisode(episode, theEpisode, fileNamePart, tvShow.PKMovieAndTVShow);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MHSTackTrace.Instance.Trace(ex);
                        }
                    }
                }
                else
                {
                    //在库里没有season信息
                    var episodeNums = MovieAndTVShowDatabaseHelper.GetEpisodeByTVShow(tvShow);
                    // With no seasons and no episodes in the library, the method returns and the
                    // show stays flagged.
                    if (episodeNums.Count == 0)
                    {
                        return;
                    }

                    //认为从第一季开始
                    //将episodes更新
                    try
                    {
                        if (this.isAbort)
                        {
                            return;
                        }

                        int tmdId = Convert.ToInt32(tvShow.TMDBId, System.Globalization.CultureInfo.CurrentCulture);
                        // Without stored seasons, TMDb season 1 is fetched. A null result returns
                        // early, and the show stays flagged.
                        var GetSeason = TMDbHelper.Client.GetTvSeasonDetailAsync(tmdId, 1, null);
                        GetSeason.Wait(this.cancelTokenSource.Token);
                        getSeasonResult = GetSeason.Result;
                        if (getSeasonResult == null)
                        {
                            return;
                        }

                        foreach (TvSeasonEpisode episode in getSeasonResult.Episodes.Where(i => episodeNums.Contains(i.EpisodeNumber)).ToList())
                        {
                            Ellemex.Framework.MediaLibrary.TVShowEpisode theEpisode = null;
                            theEpisode = MovieAndTVShowDatabaseHelper.FindEpisode(episode, tvShow);
                            if (theEpisode != null)
                            {
                                // Here the folder omits the season id, for example "100\300-7".
                                string fileNamePart = tmdbTV.Id.ToString(System.Globalization.CultureInfo.CurrentCulture) + "\\" + episode.Id + "-" + theEpisode.PKTVShowEpisode;
                                this.ProcessEpisode(episode, theEpisode, fileNamePart, tvShow.PKMovieAndTVShow);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MHSTackTrace.Instance.Trace(ex);
                    }
                }
            }

            // The show is marked as updated only after every earlier step has run without an early
            // return. The flag change is written inside the delegate given to
            // LocalLibrary.BeginInvoke and then saved.
            MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
            {
                try
                {
                    tvShow.NeedUpdate = false;
                    mediaLibrary.Save(true);
                }
                catch (Exception ex)
                {
                    MHSTackTrace.Instance.Trace(ex);
                }
            });
        }

        #region IDisposable

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // This task creates its own HttpClient and token source per instance, so it disposes
            // them after the base disposal.
            this.httpClient.Dispose();
            this.cancelTokenSource.Dispose();
        }
        #endregion
        #endregion
        #endregion

        #region IProgress Members

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                // Description, ProgressInfo, ProgressDetails and ProgressBubble all return empty
                // strings. Only TotalProgress and TotalRemainTime carry progress.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the progress info.
        /// </summary>
        /// <value>The progress info.</value>
        public string ProgressInfo
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the progress details.
        /// </summary>
        /// <value>The progress details.</value>
        public string ProgressDetails
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the progress bubble.
        /// </summary>
        /// <value>The progress bubble.</value>
        public string ProgressBubble
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the total progress.
        /// </summary>
        /// <value>The total progress.</value>
        public int TotalProgress
        {
            get
            {
                // The percentage uses integer division: 3 of 8 finished gives 300 / 8 = 37. A
                // total of zero returns 0 instead of dividing by zero.
                return this.totalCount == 0 ? 0 : this.finishedCount * 100 / this.totalCount;
            }
        }

        /// <summary>
        /// Indicates whether this instance is indeterminate.
        /// </summary>
        /// <value><c>true</c> if this instance is indeterminate; otherwise, <c>false</c>.</value>
        public bool IsIndeterminate
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the cancel button is hidden.
        /// </summary>
        /// <value><c>true</c> if the cancel button is hidden; otherwise, <c>false</c>.</value>
        public bool IsCancelButtonHidden { get { return false; } }

        /// <summary>
        /// Gets a value indicating whether this instance is successfully done.
        /// </summary>
        /// <value><c>true</c> if this instance is successfully done; otherwise, <c>false</c>.</value>
        public bool IsSuccessfullyDone
        {
            get
            {
                // This always reports false, whatever the outcome of the run.
                return false;
            }
        }

        /// <summary>
        /// Indicates whether TotalRemainTime has been calculated.
        /// </summary>
        public bool HasTotalRemainTime
        {
            get
            {
                // This always reports true, even before the first show finishes; TotalRemainTime
                // then returns zero.
                return true;
            }
        }

        /// <summary>
        /// Retrieves the remaining time of this task.
        /// </summary>
        public TimeSpan TotalRemainTime
        {
            get
            {
                // The elapsed time is scaled by the remaining percentage. For example, 74 s at 37%
                // gives 74000 / 37 * 63 = 126000 ms. Zero progress returns TimeSpan.Zero.
                return this.TotalProgress == 0 ? TimeSpan.Zero
                                               : TimeSpan.FromMilliseconds((DateTime.Now - this.startTime).TotalMilliseconds / this.TotalProgress * (100 - this.TotalProgress));
            }
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>The cancel command.</value>
        public ICommand CancelCommand
        {
            get
            {
                // Each get builds a new command. Executing it sets isAbort and cancels the shared
                // token, so pending Wait calls throw OperationCanceledException. ProcessChunk
                // checks only the base IsAborted, so the remaining shows still pass through
                // OnAction, which returns at once and only advances finishedCount.
                return new GenericCommand()
                {
                    CanExecuteCallback = (d) => true,
                    ExecuteCallback = (d) =>
                    {
                        this.isAbort = true;
                        this.cancelTokenSource.Cancel();
                    }
                };
            }
        }

        /// <summary>
        /// Gets the go back command.
        /// </summary>
        /// <value>The go back command.</value>
        public ICommand GoBackCommand
        {
            get
            {
                // The returned command can always execute, but executing it does nothing.
                return new GenericCommand()
                {
                    CanExecuteCallback = (d) => true,
                    ExecuteCallback = (d) =>
                    {
                    }
                };
            }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        /// <value>The tool tip.</value>
        public string ToolTip
        {
            get {
                // No tool tip is provided; callers receive null.
                return null;
            }
        }
        #endregion
    }
}
