/*
 * Clears parsed tag data from movie files so that their tags are parsed again. The files must lie
 * in indexed folders that scan movies or TV shows and must not be flagged with errors. The task is
 * a small state machine driven by ProcessChunk. QueryTag builds the file list once and hands out
 * batches of up to chunkSize files. ProcessTag deletes the related entries for one batch, then
 * switches back to QueryTag. The cycle ends when no batch remains, and the static TagDeleted event
 * fires on completion only if some batch was saved.
 */
using System;
using System.Linq;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library.Extensions;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.FileScannerLib
{
    /// <summary>
    /// Deletes a tag
    /// </summary>
    public class DeleteTagTask : ScanningTask
    {
        /// <summary>
        /// The step that the next ProcessChunk call runs; null means the task is finished.
        /// </summary>
        private Action activeSubTask;
        private IEnumerator<File> itemEnumerator;

        /// <summary>
        /// The files not yet handed out as a batch; null once the last partial batch has been
        /// taken.
        /// </summary>
        private List<File> nextItems;
        private List<File> allFilesToProcess;
        
        private List<File> filesToProcess;
        private bool isTagDeleted;
        
        /// <summary>
        /// Total number of items to process in one database batch transaction.
        /// </summary>
        private int chunkSize = 128;
        
        public static event EventHandler<EventArgs> TagDeleted;

        public DeleteTagTask(LibraryAdapter libraryAdapter)
            : base(TaskPriority.Low, libraryAdapter)
        {
            if (libraryAdapter == null)
            {
                throw new ArgumentNullException("libraryAdapter");
            }
            
            // Work always starts by querying the files to process.
            activeSubTask = QueryTag;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                if (this.activeSubTask != null)
                {
                    // An exception is only traced and leaves activeSubTask unchanged, so the same
                    // step runs again on the next call.
                    this.activeSubTask();
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            return this.activeSubTask != null;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
        private void QueryTag()
        {            
            this.LibraryAdapter.Invoke(mediaLibrary =>
            {
                // The database query runs only on the first QueryTag call; later calls only slice
                // nextItems.
                if (allFilesToProcess == null)
                {
                    var movieTVShowWatchFolders = mediaLibrary.IndexedFolders.Where(folder => folder.ScannedMediaKindsStrings.Contains("video/tvshow") || folder.ScannedMediaKindsStrings.Contains("video/movie")).Select(folder => folder.FolderPath);
                    // Folder rows are joined with their drives and materialized. Drive name plus
                    // folder name then gives the full path, which is matched case-insensitively as
                    // a prefix against each watch folder path.
                    var movieTVShowFolders = mediaLibrary.Entities.Folder.SelectMany(folder => mediaLibrary.Entities.Drive, (folder, drive) => new { folder, drive }).Where(h => h.folder.FKDrive == h.drive.PKDrive).Select(d => new { d.folder, DriveName = d.drive.DriveName }).ToList().Where(folder => movieTVShowWatchFolders.Any(watchFolder => (folder.DriveName + folder.folder.FolderName).StartsWith(watchFolder, StringComparison.OrdinalIgnoreCase))).ToList();
                    var type = MediaKind.Movies.ToString().ToLowerInvariant();
                    // Files whose state is null count as error-free; otherwise the HasErrors bit
                    // must be clear.
                    var allFiles = (mediaLibrary.Entities.File).Where(file => file.MediaKindString == type).Where(file => file.StateInternal == null || (file.StateInternal & (int) StateValues.HasErrors) == 0).ToList();
                    this.allFilesToProcess = allFiles.Where(item => (movieTVShowFolders.Any(folder => folder.folder.PKFolder == item.FKFolder))).ToList();
                    
                    nextItems = allFilesToProcess;
                }
            }, DispatcherPriority.Normal);
            if (nextItems != null)
            {
                this.filesToProcess = nextItems.Take(chunkSize).ToList();
                // A full batch keeps the remainder and a short one ends the list. For example, 300
                // files give batches of 128, 128 and 44. With exactly 128 files the remainder is
                // an empty list, so the next call finds no files and stops.
                nextItems = (filesToProcess.Count == chunkSize) ? nextItems.Skip(chunkSize).ToList() : null;
            }
            else
            {
                this.filesToProcess = null;
            }

            if (this.filesToProcess.IsNullOrEmpty())
            {
                this.activeSubTask = null;
            }
            else
            {
                if (this.filesToProcess.Any())
                {
                    if (this.itemEnumerator != null)
                    {
                        this.itemEnumerator.Dispose();
                    }

                    // Any earlier enumerator is disposed above before being replaced, since this
                    // one now serves the new batch.
                    this.itemEnumerator = this.filesToProcess.GetEnumerator();

                    this.activeSubTask = ProcessTag;
                }
                else
                {
                    this.activeSubTask = null;
                }
            }
        }


        protected virtual void ProcessTag()
        {
            var files = this.itemEnumerator.Take(chunkSize);
            this.LibraryAdapter.Invoke((mediaLibrary) =>
            {
                // Entries are deleted by primary key for every file in the batch.
                FileTag2.DeleteFileRelatedEntriesSync(mediaLibrary, files.Select(file => file.PKFile).ToArray());
                // Pairs each place-file row with a batch file of the same key. Each matching row
                // is deleted, and its file is marked as needing place analysis again.
                foreach (var data in mediaLibrary.Entities.PlaceFile.ToList().SelectMany(placeFile => files, (placeFile, file) => new { placeFile, file}).Where(d => d.placeFile.FKFile == d.file.PKFile).Select(d => new { d.placeFile, d.file}).ToList())
                {
                    Ellemex.Framework.MediaLibrary.PlaceFile.Delete(data.placeFile);
                    data.file.IsPlaceAnalyzed = false;
                }

                foreach (var file in files)
                {
                    file.IsTagNeedParse = true;
                }
                // The whole batch is saved in one call, and only then is isTagDeleted set to
                // record that the completion event should fire.
                mediaLibrary.Save(true);
                this.isTagDeleted = true;
            }, DispatcherPriority.Normal);

            this.activeSubTask = QueryTag;
        }
    
        protected override void OnTaskCompleted()
        {
            base.OnTaskCompleted();
            // The event is static, so subscribers hear about every instance that deleted at least
            // one batch.
            if (isTagDeleted && TagDeleted != null)
            {
                TagDeleted(this, new EventArgs());
            }
        }
        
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
