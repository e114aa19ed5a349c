/*
 * Scans the folders under a root URI in small steps, collecting supported files from each
 * directory and handing batches of them to FileScannerProcessDirectories. ProcessChunk calls
 * whatever delegate activeSubtask holds. ScanFolders and ProcessScannedDirectories switch that
 * delegate between each other, and a null delegate ends the task after a forced metadata update.
 * On non-local drives whose root does not start with "wpd", the whitelisted subtrees are
 * enumerated first, then a null marker, then the full tree. After the marker, directories with
 * blacklisted or whitelisted names are skipped. Once enumeration ends without errors, library
 * folders under the root that were never seen are deleted.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.FileScanner;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Ellemex.Workflow;

#endregion

namespace Ellemex.FileScannerLib
{
    /// <summary>
    /// A resumable state machine: each ProcessChunk call does one small step, and the state lives
    /// in activeSubtask, the enumerator and the current batch.
    /// </summary>
    public class FileScannerTask : ScanningTask
    {
        /// <summary>
        ///     If this threshold is reached, it indicates the end of the current process chunk.
        /// </summary>
        private const int ProcessFileThreshold = 500;

        /// <summary>
        ///     If this threshold is reached, it indicates the end of the current process chunk.
        /// </summary>
        private const int ProcessDirectoryThreshold = 25;

        /// <summary>
        /// Shared by every instance; entries are compared case-insensitively as prefixes of the
        /// unescaped directory name in ScanFolders.
        /// </summary>
        private static IList<string> blacklist = new List<string>();
        /// <summary>
        /// Shared by every instance; each entry is resolved relative to RootFolder in OnTaskStarted
        /// to enumerate its subtree first, and after the null marker directories whose names start
        /// with an entry are skipped.
        /// </summary>
        private static IList<string> whitelist = new List<string>();

        /// <summary>
        /// Passed unchecked to each FileScannerProcessDirectories batch.
        /// </summary>
        private readonly Ellemex.Framework.MediaLibrary.FileScannerSettings settings;
        /// <summary>
        /// Holds the next step to run: ScanFolders, ProcessScannedDirectories, or null once the
        /// task is finished.
        /// </summary>
        private Action activeSubtask;
        /// <summary>
        /// The current batch; after processing it is replaced with a new list rather than cleared,
        /// so the list object given to the processing subtask is left untouched.
        /// </summary>
        private List<DirectoryScanInfo> scannedDirectories = new List<DirectoryScanInfo>();
        /// <summary>
        /// Folder names gathered across all batches, used by RemoveDeletedFolders to find library
        /// folders that no longer exist on disk.
        /// </summary>
        private HashSet<string> allScannedFolderNames = new HashSet<string>();
        private IEnumerator<IDirectoryInfo> directoryScanEnumerator;
        /// <summary>
        /// Count of supported files in the current batch; reset to zero after each batch is
        /// processed.
        /// </summary>
        private int numberOfFilesToProcess;
        private FileScannerProcessDirectories processDirectoriesSubTask;
        /// <summary>
        /// The first time the enumerator runs out, this is set so the last batch is flushed; the
        /// next time, scanning finishes.
        /// </summary>
        private bool isEndOfScanning;
        /// <summary>
        /// Times only the fetches of enumerator.Current, while metaDataWatcher times batch
        /// processing and indexingWatcher times whole chunks including the final metadata update.
        /// </summary>
        private Stopwatch scanFolderWatcher = new Stopwatch();
        private Stopwatch metaDataWatcher = new Stopwatch();
        private Stopwatch indexingWatcher = new Stopwatch();
        private IIndexedFolder indexedFolder;
        /// <summary>
        /// Set when the null marker is reached; it stays false when no marker was inserted, so no
        /// name filtering happens then.
        /// </summary>
        private bool whitelistFinished;
        /// <summary>
        /// Any exception in ScanFolders sets this and prevents RemoveDeletedFolders from running,
        /// so an incomplete scan cannot lead to folders being deleted.
        /// </summary>
        private bool hasScanErrors;
        private IFileSystem fileSystem;

        /// <summary>
        /// Static, so subscribers hear progress from every instance; raised through
        /// SendProcessEvent.
        /// </summary>
        public static event EventHandler<EventArgs> FileScannerProgressChanged;

        /// <summary>
        /// Returns the shared list itself, so callers change the blacklist by editing its contents.
        /// </summary>
        public static IList<string> Backlist
        {
            get
            {
                return blacklist;
            }
        }

        public static IList<string> Whitelist
        {
            get
            {
                return whitelist;
            }
        }

        public Action ActiveSubtask
        {
            get { return this.activeSubtask; }
            set { this.activeSubtask = value; }
        }

        public static bool HasUnsupportedFiles { get; set; }
        public static string DragDropFolder { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void GetIndexedFolder()
        {
            this.LibraryAdapter.Invoke(
                ml =>
                    {
                        try
                        {
                            var folderNamePart = LibraryPathHelper.GetFolderNamePart(this.RootFolder);
                            var mediaPath = Framework.SmmBasics.MediaPath.CreateFromWindowsPath(this.Drive.Volume, folderNamePart, true);
                            this.indexedFolder = ml.TryGetWatchedFolder(mediaPath, this.Drive);
                        }
                        catch (Exception exception)
                        {
                            MHStackTrace.Instance.Trace(exception);
                        }
                    },
                DispatcherPriority.Normal);
        }
        
        /// <summary>
        /// Forwards with a null failureAction.
        /// </summary>
        public FileScannerTask(LibraryAdapter libraryAdapter, Drive drive, Uri rootFolder, IFileSystem fileSystem, Ellemex.Framework.MediaLibrary.FileScannerSettings settings) : this(libraryAdapter, drive, rootFolder, fileSystem, settings, null)
        {
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "failureAction")]
        [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public FileScannerTask(LibraryAdapter libraryAdapter, Drive drive, Uri rootFolder, IFileSystem fileSystem, Ellemex.Framework.MediaLibrary.FileScannerSettings settings, Action failureAction)
            : base(TaskPriority.FileScanner, libraryAdapter, fileSystem, drive)
        {
            if (drive == null)
            {
                throw new ArgumentNullException("drive");
            }

            if (rootFolder == null)
            {
                throw new ArgumentNullException("rootFolder");
            }

            this.settings = settings;
            this.RootFolder = rootFolder;
            this.fileSystem = fileSystem;
            if (fileSystem == null)
            {
                throw new ArgumentNullException("fileSystem");
            }

            // Exceptions here are traced rather than thrown, so the task is still created; if one
            // occurs before activeSubtask is set, the first ProcessChunk goes straight to the
            // finishing branch.
            try
            {
                this.isEndOfScanning = false;
                this.GetIndexedFolder();
                scanFolderWatcher.Start();
                scanFolderWatcher.Stop();
                this.activeSubtask = this.ScanFolders;
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
        }

        public Uri RootFolder { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {

            try
            {
                if (this.activeSubtask != null)
                {
					indexingWatcher.Start();	
                    this.activeSubtask();
					indexingWatcher.Stop();
                    return true;
                }
                else
                {
                    indexingWatcher.Start();
                    MetadataProvider.ForceGmdsUpdate(LibraryAdapter);
                    indexingWatcher.Stop();
                    Trace.TraceInformation("Index Drive {0} folder {1}: scanFolder - {2}ms, metaData - {3}ms, total - {4}ms.", (Drive != null) ? Drive.DriveName : "<null>", (RootFolder != null) ? RootFolder.ToString() : "<null>", scanFolderWatcher.ElapsedMilliseconds, metaDataWatcher.ElapsedMilliseconds, indexingWatcher.ElapsedMilliseconds);
                    return false;
                }

            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
                return false;
            }
        }

        public static int ProcessedCount { get; set; }

        public override void Abort()
        {
            // Forces a metadata update before aborting, so work done up to this point is still
            // passed on.
            MetadataProvider.ForceGmdsUpdate(LibraryAdapter);
            base.Abort();
        }

        protected override void OnTaskCompleted()
        {
            base.OnTaskCompleted();

            // Unsubscribes under the same non-local-drive condition used to subscribe in
            // OnTaskStarted.
            if (this.Drive != null && !this.Drive.IsLocalDrive)
            {
                FileScannerProcessDirectories.FileScannerProgressChanged -= new EventHandler<EventArgs>(this.FileScannerProcessDirectories_FileScannerProgressChanged);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();

            // The complete directory tree under RootFolder, used as the main enumeration source.
            var retVal = fileSystem.GetDirectoriesRecursive(this.RootFolder);

            // Only non-local drives whose root does not start with "wpd" get the whitelist-first
            // ordering.
            if (!Drive.IsLocalDrive && !RootFolder.AbsoluteUri.StartsWith("wpd", StringComparison.OrdinalIgnoreCase))
            {
                IEnumerable<IDirectoryInfo> whitelistedDirectories = new List<IDirectoryInfo>();
                foreach (var item in Whitelist)
                {
                    var dir = new Uri(RootFolder, item);
                    if (fileSystem.DirectoryExists(dir))
                    {
                        whitelistedDirectories = whitelistedDirectories.Union(fileSystem.GetDirectoriesRecursive(dir));
                    }
                }

                // Union yields distinct items and is deferred, so the single null marker falls
                // between the whitelisted subtrees and the full tree, and sources are read as
                // ScanFolders advances. For example, with a whitelist entry "Music", the Music
                // subtree comes first, then null, then the whole tree.
                this.directoryScanEnumerator = whitelistedDirectories.Union(new List<IDirectoryInfo>() { null }).Union(retVal).GetEnumerator();
            }
            else
            {
                this.directoryScanEnumerator = retVal.GetEnumerator();
            }

            if (this.Drive != null && !this.Drive.IsLocalDrive)
            {
                // Progress from the processing subtask is relayed through this task's static
                // event, and the shared ProcessedCount is reset for the new run.
                FileScannerProcessDirectories.FileScannerProgressChanged += new EventHandler<EventArgs>(this.FileScannerProcessDirectories_FileScannerProgressChanged);
                FileScannerTask.ProcessedCount = 0;
            }
        }

        private void FileScannerProcessDirectories_FileScannerProgressChanged(object sender, EventArgs e)
        {
            this.SendProcessEvent();
        }

        public void SendProcessEvent()
        {
            if (FileScannerTask.FileScannerProgressChanged != null)
            {
                FileScannerTask.FileScannerProgressChanged(this, new EventArgs());
            }
        }

        public override TaskId TaskId
        {
            get { return TaskId.FileScanner; }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void ScanFolders()
        {
            try
            {
                // A missing enumerator or an abort ends the task on the next ProcessChunk call.
                if (this.directoryScanEnumerator == null || this.IsAborted)
                {
                    this.activeSubtask = null;
                    return;
                }

                // Checked before advancing and with strict greater-than, so a batch switches to
                // processing at 501 files or 26 directories, and one large directory can push the
                // file count well past 500.
                if (numberOfFilesToProcess > ProcessFileThreshold || scannedDirectories.Count > ProcessDirectoryThreshold)
                {
                    this.activeSubtask = this.ProcessScannedDirectories;
                }
                else
                {
                    if (!this.directoryScanEnumerator.MoveNext())
                    {
                        // The first exhaustion flushes the remaining batch, even if it is empty.
                        // When processing returns here, MoveNext fails again and this takes the
                        // else path to finish.
                        if (!this.isEndOfScanning)
                        {
                            this.isEndOfScanning = true;
                            this.activeSubtask = this.ProcessScannedDirectories;
                        }
                        else
                        {
                            if (!this.hasScanErrors)
                            {
                                this.RemoveDeletedFolders();
                            }

                            this.activeSubtask = null;
                        }
                    }
                    else
                    {
                        scanFolderWatcher.Start();
                        IDirectoryInfo dir = this.directoryScanEnumerator.Current;
                        scanFolderWatcher.Stop();

                        if (dir == null)
                        {
                            // The marker is not a directory; it only switches on name filtering
                            // for the rest of the full-tree pass.
                            whitelistFinished = true;
                        }
                        else
                        {
                            // Local drives are never black / white listed.
                            if (whitelistFinished && !RootFolder.AbsoluteUri.StartsWith("wpd", StringComparison.OrdinalIgnoreCase))
                            {
                                string directoryEntryName = dir.Name.TryUnescapeDataString();
                                
                                if (blacklist.Any(item => directoryEntryName.StartsWith(item, StringComparison.OrdinalIgnoreCase)) 
                                    || Whitelist.Any(item => directoryEntryName.StartsWith(item, StringComparison.OrdinalIgnoreCase)))
                                {
                                    // Skipped directories are not added to the batch, so their
                                    // names are not recorded for RemoveDeletedFolders in this
                                    // pass.
                                    return;
                                }
                            }

                            // Select only allowed files
                            var files = dir.GetFiles().Where(file => !file.IsSystemOrHidden && Ellemex.MediaLibrary.FileExtensions.IsSupported(file.Extension)).ToArray();
                            // Only files that are neither system nor hidden and whose extension is
                            // supported are kept; the directory is added even when none pass.
                            scannedDirectories.Add(new DirectoryScanInfo(this.LibraryAdapter, dir, files));
                            this.numberOfFilesToProcess += files.Length;
                        }
                    }
                }
               
            }
            catch (Exception exception)
            {
                // The failing directory is left out of the batch, and the flag blocks folder
                // deletion at the end.
                this.hasScanErrors = true;
                MHStackTrace.Instance.Trace(exception);
            }
        }

        /// <summary>
        /// The first call only builds the subtask from the current batch. Later calls run one chunk
        /// each until it reports it is done; then it is disposed, the batch's folder names are
        /// recorded, the batch is reset and scanning resumes.
        /// </summary>
        private void ProcessScannedDirectories()
        {
            if (this.processDirectoriesSubTask != null)
            {
                this.metaDataWatcher.Start();
                if (!this.processDirectoriesSubTask.ProcessChunk())
                {
                    this.metaDataWatcher.Stop();
                    this.processDirectoriesSubTask.Dispose();
                    this.processDirectoriesSubTask = null;

                    // Directories without a folder name are left out of the recorded set.
                    IEnumerable<string> currentFolderNames = this.scannedDirectories.Where(directory => directory.FolderName != null).Select(directory => directory.FolderName);
                    this.allScannedFolderNames.UnionWith(currentFolderNames);

                    this.scannedDirectories = new List<DirectoryScanInfo>();
                    this.numberOfFilesToProcess = 0;

                    this.activeSubtask = this.ScanFolders;
                }
                else
                {
                    this.metaDataWatcher.Stop();
                }
            }
            else
            {
                this.processDirectoriesSubTask = new FileScannerProcessDirectories(this.LibraryAdapter, this.indexedFolder, this.FileSystem, this.settings, this.scannedDirectories);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void RemoveDeletedFolders()
        {
            this.LibraryAdapter.Invoke(
                mediaLibrary =>
                    {
                        string directoryPart = string.Empty;
                        Folder[] existingFolders;

                        try
                        {
                            directoryPart = LibraryPathHelper.GetFolderNamePart(this.RootFolder);
                        }
                        catch (Exception exception)
                        {
                            MHStackTrace.Instance.Trace(exception);
                            return;
                        }

                        existingFolders = string.IsNullOrEmpty(directoryPart) ? this.Drive.Folders.ToArray() : this.Drive.GetFoldersRecursive(directoryPart).ToArray();

                        // Deleting and saving happen only when the number of library folders
                        // differs from the number of distinct scanned names.
                        if (existingFolders.Count() != this.allScannedFolderNames.Count)
                        {
                            // For example, if the library holds A, B and C and the scan recorded A
                            // and C, then B is deleted and the library is saved.
                            foreach (Folder folderEntity in existingFolders.Where(folderEntity => !this.allScannedFolderNames.Contains(folderEntity.FolderName)))
                            {
                                Folder.DeleteFolder(mediaLibrary, folderEntity);
                            }

                            try
                            {
                                mediaLibrary.Save(true);
                            }
                            catch (Exception exception)
                            {
                                // A failed save is traced and the deletions are not retried.
                                MHStackTrace.Instance.Trace(exception);
                            }
                        }
                    },
                DispatcherPriority.Normal);
        }

        protected override void Dispose(bool disposing)
        {
            // After the base disposal, the enumerator and any active processing subtask are
            // released, and their fields are nulled so they are not disposed twice.
            base.Dispose(disposing);

            if (disposing)
            {
                if (this.directoryScanEnumerator != null)
                {
                    this.directoryScanEnumerator.Dispose();
                    this.directoryScanEnumerator = null;
                }

                if (this.processDirectoriesSubTask != null)
                {
                    this.processDirectoriesSubTask.Dispose();
                    this.processDirectoriesSubTask = null;
                }
            }
        }

        public override string ToString()
        {
            // Produces text such as "FileScannerTask: <root> ScanFolders [subtask info]", showing
            // which step is active.
            string output = "FileScannerTask: " + this.RootFolder;

            if (this.activeSubtask != null)
            {
                output = output + string.Format(CultureInfo.InvariantCulture, " {0}", this.activeSubtask.Method.Name);
            }

            if (this.processDirectoriesSubTask != null)
            {
                output = output + string.Format(CultureInfo.InvariantCulture, " [{0}]", this.processDirectoriesSubTask.DisplayInfo());
            }

            return output;
        }
    }
}
