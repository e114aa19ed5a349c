/*
 * Runs a low-priority background task over the movies the database flags as needing an update. For
 * each one it fetches details from TMDb, downloads up to ten poster images into a per-movie folder
 * under the app data directory, and queues the metadata onto the media library's dispatcher to be
 * saved. The base Task drives it in order: OnTaskStarted creates the enumerator, each ProcessChunk
 * call handles one movie through OnAction, and OnTaskCompleted clears the enumerator. Success,
 * failure and finished counters feed a static progress event and the progress-bar properties.
 * Stopping uses isAbort plus a shared CancellationTokenSource that interrupts blocking waits on
 * HTTP calls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Drawing;
using System.Threading;
using System.Windows.Threading;
using System.Collections.Concurrent;
using System.Drawing.Imaging;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Extensions;
using Ellemex.Framework.ImageCache;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library;
using EllemexLib = Ellemex.MediaLibrary;
using EllemexEntity = Ellemex.Framework.MediaLibrary;
using Task = Ellemex.Framework.SmmBasics.Task;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    public class UpdateSelectMovieTask : Task
    {
        /// <summary>
        /// Counts movies for which TMDb returned details; it only increases in OnAction after a
        /// non-null result.
        /// </summary>
        private int getDataCount = 0;
        public int GetDataCount
        {
            get
            {
                return getDataCount;
            }
        }

        /// <summary>
        /// Counts movies whose fetch threw or returned null; movies skipped because they are null
        /// or the task is stopping count in neither counter.
        /// </summary>
        private int failToGetDataCount = 0;
        public int FailToGetDataCount
        {
            get
            {
                return failToGetDataCount;
            }
        }

        /// <summary>
        /// Static, so subscribers get events from every instance; it is raised at the start of each
        /// OnAction, before the current movie is counted as finished.
        /// </summary>
        public static event EventHandler<GetOnlineMovieAndTVShowInfoEventArgs> GetOnlineMovieInfoProgressChanged;

        /// <summary>
        /// Set by Abort and by CancelCommand; it is checked before each TMDb fetch and each image
        /// download, but an update already queued to the library still runs.
        /// </summary>
        private bool isAbort = false;
        private IEnumerable<EllemexEntity.MovieAndTVShow> mediaItems;
        /// <summary>
        /// Created in OnTaskStarted and cleared in OnTaskCompleted, so ProcessChunk relies on the
        /// task having started first.
        /// </summary>
        private IEnumerator<EllemexEntity.MovieAndTVShow> enumerator;

        private DateTime startTime;
        private int totalCount;
        private int finishedCount;
        /// <summary>
        /// Caps posters per movie; also decides how many old images the trimming step keeps.
        /// </summary>
        private const int MAXIMAGENUM = 10;
        private HttpClient httpClient = new HttpClient(new SimpleHttpClientHandler());
        /// <summary>
        /// Ends with a backslash; each movie's folder is appended as "&lt;tmdbId&gt;-&lt;pk&gt;\".
        /// </summary>
        private string CoverImageSaveFolderPathBase = DefaultSettings.BaseDirectoryForAppData + @"\movies" + @"\";
        /// <summary>
        /// Shared by every blocking wait; only CancelCommand cancels it, Abort does not.
        /// </summary>
        private CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Remaps stored TMDb ids before any fetch, e.g. a movie stored with TMDBId "123" and a map
        /// entry "123" to "456" is fetched as 456. totalCount is fixed here and is the basis of all
        /// progress values.
        /// </summary>
        public UpdateSelectMovieTask(IDictionary<string, string> idsMap = null)
            : base(TaskPriority.Low)
        {
            this.mediaItems = MovieAndTVShowDatabaseHelper.GetMovieFromDatabaseNeedUpdate();

            if(idsMap!=null)
            {
                foreach (var item in mediaItems)
                {

                    if(idsMap.ContainsKey(item.TMDBId))
                    {
                        item.TMDBId = idsMap[item.TMDBId];
                    }
                }
            }

            this.totalCount = mediaItems.Count();
            this.finishedCount = 0;
        }

        public override void Abort()
        {
            base.Abort();
            this.isAbort = true;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            if (base.IsAborted)
            {
                return false;
            }

            try
            {
                if (enumerator.MoveNext())
                {
                    this.OnAction(enumerator.Current);
                    this.finishedCount++;
                    return true;
                }
            }
            catch (System.Exception error)
            {
                MHStackTrace.Instance.Trace(error);
            }

            return false;
        }

        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();

            // Iteration starts from the first movie each time the task starts, and startTime is
            // the baseline for TotalRemainTime.
            this.enumerator = this.mediaItems.GetEnumerator();
            this.startTime = DateTime.Now;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void OnTaskCompleted()
        {
            try
            {
                base.OnTaskCompleted();

                this.enumerator = null;
            }
            catch (System.Exception error)
            {
                MHStackTrace.Instance.Trace(error);
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected virtual void OnAction(EllemexEntity.MovieAndTVShow movie)
        {
            if (GetOnlineMovieInfoProgressChanged != null)
            {
                GetOnlineMovieInfoProgressChanged(this, new GetOnlineMovieAndTVShowInfoEventArgs()
                {
                    RestCount = this.totalCount - this.finishedCount,
                    TotalCount = this.totalCount,
                    ProcessCount = this.finishedCount,
                });
            }

            if (movie == null || this.isAbort)
            {
                return;
            }

            TMDbAPILib.JsonObject.Movies.Movie tmdbMovie = null;
            try
            {
                // A non-numeric TMDBId makes Convert.ToInt32 throw, and a cancelled token makes
                // Wait throw; both are caught below and end as a failure.
                var detailTask = TMDbHelper.Client.GetMovieDetailAsync(Convert.ToInt32(movie.TMDBId, CultureInfo.InvariantCulture), null);
                detailTask.Wait(cancelTokenSource.Token);
                tmdbMovie = detailTask.Result;
            }
            catch (System.Exception error)
            {
                MHStackTrace.Instance.Trace(error);
            }

            if(tmdbMovie==null)
            {
                failToGetDataCount++;
                return;
            }


            getDataCount++;
            try
            {
                List<Uri> coverUrlList = new List<Uri>();
                var size = TMDbHelper.Client.PosterImageSize;
                if (tmdbMovie.Images.Posters.Count > 0)
                {
                    // Example: with 15 posters index is 10; if the main poster is not among the
                    // first 10 it is added first and index drops to 9, so at most 10 URLs are
                    // collected.
                    var index = tmdbMovie.Images.Posters.Count > MAXIMAGENUM ? MAXIMAGENUM : tmdbMovie.Images.Posters.Count;

                    if (!tmdbMovie.Images.Posters.Take(index).Any((item) => { return item.FilePath == tmdbMovie.PosterPath; }))
                    {
                        coverUrlList.Add(TMDbHelper.Client.GetImageUrl(size, tmdbMovie.PosterPath, false));
                        index--;
                    }

                    foreach (var item in tmdbMovie.Images.Posters.Take(index))
                    {
                        if (!string.IsNullOrEmpty(item.FilePath))
                            coverUrlList.Add(TMDbHelper.Client.GetImageUrl(size, item.FilePath, false));
                    }
                }
                else
                {
                    // With no poster list, only the main poster path is used.
                    coverUrlList.Add(TMDbHelper.Client.GetImageUrl(size, tmdbMovie.PosterPath, false));
                }

                // Example: TMDb id 603 and primary key 42 give the folder "603-42".
                var folderName = tmdbMovie.Id.ToString(CultureInfo.InvariantCulture) + "-" + movie.PKMovieAndTVShow;
                string filePath = CoverImageSaveFolderPathBase + folderName + @"\";

                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                if (coverUrlList.Count > 0)
                {
                    // Runs synchronously on the library dispatcher to find the file linked to this
                    // movie, yielding -1 when there is none.
                    var fileID = EllemexLib.MediaLibraries.LocalLibrary.Invoke<long>(l =>
                    {
                        var file = l.Entities.MovieAndTVShowFile.FirstOrDefault(f => f.FKMovieAndTVShow == movie.PKMovieAndTVShow);
                        if (file != null)
                        {
                            return file.FKFile;
                        }

                        return -1;
                    }, DispatcherPriority.Normal);

                    if (fileID >= 0)
                    {
                        var imagePathDes = CoverImageSaveFolderPathBase + "-" + fileID + @"\";
                        // The folder checked here is the base path plus "-" and the file id, not
                        // filePath. Example: 4 URLs give needCount 6, so the first 6 existing
                        // files are kept and the 7th onward deleted; with 10 URLs every file there
                        // is removed. Failed deletes are only logged as warnings.
                        var needCount = MAXIMAGENUM - coverUrlList.Count;
                        if (Directory.Exists(imagePathDes))
                        {
                            var imgTotalCount = 1;
                            var files = Directory.GetFiles(imagePathDes).ToList();

                            foreach(var eachFile in files)
                            {
                                if(System.IO.File.Exists(eachFile))
                                {
                                    if(imgTotalCount>needCount)
                                    {
                                        try
                                        {
                                            System.IO.File.Delete(eachFile);
                                        }
                                        catch (Exception error)
                                        {
                                            Trace.TraceWarning(error.Message);
                                        }
                                    } 
                                    
                                    imgTotalCount ++;
                                }
                            }
                        }
                    }
                }
                
                foreach (var url in coverUrlList)
                {
                    // The file name is the last segment of the URL path; DownloadImage skips files
                    // that already exist, so repeated runs do not download them again.
                    var path = filePath + url.AbsolutePath.Split(@"/".ToCharArray()).Last();
                    DownloadImage(url, path);
                }

                // BeginInvoke queues the update and returns at once, so the entity changes apply
                // after finishedCount has already risen, and exceptions inside the lambda are not
                // caught by this try.
                EllemexLib.MediaLibraries.LocalLibrary.BeginInvoke((ml) =>
                {
                    // Multi-valued fields are joined with ";"; directors and writers come from
                    // crew entries whose Job matches exactly.
                    var casts = from i in tmdbMovie.Credits.Cast select i.Name;
                    movie.Starts = string.Join(";", casts.ToArray());

                    movie.OriginalTitle = tmdbMovie.OriginalTitle;
                    var countries = from i in tmdbMovie.ProductionCountries select i.Name;
                    movie.Country = string.Join(";", countries.ToArray());

                    var directors = (from i in tmdbMovie.Credits.Crew where i.Job == "Director" select i.Name);
                    movie.Directors = string.Join(";", directors.ToArray());

                    var writers = from i in tmdbMovie.Credits.Crew where i.Job == "Writer" select i.Name;
                    movie.Writers = string.Join(";", writers.ToArray());

                    var genres = from i in tmdbMovie.Genres select i.Name;
                    movie.Genres = string.Join(";", genres.ToArray());
                    movie.TMDBId = tmdbMovie.Id.ToString(CultureInfo.InvariantCulture);
                    movie.Name = tmdbMovie.Title;
                    movie.Rating = tmdbMovie.VoteAverage.ToString(CultureInfo.InvariantCulture);
                    if (tmdbMovie.ReleaseDate.HasValue)
                    {
                        movie.Year = tmdbMovie.ReleaseDate.Value.Year.ToString(CultureInfo.InvariantCulture);
                        movie.DateReleased = tmdbMovie.ReleaseDate.Value.ToShortDateString();
                    }
                    
                    if (!tmdbMovie.PosterPath.IsNullOrEmpty())
                    {
                        // Stores the poster's file name without extension, e.g. "/poster.jpg"
                        // becomes "poster".
                        movie.Posters = Path.GetFileNameWithoutExtension(tmdbMovie.PosterPath);
                    }

                    // This cleared flag is saved together with the other changes by
                    // SaveAndStartWriteBack below.
                    movie.NeedUpdate = false;

                    var movieFiles = ml.Entities.MovieAndTVShowFile.Where(movieFile => movieFile.FKMovieAndTVShow == movie.PKMovieAndTVShow).FirstOrDefault();

                    if (movieFiles != null)
                    {
                        var fileEntity = ml.Entities.File.Where(file => file.PKFile == movieFiles.FKFile).FirstOrDefault();

                        if (fileEntity != null)
                        {
                            // The file's title is only overwritten and flagged for write-back when
                            // the fetched title is not empty.
                            if(!movie.Name.IsNullOrEmpty())
                            {
                                fileEntity.Title = movie.Name;
                                fileEntity.IsMetadataNeededWriteBack = true;
                                fileEntity.OnlyWriteBackGmds = true;

                            }
                        }
                    }

                    ml.SaveAndStartWriteBack(StartWriteBack.AllFile);
                });
            }
            catch (Exception error)
            {
                // Security and IO-related exceptions are swallowed silently; every other exception
                // is traced.
                if (error is SmmException || error is PathTooLongException ||
                    error is NotSupportedException || error is ArgumentException || error is ArgumentNullException)
                {
                    MHStackTrace.Instance.Trace(error);
                }
                else if (error is System.Security.SecurityException || error.IsIORelatedException())
                { }
                else
                {
                    MHStackTrace.Instance.Trace(error);
                }
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void DownloadImages(IList<Uri> urls, string filePath)
        {
            urls = urls.Where(url => !System.IO.File.Exists(filePath + url.AbsolutePath.Split(@"/".ToCharArray()).Last())).ToList();

            var tasks = new List<System.Threading.Tasks.Task>();
            foreach (Uri url in urls)
            {
                tasks.Add(httpClient.GetByteArrayAsync(url));
            }

            System.Threading.Tasks.Task.WaitAll(tasks.ToArray(), cancelTokenSource.Token);

            if (urls.Count != tasks.Count)
            {
                throw new ArgumentException("download image count is not correct!");
            }

            for (var i = 0; i < urls.Count; ++i)
            {
                using (Image img = Image.FromStream(new MemoryStream(((System.Threading.Tasks.Task<byte[]>)tasks[i]).Result)))
                {
                    string path = filePath + urls[i].AbsolutePath.Split(@"/".ToCharArray()).Last();
                    img.Save(path, ImageFormat.Jpeg);
                }
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void DownloadImage(Uri uri, string fileName)
        {
            try
            {
                if (!System.IO.File.Exists(fileName) && !isAbort)
                {
                    var task = httpClient.GetByteArrayAsync(uri);

                    task.Wait(cancelTokenSource.Token);

                    using (Image img = Image.FromStream(new MemoryStream(task.Result)))
                    {
                        img.Save(fileName, ImageFormat.Jpeg);
                    }
                }
            }
            catch (System.Exception error)
            {
                MHStackTrace.Instance.Trace(error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The client is disposed and nulled after the base cleanup, so the task cannot
            // download after Dispose.
            this.httpClient.Dispose();
            this.httpClient = null;
            this.cancelTokenSource.Dispose();
        }

        #region ProgressBar Interface

        public string Description { get { return string.Empty; } }

        public string ProgressInfo { get { return string.Empty; } }

        public string ProgressDetails { get { return string.Empty; } }

        public string ProgressBubble { get { return string.Empty; } }

        /// <summary>
        /// Whole percent with integer division, e.g. 3 of 8 gives 300 / 8 = 37; an empty list gives
        /// 0 instead of dividing by zero.
        /// </summary>
        public int TotalProgress { get { return this.totalCount == 0 ? 0 : this.finishedCount * 100 / this.totalCount; } }


        public bool IsIndeterminate { get { return false; } }

        public bool IsCancelButtonHidden { get { return false; } }

        public bool IsSuccessfullyDone { get { return false; } }

        public bool HasTotalRemainTime { get { return true; } }

        public TimeSpan TotalRemainTime
        {
            get
            {
                if (this.TotalProgress > 0)
                {
                    // Elapsed time per percent times the remaining percent, e.g. 60 s at 25% gives
                    // 60 / 25 * 75 = 180 s; it stays zero until the first whole percent.
                    return TimeSpan.FromMilliseconds((DateTime.Now - this.startTime).TotalMilliseconds / this.TotalProgress * (100 - this.TotalProgress));
                }

                return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Each get returns a new command. Cancelling interrupts the current wait and sets isAbort,
        /// but does not call Abort, so ProcessChunk keeps advancing; each remaining movie raises
        /// the progress event, returns early in OnAction and counts as finished.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (d) => true,

                    ExecuteCallback = (d) =>
                    {
                        this.cancelTokenSource.Cancel();
                        this.isAbort = true;

                    }
                };
            }
        }

        /// <summary>
        /// Executing this command does nothing.
        /// </summary>
        public ICommand GoBackCommand 
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (d) => true,

                    ExecuteCallback = (d) =>
                    {

                    }
                };
            }
        }

        public string ToolTip
        {
            get
            {
                return null;
            }
        }
        #endregion ProgressBar Interface
    }
}
