/*
 * Finds video files in indexed folders that scan video but not TV shows, whose internal state is
 * null or has the 2048 flag, and copies the user tags in their metadata into the library.
 * ProcessChunk runs whichever sub-task is active, which switches between QueryTag and ProcessTag.
 * QueryTag builds the full file list once, takes the next batch of up to 128 files and groups it
 * by folder. ProcessTag then handles one folder group per call, storing tags and saving. When no
 * batch is left the active sub-task becomes null and ProcessChunk returns false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using static Ellemex.MediaLibrary.SmmComponents;

namespace Ellemex.FileScannerLib
{
    public class NewTagParserTask : ScanningTask
    {
        /// <summary>
        /// Batch size. With 300 files the batches are 128, 128 and 44, and the short last batch
        /// ends the queue.
        /// </summary>
        private readonly int chunkSize = 128;
        /// <summary>
        /// The step ProcessChunk runs next. Null means the work is done.
        /// </summary>
        private Action activeSubTask;
        private IEnumerator<IGrouping<long, File>> itemEnumerator;
        private List<File> nextItems;
        private List<File> allFilesToProcess;
        private List<File> filesToProcess;
        private List<IGrouping<long, File>> filesReadyToParse;

        public NewTagParserTask(LibraryAdapter libraryAdapter)
            : base(TaskPriority.VeryLow, libraryAdapter, null, null)
        {
            if (libraryAdapter == null)
            {
                throw new ArgumentNullException("libraryAdapter");
            }

            // Work always starts by building the file list.
            this.activeSubTask = this.QueryTag;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                if (this.activeSubTask != null)
                {
                    // If a step throws, the active sub-task stays as it was, so the same step runs
                    // again on the next call.
                    this.activeSubTask();
                }
            }
            catch (Exception ex)
            {
                Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
            }

            // True tells the caller that more chunks remain.
            return this.activeSubTask != null;
        }

        public static IEnumerable<string> MediaKindStrings
        {
            get
            {
                // Enum member names, lowercased.
                yield return MediaKind.Picture.ToString().ToLowerInvariant();
                yield return MediaKind.Video.ToString().ToLowerInvariant();
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
        private void QueryTag()
        {
            LibraryAdapter.Invoke((mediaLibrary) =>
            {
                // allFilesToProcess is never reset, so the database query runs only on the first
                // pass. Later passes only advance nextItems.
                if (allFilesToProcess == null)
                {
                    var watchFolders = mediaLibrary.IndexedFolders.Where(folder => !folder.ScannedMediaKindsStrings.Contains("video/tvshow") && !folder.ScannedMediaKindsStrings.Contains("video/tvshow") && folder.ScannedMediaKindsStrings.Contains("video")).Select(folder => folder.FolderPath);
                    var folders = mediaLibrary.Entities.Folder.SelectMany(folder => mediaLibrary.Entities.Drive, (folder, drive) => new { folder, drive }).Where(h => h.folder.FKDrive == h.drive.PKDrive).Select(h => new { h.folder, h.drive.DriveName }).ToList();

                    // A folder counts as a video folder when its drive name joined with its folder
                    // name starts with a watch-folder path, ignoring case.
                    var videoFolders = folders.Where(folder => watchFolders.Any(watchFolder => (folder.DriveName + folder.folder.FolderName).StartsWith(watchFolder, StringComparison.OrdinalIgnoreCase))).ToList();

                    var type = MediaKind.Video.ToString().ToLowerInvariant();
                    // Only video files whose StateInternal is null or has bit 2048 set are kept.
                    var files = mediaLibrary.Entities.File.Where(file => file.MediaKindString == type).Where(file => (file.StateInternal == null || (file.StateInternal & 2048) != 0)).ToList();
                    allFilesToProcess = files.Where(item => videoFolders.Any(folder => folder.folder.PKFolder == item.FKFolder)).ToList();
                    this.nextItems = allFilesToProcess;
                }
            }, System.Windows.Threading.DispatcherPriority.Normal);

            if (this.nextItems != null)
            {
                this.filesToProcess = this.nextItems.Take(chunkSize).ToList();
                // A full batch means more may follow, so the rest is kept. With exactly 256 files
                // the third pass gets an empty list and stops at the check below.
                this.nextItems = this.filesToProcess.Count == this.chunkSize ? this.nextItems.Skip(chunkSize).ToList() : null;
            }
            else
            {
                this.filesToProcess = null;
            }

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

            // One group per folder; ProcessTag handles one group per call.
            this.filesReadyToParse = new List<IGrouping<long, File>>(this.filesToProcess.GroupBy(f => f.FKFolder));

            if (this.filesReadyToParse.Any() == false)
            {
                this.activeSubTask = null;
                return;
            }

            // The enumerator from the previous batch is released before it is replaced.
            if (itemEnumerator != null)
            {
                this.itemEnumerator.Dispose();
            }

            this.itemEnumerator = this.filesReadyToParse.GetEnumerator();

            this.activeSubTask = this.ProcessTag;
        }

        protected virtual void ProcessTag()
        {
            // When this batch's groups are used up, control returns to QueryTag for the next
            // batch.
            if (this.itemEnumerator == null || this.itemEnumerator.MoveNext() == false)
            {
                this.activeSubTask = this.QueryTag;
                return;
            }

            var group = this.itemEnumerator.Current;
            if (group == null)
            {
                return;
            }

            LibraryAdapter.Invoke((mediaLibrary) =>
            {
                // Runs inside the adapter call, so metadata is read and files are changed in the
                // same call as the save.
                var metadatainfo = CreateFilesMetadata(group);
                if (metadatainfo.IsNullOrEmpty() == false)
                {
                    mediaLibrary.AddUserMetaTagsToFiles(metadatainfo);
                    mediaLibrary.AddFolderTagToFiles(metadatainfo.Select(item => item.Key));
                }

                // Saves after every group, even when no tags were found.
                mediaLibrary.Save(true);
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        private static IEnumerable<KeyValuePair<File, IObjectMetadata>> CreateFilesMetadata(IEnumerable<File> filesGroup)
        {
            if (filesGroup == null)
            {
                return null;
            }

            var metadatainfo = new List<KeyValuePair<File, IObjectMetadata>>();

            foreach (var file in filesGroup)
            {
                var metadata = GetMetaData(file);

                if (file != null && metadata != null)
                {
                    // Only files with metadata are paired, so the result may be empty.
                    metadatainfo.Add(new KeyValuePair<File, IObjectMetadata>(file, metadata));
                }

                // Every file in the group is marked as parsed, whether or not metadata was found.
                file.IsTagNeedParse = false;
            }

            return metadatainfo;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static IObjectMetadata GetMetaData(File file)
        {
            IObjectMetadata metadata = null;
            try
            {
                var path = new MediaPath(file.Uri, false);

                var keys = new IPropertyKey[]
                {
                    PropertyKeyFactory.Create(PredefinedPropertyKey.UserTags)
                };

                // Asks only for the user-tags property, passing the file's modification time. On
                // any exception the error is traced and null is returned.
                metadata = GlobalMetadataProvider.GetMetadata(path, keys, file.FileModificationTime, GmdsUpdate.Immediate);
            }
            catch (Exception ex)
            {
                Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
            }

            return metadata;
        }

        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first, then the group enumerator is released and cleared.
            base.Dispose(disposing);

            if (this.itemEnumerator != null)
            {
                this.itemEnumerator.Dispose();
                this.itemEnumerator = null;
            }
        }
    }
}
