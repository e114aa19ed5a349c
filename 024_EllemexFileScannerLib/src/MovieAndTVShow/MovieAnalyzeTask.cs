/*
 * Links video files in the media library to movie entries, in chunks that the scanning scheduler
 * drives through ProcessChunk. The next step is held in activeSubTask, and the task alternates
 * between two steps. QueryFiles, on its first run, builds the list of movie files under folders
 * watched for "video/movie", then hands out the next slice of at most chunkSize files.
 * ProcessFiles detects properties from each file name, attaches the file to a new movie entry and
 * saves. When old folders are supplied, files under them first lose their earlier analysis; the
 * task ends once QueryFiles finds nothing left and clears activeSubTask.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using static Ellemex.Framework.MediaLibrary.Entities;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using File = Ellemex.Framework.MediaLibrary.File;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    public class MovieAnalyzeTask : ScanningTask
    {
        /// <summary>
        /// Step run by the next ProcessChunk call: QueryFiles, ProcessFiles, or null once all work
        /// is done.
        /// </summary>
        private Action activeSubTask;
        /// <summary>
        /// Bounds both the slice taken from nextItems and the number of files ProcessFiles handles
        /// per call.
        /// </summary>
        private int chunkSize = 128;
        private IEnumerator<File> itemEnumerator;
        /// <summary>
        /// Files not yet handed out; null after the last slice, which ends the task on the next
        /// QueryFiles call.
        /// </summary>
        private List<File> nextItems;
        private List<File> allFilesToProcess;
        /// <summary>
        /// Current slice, enumerated through itemEnumerator by ProcessFiles.
        /// </summary>
        private List<File> filesToProcess;
        /// <summary>
        /// Optional folders whose files get their movie analysis reset before the query.
        /// </summary>
        IEnumerable<IndexedFolder> oldFolders;

        public MovieAnalyzeTask(LibraryAdapter libraryAdapter, IEnumerable<IndexedFolder> oldFolders = null)
            : base(TaskPriority.Lowest, libraryAdapter)
        {
            if (libraryAdapter == null)
            {
                throw new ArgumentNullException("libraryAdapter");
            }

            this.oldFolders = oldFolders;
            this.activeSubTask = this.QueryFiles;
        }

        /// <summary>
        /// Runs one step and returns true while a step is still scheduled. An exception is traced
        /// and leaves activeSubTask as it was, so the same step runs again on the next call.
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
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            return this.activeSubTask != null;
        }

        private void QueryFiles()
        {
            this.LibraryAdapter.Invoke(
                delegate (Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary)
                {
                    // The library is queried only on the first run; later calls only slice the
                    // cached nextItems.
                    if (this.allFilesToProcess == null)
                    {
                        var movieWatchFolders = mediaLibrary.IndexedFolders.Where(folder =>
                                folder.ScannedMediaKindsStrings.Contains("video/movie"))
                                .Select(folder => folder.FolderPath);

                        var query =
                            from folder in mediaLibrary.Entities.Folder
                            from drive in mediaLibrary.Entities.Drive
                            where folder.FKDrive == drive.PKDrive
                            select new
                            {
                                folder = folder,
                                DriveName = drive.DriveName
                            };

                        var folders = query.ToList();
                        // A folder's full path is DriveName plus FolderName, matched by prefix
                        // without regard to case. For example, DriveName "D:" and FolderName
                        // "\Films\Drama" give "D:\Films\Drama", which falls under a watch folder
                        // "d:\films", so subfolders are included.
                        var movieFolders =
                            folders.Where(folder =>
                                movieWatchFolders.Any(watchFolder =>
                                    (folder.DriveName + folder.folder.FolderName).StartsWith(watchFolder, StringComparison.OrdinalIgnoreCase)))
                                   .ToList();
                        var type = MediaKind.VideoMovie.ToString();
                        // A null or empty oldFolders skips the reset entirely.
                        if (!this.oldFolders.IsNullOrEmpty())
                        {
                            // Same prefix match as above, so every folder at or below an old
                            // folder is reset.
                            var changedFolders = folders.Where(
                                                              folder =>
                                                              oldFolders.Any(
                                                                             oldFolder =>
                                                                             (folder.DriveName +
                                                                              folder.folder.FolderName).StartsWith(
                                                                                                                   oldFolder.
                                                                                                                       FolderPath,
                                                                                                                   StringComparison
                                                                                                                       .OrdinalIgnoreCase)))
                                                              .Select(item => item.folder).ToList();
                            UpdateFiles(changedFolders);
                        }


                        // Keeps movie files whose StateInternal is null or has bit 1024 clear.
                        var files = mediaLibrary.Entities.File.Where(file => file.MediaKindString == type)
                            .Where(file =>
                                file.StateInternal == null || (file.StateInternal & 1024) == 0).ToList();

                        this.allFilesToProcess = files.Where(
                            item => movieFolders.Any(folder => folder.folder.PKFolder == item.FKFolder))
                            .ToList();

                        // A separate copy, so slicing nextItems never changes allFilesToProcess.
                        this.nextItems = this.allFilesToProcess.OfType<File>().ToList();
                    }
                });

            if (this.nextItems != null)
            {
                // Slicing example with 300 files: slices of 128, 128 and 44 are handed out, with
                // 172, then 44, then null left over. A full slice always keeps the remainder, even
                // an empty one; the next call then gets an empty slice and stops.
                this.filesToProcess = this.nextItems.Take(this.chunkSize).ToList();
                this.nextItems = this.filesToProcess.Count == this.chunkSize
                    ? this.nextItems.Skip(this.chunkSize).ToList()
                    : null;
            }
            else
            {
                this.filesToProcess = null;
            }

            // No files left ends the task; returning here keeps ProcessFiles from being scheduled.
            if (this.filesToProcess.IsNullOrEmpty())
            {
                this.activeSubTask = null;
                return;
            }

            if (!this.filesToProcess.Any())
            {
                this.activeSubTask = null;
                return;
            }

            // The enumerator of the previous slice is released before it is replaced.
            if (this.itemEnumerator != null)
            {
                this.itemEnumerator.Dispose();
            }

            this.itemEnumerator = this.filesToProcess.GetEnumerator();
            this.activeSubTask = this.ProcessFiles;
        }

        /// <summary>
        /// Undoes earlier analysis for movie files in changedFolders. It clears their analyzed
        /// flag, deletes their movie links and removes them from movie-intelligence playlists, then
        /// saves once so the regular query can pick the files up again.
        /// </summary>
        private void UpdateFiles(List<Folder> changedFolders)
        {
            this.LibraryAdapter.Invoke(delegate(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary)
                {
                    // reset IsMovieTVShowAnalyzed for the recursive files of changedFolders
                    var type = MediaKind.VideoMovie.ToString();
                    // Unlike the main query, this selects files whose StateInternal is null or has
                    // bit 1024 set.
                    var scannedFiles = mediaLibrary.Entities.File.Where(file => file.MediaKindString == type)
                        .Where(file =>
                            file.StateInternal == null || (file.StateInternal & 1024) != 0).ToList();
                    var files = scannedFiles.
                        Where(file => changedFolders.Any(folder => folder.PKFolder == file.FKFolder)).
                        ToList();
                    foreach (var file in files)
                    {
                        file.IsMovieTVShowAnalyzed = false;
                    }

                    // The link table is materialized before deleting, so rows are not removed from
                    // a sequence that is still being enumerated.
                    foreach (
                        var movieFile in
                            mediaLibrary.Entities.MovieAndTVShowFile.ToList().Where(
                                movieFile => files.Any(file => movieFile.FKFile == file.PKFile)).ToList())
                    {
                        MovieAndTVShowFile.Delete(movieFile);
                    }

                    // Only playlist entries of MovieIntelligence playlists are removed; other
                    // playlists keep these files.
                    var query = from playlist in mediaLibrary.Entities.Playlist
                                join playlistFile in mediaLibrary.Entities.PlaylistFile
                                    on playlist.PKPlaylist equals playlistFile.FKPlaylist
                                where playlist.TypeAsNumber == (int)PlaylistType.MovieIntelligence
                                select playlistFile;
                    foreach (var playlistFile in query.ToList().Where(playList => files.Any(file=>file.PKFile == playList.FKFile)).ToList())
                    {
                        Playlist.RemoveFile(playlistFile);
                    }

                    mediaLibrary.Save(true);
                });
        }

        /// <summary>
        /// Handles the slice prepared by QueryFiles, then hands control back to it so it can
        /// prepare the next slice.
        /// </summary>
        protected virtual void ProcessFiles()
        {
            // A slice holds at most chunkSize files, so this call takes the whole slice.
            IList<File> files = this.itemEnumerator.Take(this.chunkSize);

            this.LibraryAdapter.Invoke(
                (mediaLibrary) =>
                {
                    foreach (File file in files)
                    {
                        // A file whose detection fails is traced and left unanalyzed, and the rest
                        // of the chunk goes on.
                        try
                        {
                            var detector = new MoviePropertiesDetector(file.FileName, false);
                            var properties = detector.DetectProperties();
                            // The entry needs a title: if none is detected, the file's own title
                            // is used, or its file name when that is empty too.
                            if (properties.Title.IsNullOrEmpty())
                            {
                                properties.Title = file.Title.IsNullOrEmpty()
                                    ? file.FileName
                                    : file.Title;
                            }
                            else if (file.Title.IsNullOrEmpty())
                            {
                                // A detected title fills an empty file title, and the file is
                                // flagged so that only the metadata is written back.
                                file.Title = properties.Title;
                                file.IsMetadataNeededWriteBack = true;
                                file.OnlyWriteBackGmds = true;
                            }
                            // A new movie entry is created for every file, filled only with the
                            // detected release date and languages.
                            var mtvShow = Ellemex.Framework.MediaLibrary.MovieAndTVShow.CreateMovieAndTVShow(mediaLibrary.Entities,
                                                                           properties.Title, "",
                                                                           "", properties.ReleaseDate,
                                                                           "",
                                                                           "",
                                                                           properties.SubtitleLanguage,
                                                                           properties.Language, "", "",
                                                                           "", "", "", "", "", "", false);
                            mtvShow.AddFile(file.PKFile, "", "");
                            // Set only after the link succeeds; a failing file stays unanalyzed.
                            file.IsMovieTVShowAnalyzed = true;
                        }
                        catch (Exception ex)
                        {
                            MHStackTrace.Instance.Trace(ex);
                        }
                    }

                    // One save per slice also starts writing back the metadata of the files
                    // changed above.
                    mediaLibrary.SaveAndStartWriteBack(StartWriteBack.OnlyForRelatedMetadataFiles);
                });

            // Returning to QueryFiles fetches the next slice or ends the task.
            this.activeSubTask = this.QueryFiles;
        }

        /// <summary>
        /// Base cleanup runs first, then the enumerator of the last slice is released and cleared
        /// so a second call does nothing more.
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
