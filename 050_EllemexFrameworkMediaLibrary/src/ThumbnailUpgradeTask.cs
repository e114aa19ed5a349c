/*
 * Copies Large and Medium thumbnails from an old thumbnail provider into a new stream-based one,
 * walking the library's files in primary-key order as a background mutex task. Each ProcessChunk
 * call runs whichever step activeSubTask points at. QueryFiles loads the next page of up to 200
 * files after startPkFile. UpgrageFile then transfers one file per call and, once the page is used
 * up, marks the moved files in the database and hands control back to QueryFiles. The work stops
 * when a query returns no files, or when the store is already current before any thumbnail was
 * copied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using System.Data.Entity;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.MediaLibrary.Extentions;

namespace Ellemex.Framework.MediaLibrary
{
    internal class ThumbnailUpgradeTask : MutexTask
    {
        private IGlobalStreamThumbnailProvider newThumbnailProvider;
        private IGlobalThumbnailProvider oldThumbnailProvider;
        private LibraryAdapter libraryAdapter;
        /// <summary>
        /// Page size for QueryFiles: at most 200 files are loaded, then transferred one per
        /// ProcessChunk call.
        /// </summary>
        private const int step = 200;
        /// <summary>
        /// Highest PKFile taken from the current page; it is set before each file is tried, so a
        /// failing file is not retried and the next query starts after it.
        /// </summary>
        private long startPkFile = 0;

        // Set to false if task is unable to link existing thumbnail from old provider
        private bool isTaskFinished = true;

        /// <summary>
        /// Becomes true after the first thumbnail is actually copied; from then on QueryFiles no
        /// longer stops early when the store reports itself latest.
        /// </summary>
        private bool hasThumbnailExtracted = false;
        /// <summary>
        /// Next step for ProcessChunk: QueryFiles, UpgrageFile, or null when nothing is left to do.
        /// </summary>
        private Action activeSubTask;
        /// <summary>
        /// Enumerator over the current page; UpgrageFile walks it once, then resets it and walks it
        /// again to flag moved files before disposing it.
        /// </summary>
        private System.Collections.Generic.IEnumerator<FileEntity> chunkIt;


        /// <summary>
        /// One row of the paging query: the file entity with its folder's media-object id, the
        /// folder name ending in a backslash, and the drive's volume id.
        /// </summary>
        internal class FileEntity
        {
            public File File { get; set; } // Don't modify this object wihthout saving!
            public long FolderId { get; set; }
            public string VolumeId { get; set; }
            public string folderName { get; set; }
            /// <summary>
            /// Set by UpgrageFile after both thumbnail sizes were handled without an exception;
            /// only such files get ThumbnailState.HasThumbnailInSmm.
            /// </summary>
            public bool IsThumbnailMoved { get; set; }
        }

        /// <summary>
        /// One hour, passed to the base class in milliseconds (3,600,000).
        /// </summary>
        private static TimeSpan Timeout = new TimeSpan(1, 0, 0);

        internal ThumbnailUpgradeTask(IGlobalStreamThumbnailProvider newProvider, IGlobalThumbnailProvider oldProvider, LibraryAdapter adapter)
            :
            base(TaskPriority.Background, adapter.SimpleIpc, SimpleIpcMessage.ThumbnailUpdateIsRunning, SimpleIpcMessage.ThumbnailUpdateIsRunning, "ThumbnailUpgrade", (int)Timeout.TotalMilliseconds, false)
        {
            this.newThumbnailProvider = newProvider;
            this.oldThumbnailProvider = oldProvider;
            this.libraryAdapter = adapter;

            // The first ProcessChunk call starts with a page query.
            activeSubTask = new Action(QueryFiles);
        }

        protected override void OnTaskCompleted()
        {
            base.OnTaskCompleted();

            // A single failed file clears isTaskFinished, so in that case the thumbnail version is
            // not saved.
            if (isTaskFinished && !IsAborted)
                ThumbnailUpgrade.SaveVersion(libraryAdapter);
        }

        protected override bool ProcessChunk()
        {
            if (activeSubTask != null)
            {
                activeSubTask();
            }

            // Returns false once a step has set activeSubTask to null, reporting that no work is
            // left.
            return activeSubTask != null;
        }

        private void QueryFiles()
        {
            var isContinue = true;
            libraryAdapter.Invoke(
                (mediaLibrary) => 
                {
                    // Before any thumbnail has been copied in this run, an up-to-date store ends
                    // the task without touching files.
                    if ((!hasThumbnailExtracted) && ThumbnailUpgrade.IsThumbnailStoreLatest(libraryAdapter))
                    {
                        isContinue = false;
                        return;
                    }

                    // Key paging: files with PKFile above startPkFile, in key order, at most 200
                    // of them.
                    var chunk = FileByPrimaryKeys.Invoke(mediaLibrary.Entities, startPkFile).Take(step).ToList();


                    // An empty page means every file has been visited; chunkIt is still assigned,
                    // but the task stops.
                    if ((chunk == null) || (!chunk.Any()))
                    {
                        isContinue = false;
                    }

                    chunkIt = chunk.GetEnumerator();
                }, 
                DispatcherPriority.Normal); // Higher priority needed for shutdown behavior

            if (!isContinue)
            {
                activeSubTask = null;
            }
            else
            {
                // UpgrageFile now handles one file of the page per ProcessChunk call.
                activeSubTask = new Action(UpgrageFile);
            }
        }

        /// <summary>
        /// All files with their folder, ordered by PKFile for key paging.
        /// </summary>
        private static QueryAdapter1<Entities, long, IQueryable<FileEntity>> FileByPrimaryKeys =
             new QueryAdapter1<Entities, long, IQueryable<FileEntity>>(
                (entities_f, startPkFile_f) =>
                from file in entities_f.File
                from folder in entities_f.Folder
                from drive in entities_f.Drive
                where file.FKFolder == folder.PKFolder
                && folder.FKDrive == drive.PKDrive
                && file.PKFile > startPkFile_f
                orderby file.PKFile
                select
                new FileEntity
                {
                    // The joins are inner, so a file without a matching folder and drive row never
                    // appears in a page and is never upgraded.
                    File = file,
                    IsThumbnailMoved = false,
                    FolderId = folder.MediaObjectFolderId,
                    folderName = folder.FolderName + '\\',
                    VolumeId = drive.VolumeId
                }
                );

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void UpgrageFile()
        {
            // Without a loaded page there is nothing to process, so the task stops.
            if (chunkIt == null)
            {
                activeSubTask = null;
            }
            else if (chunkIt.MoveNext())
            {
                var fileEntity = chunkIt.Current;
                var file = chunkIt.Current.File;
                startPkFile = file.PKFile;

                try
                {
                    // The folder name already ends in a backslash, so this joins folder, file name
                    // and extension into the path that is combined with the volume descriptor
                    // below.
                    var fqn = fileEntity.folderName + file.FileName + file.Extension;

                    var volumeDescriptor = VolumeDescriptor.Deserialize(chunkIt.Current.VolumeId);

                    // When names are not stored plain, the path is unescaped with
                    // Uri.UnescapeDataString; for example, "%20" turns into a space.
                    if (!LibraryAdapter.IsNamePlainInDatabase(libraryAdapter.SupportedFeatures))
                    {
                        fqn = Uri.UnescapeDataString(fqn);
                    }

                    var filePath = MediaPath.CreateFromWindowsPath(volumeDescriptor, fqn, false);
                    var mid = File.GetMediaObjectId(file, chunkIt.Current.FolderId,
                        LibraryAdapter.IsNamePlainInDatabase(libraryAdapter.SupportedFeatures));

                    // The two sizes are tried independently, and copying either one marks the run
                    // as having extracted a thumbnail.
                    if (TransferThumbnail(filePath, mid, ThumbnailSize.Large, file.FileModificationTime))
                        hasThumbnailExtracted = true;

                    if (TransferThumbnail(filePath, mid, ThumbnailSize.Medium, file.FileModificationTime))
                        hasThumbnailExtracted = true;

                    fileEntity.IsThumbnailMoved = true;
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);

                    // Any failure marks the whole run unfinished; this file keeps IsThumbnailMoved
                    // false, so its thumbnail state is left unchanged.
                    if (isTaskFinished)
                        isTaskFinished = false;

                    fileEntity.IsThumbnailMoved = false;
                }
            }
            else
            {
                // The page is exhausted: reset the enumerator, flag each moved file, and save all
                // changes in one call on the library dispatcher.
                libraryAdapter.Invoke(
                    (mediaLibrary) =>
                    {
                        chunkIt.Reset();
                        while (chunkIt.MoveNext())
                        {
                            if (chunkIt.Current.IsThumbnailMoved)
                            {
                                chunkIt.Current.File.ThumbnailState = ThumbnailState.HasThumbnailInSmm;
                            }
                        }

                        mediaLibrary.Save(true);
                    }, 
                    DispatcherPriority.Normal); // Higher priority needed for shutdown behavior   

                // Dropping the enumerator and switching back to QueryFiles fetches the next page
                // after startPkFile.
                chunkIt.Dispose();
                chunkIt = null;
                activeSubTask = new Action(QueryFiles);
            }
        }

        /// <summary>
        /// Copies one thumbnail size from the old provider to the new one and returns true only
        /// when a copy happened. It returns false when the new store already has the thumbnail, the
        /// old store lacks it, or the old provider returns no path.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool TransferThumbnail(IMediaPath filePath, MediaObjectId mid, ThumbnailSize tnSize, DateTime lastModificationTime)
        {
            if (newThumbnailProvider.IsThumbnailExisting(filePath, tnSize, lastModificationTime))
            {
                return false;
            }

            if (!oldThumbnailProvider.IsThumbnailExisting(filePath, tnSize, lastModificationTime))
            {
                return false;
            }

            Stream s = null;           
            var generatedThumbnailPath = oldThumbnailProvider.GetThumbnail(mid, tnSize, lastModificationTime, GmdsUpdate.AssumeInfinitelyCorrect, ThumbnailExtraction.DoNotExtract);
            if (generatedThumbnailPath != null)
            {
                // The old thumbnail is read from its local file path and streamed into the new
                // provider.
                s = new System.IO.FileStream(generatedThumbnailPath.FindUri().LocalPath, System.IO.FileMode.Open);
                try
                {
                    newThumbnailProvider.PutThumbnail(mid, tnSize, lastModificationTime, s);
                }
                catch (Exception ex)
                {
                    // An exception from PutThumbnail is traced and passed on to the caller.
                    MHStackTrace.Instance.Trace(ex);
                    throw;
                }

                return true;
            }
            else
                return false;
        }
    }
}
