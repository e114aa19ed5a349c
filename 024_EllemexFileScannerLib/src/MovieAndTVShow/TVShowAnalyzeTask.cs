/*
 * Detects show, season and episode values from file names in batches and records them in the media
 * library as a post-processing scanning task. Each ProcessChunk call runs one step of a two-state
 * cycle. QueryFiles slices the next batch off nextItems on the library dispatcher. ProcessFiles
 * then runs detection outside the dispatcher, applies the results inside it and switches back to
 * QueryFiles. The tvShows, seasons and episodes lists persist across batches, so a later file can
 * match an entry made earlier instead of adding another. The task ends when QueryFiles gets no
 * batch.
 */
using Medialib;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.MediaLibrary.Monikers;
using Ellemex.Framework.SmmBasics;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Threading;
using Ellemex.Library.Extensions;
using Ellemex.Framework.MediaLibrary.FolderManagement;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    public class TVShowAnalyzeTask : ScanningTask
    {
        /// <summary>
        /// Step run by the next ProcessChunk call; null means the task has finished.
        /// </summary>
        private Action activeSubTask;
        /// <summary>
        /// Enumerator over the current batch; it is disposed before being replaced and again in
        /// Dispose.
        /// </summary>
        private IEnumerator<File> itemEnumerator;
        /// <summary>
        /// Files still waiting to be batched; null means no further batch follows.
        /// </summary>
        private List<File> nextItems;
        private List<File> allFilesToProcess;
        private List<File> filesToProcess;
        /// <summary>
        /// Batch size, used both to slice nextItems and to limit how many files ProcessFiles takes.
        /// </summary>
        private int chunkSize = 15;
        /// <summary>
        /// Shows found so far, searched by title before a new one is created; seasons and episodes
        /// below play the same role for their own entities.
        /// </summary>
        private List<Ellemex.Framework.MediaLibrary.MovieAndTVShow> tvShows;
        private List<TVShowSeason> seasons;
        private List<TVShowEpisode> episodes;

        public TVShowAnalyzeTask(LibraryAdapter libraryAdapter)
            : base(TaskPriority.PostProcessing, libraryAdapter)
        {
            if (libraryAdapter == null)
            {
                throw new ArgumentNullException("libraryAdapter");
            }

            // Processing starts by fetching the first batch.
            this.activeSubTask = this.QueryFiles;
        }

        /// <summary>
        /// Runs the active step and reports whether another call is needed. An exception is traced
        /// and swallowed, and activeSubTask keeps its value, so a later call runs the same step
        /// again.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                if (this.activeSubTask != null)
                {
                    this.activeSubTask();
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }

            return this.activeSubTask != null;
        }

        private void QueryFiles()
        {
            // Slicing happens inside LibraryAdapter.Invoke. A full batch keeps the remainder,
            // while a short batch clears nextItems. With 40 files, 15 leave 25, then 15 leave 10,
            // then 10 is short and nextItems becomes null, so the following call ends the task.
            LibraryAdapter.Invoke(delegate(Ellemex.Framework.MediaLibrary.MediaLibrary lg)
            {
                if (this.nextItems != null)
                {
                    filesToProcess = this.nextItems.Take(chunkSize).ToList();
                    this.nextItems =
                        filesToProcess.Count == chunkSize ? this.nextItems.Skip(chunkSize).ToList() : null;
                }
                else
                {
                    filesToProcess = null;
                }
            }, DispatcherPriority.Normal);

            // A null or empty batch clears activeSubTask, which makes ProcessChunk return false.
            if (filesToProcess.IsNullOrEmpty())
            {
                //task terminated
                this.activeSubTask = null;
                return;
            }

            if (!filesToProcess.Any())
            {
                this.activeSubTask = null;
                return;
            }

            // dispose the current itemEnumerator
            if (this.itemEnumerator != null)
            {
                this.itemEnumerator.Dispose();
            }

            this.itemEnumerator = filesToProcess.GetEnumerator();
            this.activeSubTask = this.ProcessFiles;
        }

        /// <summary>
        /// The slow name-based detection runs before LibraryAdapter.Invoke. All results are then
        /// applied to entities in one invoke, with one save per batch.
        /// </summary>
        protected virtual void ProcessFiles()
        {
            IDictionary<File, MoviePropertyValues> detectedFiles = new Dictionary<File, MoviePropertyValues>();
            foreach (var file in this.itemEnumerator.Take(this.chunkSize))
            {
                // A file whose detection fails is traced and left unanalyzed, and the rest of the
                // chunk goes on.
                try
                {
                    MoviePropertiesDetector moviePropertiesDetector = new MoviePropertiesDetector(file.FileName, true);
                    detectedFiles[file] = moviePropertiesDetector.DetectProperties();
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
            LibraryAdapter.Invoke(delegate(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary)
            {
                foreach (KeyValuePair<File, MoviePropertyValues> item in detectedFiles)
                {
                    File file = item.Key;
                    MoviePropertyValues properties = item.Value;
                    // An empty detected title falls back to the file's title, or else its file
                    // name. When a title was detected but the file has none, the file is given
                    // that title, prefixed by the episode when present (Episode "3" with Title
                    // "Show" gives "3 Show"). The file is then flagged for a write-back limited to
                    // gmds.
                    if (properties.Title.IsNullOrEmpty())
                    {
                        properties.Title = file.Title.IsNullOrEmpty() ? file.FileName : file.Title;
                    }
                    else if (file.Title.IsNullOrEmpty())
                    {
                        if(properties.Episode.IsNullOrEmpty())
                        {
                            file.Title = properties.Title;
                        }
                        else
                        {
                            file.Title = properties.Episode + " " + properties.Title;
                        }
                        file.IsMetadataNeededWriteBack = true;
                        file.OnlyWriteBackGmds = true;
                    }

                    // A show matches when its non-empty OriginalTitle or its Name equals the
                    // title, ignoring case. Otherwise a new show is built from the detected
                    // release date and languages and added to tvShows, so later files find it.
                    Ellemex.Framework.MediaLibrary.MovieAndTVShow movieAndTVShow = tvShows.FirstOrDefault(delegate(Ellemex.Framework.MediaLibrary.MovieAndTVShow tvshow) { return (!string.IsNullOrEmpty(tvshow.OriginalTitle) && string.Compare(tvshow.OriginalTitle, properties.Title, StringComparison.OrdinalIgnoreCase) == 0) || string.Compare(tvshow.Name, properties.Title, StringComparison.OrdinalIgnoreCase) == 0; });
                    Ellemex.Framework.MediaLibrary.MovieAndTVShow newMovieAndTVShow;
                    if (movieAndTVShow == null)
                    {
                        newMovieAndTVShow = Ellemex.Framework.MediaLibrary.MovieAndTVShow.CreateMovieAndTVShow(mediaLibrary.Entities, properties.Title, "", "", properties.ReleaseDate, "", "", properties.SubtitleLanguage, properties.Language, "", "", "", "", "", "", "", "", false);
                        tvShows.Add(newMovieAndTVShow);
                    }
                    else
                        newMovieAndTVShow = movieAndTVShow;

                    // AddFile receives Season and Episode before the null-to-empty normalization
                    // below.
                    newMovieAndTVShow.AddFile(file.PKFile, properties.Season, properties.Episode);

                    if (properties.Season == null) 
                        properties.Season = String.Empty;

                    if (properties.Episode == null)
                        properties.Episode = String.Empty;

                    // Season and episode lookups use the normalized values with exact string
                    // equality. A file with no detected season therefore falls into an
                    // empty-string season of its show.
                    if (seasons.FirstOrDefault(delegate(TVShowSeason season) { return season.FKMovieAndTVShow == newMovieAndTVShow.PKMovieAndTVShow && season.Season == properties.Season; }) == null)
                    {
                        var season = TVShowSeason.CreateTVShowSeason(0, newMovieAndTVShow.PKMovieAndTVShow, properties.Season);
                        mediaLibrary.Entities.TVShowSeason.AddObject(season);
                        seasons.Add(season);
                    }

                    if (episodes.FirstOrDefault(delegate(TVShowEpisode episode) { return episode.FKMovieAndTVShow == newMovieAndTVShow.PKMovieAndTVShow && episode.Season == properties.Season && episode.Episode == properties.Episode; }) == null)
                    {
                        var episode = TVShowEpisode.CreateTVShowEpisode(0, newMovieAndTVShow.PKMovieAndTVShow);
                        episode.Season = properties.Season;
                        episode.Episode = properties.Episode;

                        mediaLibrary.Entities.TVShowEpisode.AddObject(episode);
                        episodes.Add(episode);
                    }

                    // Set for every detected file, including one whose season and episode already
                    // existed.
                    file.IsMovieTVShowAnalyzed = true;
                }

               

                // One save and write-back start covers the whole batch.
                mediaLibrary.SaveAndStartWriteBack(StartWriteBack.Normal);
            }, DispatcherPriority.Normal);

            this.activeSubTask = this.QueryFiles;
        }

        /// <summary>
        /// Base disposal runs first. The enumerator is then disposed and cleared, so a repeated
        /// Dispose skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (this.itemEnumerator != null)
            {
                this.itemEnumerator.Dispose();
                this.itemEnumerator = null;
            }
        }        
    }
}
