/*
 * Runs background indexing for the local media library. One process-wide instance listens to
 * library events (indexed folders changed, device changed, file properties changed) and to an
 * aggregating file system watcher. In response it queues scanner, analysis, thumbnail,
 * online-info, tag, place and cleanup tasks through the base class's StartTask. StartScanning is
 * the main entry point: it runs one SMM synchronize per process, stops current scanning, and then
 * on the library's dispatcher starts work for each connected indexed folder, waiting for drive
 * state first if needed. Most handlers marshal their work through LibraryAdapter.BeginInvoke. Many
 * of them skip queueing a task when a not-yet-started task of the same type is already in
 * ActiveTasks. Thumbnail-reset progress is kept in a persisted setting so an interrupted reset can
 * be resumed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

using KwikFileWatcherServiceLib;

using Ellemex;
using Ellemex.FileScannerLib;
using Ellemex.FileScannerLib.MovieAndTVShow;
using Ellemex.Framework.GlobalMetadataProvider;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Ellemex.MediaLibrary.FileSystemWatcher;

using Elnolin.Sdk.Helper;

using CommonSettings = Elnolin.Sdk.Properties.CommonSettings;
using File = Ellemex.Framework.MediaLibrary.File;
using FileSystemWatcher = System.IO.FileSystemWatcher;
using MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind;

namespace Elnolin.IndexingManager
{
    /// <summary>
    /// Not declared partial, so every private member and handler of this class appears below;
    /// callers reach it only through the static Instance.
    /// </summary>
    public class MediaLibraryIndexingManager : IndexingManagerBase, INotifyPropertyChanged
    {
        #region Field         

        /// <summary>
        /// The constructor creates this on the constructing thread's dispatcher. Folders are added
        /// in StartScanningInternal and in the indexed-folders handler, and removed in
        /// StopIndexing; its ItemsChanged and DrivesDisconnected events drive incremental updates.
        /// </summary>
        private readonly AggregatingFileSystemWatcher fileSystemWatcher;
        /// <summary>
        /// Incremented once per StartScanning call and never decremented, so only the first call in
        /// the process (the one that moves it from 0 to 1) runs SmmSynchronize.
        /// </summary>
        private int synchronizeWithSmm;
        /// <summary>
        /// Counts the reset tasks still outstanding from ResetThumbnailState. It is incremented
        /// before each task is started and decremented in resetTask_Completed, and the resume
        /// setting is cleared only when it returns to zero.
        /// </summary>
        private long resetThumbnailTaskCounter;
        /// <summary>
        /// When non-null, it mirrors indexed-folder additions and removals. Its exceptions are
        /// traced per folder so one failure does not stop the loops in the indexed-folders handler.
        /// </summary>
        private IKwikFSWatcher ntfsWatcher;

        /// <summary>
        /// The single instance, created by the static constructor and exposed through Instance.
        /// </summary>
        private static readonly MediaLibraryIndexingManager instance;

        /// <summary>
        /// Raised once at the end of StartScanningInternal, after all initial tasks are queued and
        /// not after they finish.
        /// </summary>
        public event EventHandler<EventArgs> ScanStarted;

        #endregion

        #region Constructor

        /// <summary>
        /// Runs once, before the type is first used, so the instance constructor and its
        /// Dispatcher.CurrentDispatcher call run on whichever thread first touches this class.
        /// </summary>
        static MediaLibraryIndexingManager()
        {
            instance = new MediaLibraryIndexingManager();

            Ellemex.Library.Diagnostics.Trace.SetMark(typeof(MediaLibraryIndexingManager).FullName + " (.cctor)");
        }

        public static MediaLibraryIndexingManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Reports new and deleted folders for the local library. Renamed items go through the
        /// static SmmUpdateReporting.ReportRenamedItems instead.
        /// </summary>
        private readonly SmmUpdateReporting shardMediaManagementReporting = 
            new SmmUpdateReporting(MediaLibraries.LocalLibrary);

        /// <summary>
        /// Initialized with an empty handler so the event delegate is never null.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged =
            (s, e) => { };

        /// <summary>
        /// Protected, so outside code gets the shared instance rather than building its own. The
        /// watcher events and the library events are subscribed here, and these subscriptions are
        /// what drive every incremental update handled below.
        /// </summary>
        protected MediaLibraryIndexingManager()
        {
            Ellemex.Library.Diagnostics.Trace.SetMark(this.GetType().FullName + " (.ctor)");

            // Dispatcher.CurrentDispatcher returns the calling thread's dispatcher, creating one
            // if that thread has none, and that dispatcher is handed to the watcher.
            this.fileSystemWatcher = new AggregatingFileSystemWatcher(Dispatcher.CurrentDispatcher);

            this.fileSystemWatcher.ItemsChanged += this.fileWatcher_ItemsChanged;
            this.fileSystemWatcher.DrivesDisconnected += this.fileWatcher_DrivesDisconnected;

            MediaLibraries.LocalLibrary.IndexedFoldersChanged += this.libraryAdapter_IndexedFoldersChanged;
            MediaLibraries.LocalLibrary.DeviceChanged += this.libraryAdapter_DeviceChanged;
            // This handler reacts only to location-related property changes, and only after the
            // upgrade tasks are finished.
            MediaLibraries.LocalLibrary.FilesChanged += LibraryAdapter_FilesChanged;
        }

        #endregion

        #region Methods         

        /// <summary>
        /// Always the local library, so every task in this class targets
        /// MediaLibraries.LocalLibrary.
        /// </summary>
        protected override LibraryAdapter LibraryAdapter
        {
            get
            {
                return MediaLibraries.LocalLibrary;
            }
        }

        /// <summary>
        /// Restarts indexing. The optional flag is forwarded to StopScanning, so callers can keep
        /// OneDrive scanning alive by passing false.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public override void StartScanning(bool stopOneDriveScanning = true)
        {
            // Only the call that takes the counter from 0 to 1 synchronizes; later calls skip
            // straight to the restart. The stopwatch is only stopped in the completion callback.
            if (Interlocked.Increment(ref this.synchronizeWithSmm) == 1)
            {
                var stopwatch = Stopwatch.StartNew();
                LibraryAdapter.SmmSynchronize((sender, e) => {
                    stopwatch.Stop();
                });
            }
            // Stops existing scanning first so a repeated call restarts work instead of stacking a
            // second set of tasks.
            StopScanning(stopOneDriveScanning);
            // Runs on the library's dispatcher. If drive connection state is not yet known, the
            // actual start waits for the DriveStateUpdated event, so folder checks use current
            // drive state.
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                if (mediaLibrary.IsDriveStateUpdated)
                {
                    StartScanningInternal(mediaLibrary);
                }
                else
                {
                    LibraryAdapter.DriveStateUpdated += (sender, e) =>
                        LibraryAdapter.BeginInvoke(new Action<MediaLibrary>(this.StartScanningInternal));
                }
            });
        }

        /// <summary>
        /// Removes each task currently in ActiveTasks from the library's task scheduler; it starts
        /// nothing new.
        /// </summary>
        public void RemoveScanning()
        {
            foreach (var task in ActiveTasks)
                LibraryAdapter.TaskScheduler.Remove(task);
        }

        /// <summary>
        /// Queues the full start-up set of tasks for the given library. It is called only through
        /// LibraryAdapter.BeginInvoke, either directly or after DriveStateUpdated.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void StartScanningInternal(MediaLibrary mediaLibrary)
        {
            var folders = mediaLibrary.IndexedFolders;
            var scanSettings = this.FileScannerSettings;
            // A null settings object is treated as shutdown. Nothing is queued and ScanStarted is
            // not raised.
            if (scanSettings == null) // after the library was shut down
            {
                Trace.TraceInformation("skipping start of library scan as the file scanner settings are null, assuming app shutdown");
                return;
            }

            var disconnectedIndexedFolders = new List<IndexedFolder>();
            // Folders on missing or disconnected drives are left alone. A folder whose directory
            // is gone is marked for removal only if its drive reports ready; on a drive that is
            // not ready, the folder is kept for a later scan.
            foreach (var folder in folders)
            {
                if (folder.Drive != null && folder.Drive.IsConnected)
                {
                    if (Directory.Exists(folder.FolderPath))
                    {
                        fileSystemWatcher.AddFolder(folder.FolderPath);
                        StartTask(new FileScannerTask(LibraryAdapter, folder.Drive, new Uri(folder.FolderPath), LocalFileSystem.Instance, scanSettings));
                        // A trailing backslash is trimmed, e.g. "C:\Photos\" becomes "C:\Photos",
                        // before the path is compared with the OneDrive unfinished-folder list.
                        var localPath = folder.FolderPath.TrimEnd('\\');
                        // A failure in the OneDrive check is traced and does not stop the loop;
                        // the normal scanner task for the folder is already queued at this point.
                        try
                        {
                            if (Elnolin.Sdk.Helper.RegistryHelper.IsOneDriveSupported && OneDriveHelper.OneDriveOnlineScanTaskUnfinishedFolders.Contains(localPath))
                            {
                                StartTask(new OneDriveOnlineScanTask(LibraryAdapter, folder, mediaLibrary.FileScannerSettings, localPath));
                            }
                        }
                        catch (Exception e)
                        {
                            MHStackTrace.Instance.Trace(e);
                        }
                    }
                    else if (Ellemex.MediaLibrary.FileOperations.IsDriveReady(folder.Drive.DriveName))
                    {
                        disconnectedIndexedFolders.Add(folder);
                    }
                }
            }
            // Vanished folders are removed only when no DatabaseOwnerMutex instance exists or this
            // process owns it.
            if (disconnectedIndexedFolders.Any() && (Elnolin.Sdk.DatabaseOwnerMutex.Instance == null || Elnolin.Sdk.DatabaseOwnerMutex.Instance.IsOwner))
            {
                disconnectedIndexedFolders.ForEach(folder=>
                {
                    // Each folder is removed from the in-memory collection right away; persisting
                    // the removal is queued as a separate BeginInvoke, so SaveChanges runs after
                    // this method returns.
                    mediaLibrary.IndexedFolders.Remove(folder);                    
                });
                LibraryAdapter.BeginInvoke(mediaLib =>
                {
                    mediaLib.IndexedFolders.SaveChanges();
                });
            }

            // Analysis, SMM thumbnail upgrade, thumbnail extraction and online-info tasks are
            // queued only when the library has indexed folders; cleanup, tag parsing, IPTC and
            // place tasks follow regardless.
            if (folders.Count != 0)
            {
                StartTask(new MovieAnalyzeTask(LibraryAdapter, null)); 
                StartTask(new TVShowAnalyzeTask(LibraryAdapter));

                // The SMM thumbnail upgrade is requested before thumbnail extraction is queued.
                LibraryAdapter.SmmThumbnailUpgrade(SmmComponents.GlobalThumbnailProvider);

                if (this.UseThumbnailStore)
                {
                    // This thumbnail task takes no drive argument, unlike the per-drive ones
                    // queued by the event handlers.
                    StartTask(new ThumbnailExtractionTask(LibraryAdapter, LocalFileSystem.Instance, CommonSettings.Instance.LibraryChunkSize, CommonSettings.Instance.IsMulticoreSupport));
                }

                if (CommonSettings.Instance.IsGetMovieInformation)
                {
                    StartTask(new GetMovieOnlineInfoTask());
                }

                if (CommonSettings.Instance.IsGetTVShowInformation)
                {
                    StartTask(new GetTVShowOnlineInfoTask());
                }
            }

            // Cleanup is queued even with zero indexed folders.
            StartTask(new CleanupTask(LibraryAdapter, LocalFileSystem.Instance));

            FolderTagExtensions.StartTagParserTask();
            // Only an exact stored value of "false" for this configuration key triggers the extra
            // tag parser; a missing key or any other value skips it.
            var config = mediaLibrary.Entities.Configuration.Where(item => item.Key == "LibraryUpgrade.UserTagUpgraded.Bool").FirstOrDefault();
            if (config != null && config.Value == "false")  //Only when it is upgraded from the old library, start NewTagParserTask to update tags in directory cache(ni file)
            {
                FolderTagExtensions.StartTagParserTask(TagParserTaskType.NewTagParserTask);
            }
            StartIPTCUpgradeTask();
            StartPlaceAnalyzeTask();
            OnScanStarted();
        }

        /// <summary>
        /// The handler is copied to a local first, so a concurrent unsubscribe between the null
        /// check and the call cannot cause a null invocation.
        /// </summary>
        private void OnScanStarted()
        {
            var handler = this.ScanStarted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stops work for one indexed folder. It aborts scanner tasks on the same drive whose root
        /// lies inside the folder path, and OneDrive scan tasks bound to this exact folder.
        /// </summary>
        private void StopIndexing(IndexedFolder folder)
        {
            // Matches any scanner rooted at the folder or below it, e.g. removing "C:\Media" also
            // aborts a scan rooted at "C:\Media\Photos" on that drive.
            var tasks = ActiveTasks.OfType<FileScannerTask>().Where(task => task.Drive == folder.Drive).Where(task => task.RootFolder.LocalPath.IsInsideFolder(folder.FolderPath));
            foreach (var task in tasks)
            {
                task.Abort();
            }

            var oneDriveTasks = ActiveTasks.OfType<OneDriveScanTask>().Where(task => task.IndexedFolder == folder);
            foreach (var task in oneDriveTasks)
            {
                task.Abort();
            }

            // The watcher entry is removed only while the drive is connected; for a disconnected
            // drive it is left in place.
            if (folder.Drive.IsConnected)
            {
                fileSystemWatcher.RemoveFolder(folder.FolderPath);
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void libraryAdapter_IndexedFoldersChanged(object sender, IndexedFoldersChangedEventArgs e)
        {
            var mediaLibrary = e.MediaLibrary;

            // Superseded folders are only stopped; unlike removed folders, they are not unwatched
            // by the NTFS watcher or reported as deleted.
            foreach (var folder in e.Result.SupersededFolders)
            {
                StopIndexing(folder);
            }

            // Both actions queue the same analysis and online-info tasks. This one is the
            // completion callback for OneDrive scans of new folders, and the next one for OneDrive
            // scans of changed folders, so re-analysis runs again once the online scan ends.
            Action localResyncTasksAction =()=>
            {
                StartTask(new MovieAnalyzeTask(MediaLibraries.LocalLibrary, null));

                StartTask(new TVShowAnalyzeTask(MediaLibraries.LocalLibrary));

                if (CommonSettings.Instance.IsGetMovieInformation)
                {
                    StartTask(new GetMovieOnlineInfoTask());
                    StartTask(new UpdateSelectMovieTask());
                }

                if (CommonSettings.Instance.IsGetTVShowInformation)
                {
                    StartTask(new GetTVShowOnlineInfoTask());
                    StartTask(new UpdateSelectTVShowTask());
                }
            };

            Action noneLocalResyncTasksAction = () => {
                StartTask(new MovieAnalyzeTask(MediaLibraries.LocalLibrary, null));

                StartTask(new TVShowAnalyzeTask(MediaLibraries.LocalLibrary));

                if (CommonSettings.Instance.IsGetMovieInformation)
                {
                    StartTask(new GetMovieOnlineInfoTask());
                    StartTask(new UpdateSelectMovieTask());
                }

                if (CommonSettings.Instance.IsGetTVShowInformation)
                {
                    StartTask(new GetTVShowOnlineInfoTask());
                    StartTask(new UpdateSelectTVShowTask());
                }
            };

            // Each removed folder is stopped, unwatched and reported as deleted, in that order.
            foreach (var folder in e.Result.RemovedFolders)
            {
                StopIndexing(folder);

                if (ntfsWatcher != null)
                {
                    try
                    {
                        ntfsWatcher.RemoveWatchedFolder(folder.FolderPath);
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }

                shardMediaManagementReporting.ReportDeletedFolder(folder);
            }

            // One or more removals restart pending place analysis and drop pending movie/TV
            // analysis and online-info tasks; the movie and TV analysis tasks are queued again
            // further down.
            if (e.Result.RemovedFolders.Any())
            {
                CancelPlaceAnalyze();
                CancelMovieAndTVShowAnalyze();
            }

            // New folders are watched, reported and scanned, and have their folder tags checked;
            // OneDrive folders may also get an online scan.
            foreach (var folder in e.Result.NewFolders)
            {
                fileSystemWatcher.AddFolder(folder.FolderPath);

                if (ntfsWatcher != null)
                {
                    try
                    {
                        ntfsWatcher.AddWatchedFolder(folder.FolderPath);
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }

                shardMediaManagementReporting.ReportNewFolder(folder);

                FolderTagExtensions.CheckAffectedFolderTag(folder.Drive, new Uri(folder.FolderPath));

                StartTask(new FileScannerTask(LibraryAdapter, folder.Drive, new Uri(folder.FolderPath), LocalFileSystem.Instance, mediaLibrary.FileScannerSettings));
                var localPath = folder.FolderPath.TrimEnd('\\');
                // The OneDrive path runs only when a OneDrive folder is configured.
                if (!string.IsNullOrEmpty(OneDriveHelper.OneDriveFolder))
                {
                    var driveNamePart = LibraryPathHelper.GetDriveNamePart(new Uri(folder.FolderPath));
                    // Accepts only a drive part that is a letter followed by a colon, e.g. "D:",
                    // and only a folder path that starts with the OneDrive folder, compared
                    // without regard to case.
                    if (!string.IsNullOrEmpty(driveNamePart) && driveNamePart.Length == 2 && Char.IsLetter(driveNamePart[0]) && driveNamePart[1] == ':' && localPath.StartsWith(OneDriveHelper.OneDriveFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        // The current dispatcher is captured here so that the result of the
                        // thread-pool check is handled back on this thread.
                        var dispatcher = Dispatcher.CurrentDispatcher;
                        ThreadPool.QueueUserWorkItem(delegate {                            
                            // The offline-file check runs on a thread-pool thread, off the
                            // dispatcher.
                            var hasOfflineFile = OneDriveHelper.HasOfflineFile(localPath);
                            dispatcher.BeginInvoke(new Action(
                            () =>
                            {
                                // ScanOneDriveOfflineFile acts as a three-way choice: 0 means not
                                // yet asked, 1 means scan and -1 means skip. The user is prompted
                                // only while it is 0 and an offline file was found.
                                if (hasOfflineFile && OneDriveHelper.ScanOneDriveOfflineFile == 0)
                                {
                                    if (OneDriveHelper.ConfirmScanningOneDriveOfflineFile())
                                    {
                                        OneDriveHelper.ScanOneDriveOfflineFile = 1;
                                    }
                                    else
                                    {
                                        OneDriveHelper.ScanOneDriveOfflineFile = -1;
                                    }
                                }

                                // For a new folder, the online scan also needs offline files in
                                // that folder, even after the user has agreed.
                                if (OneDriveHelper.ScanOneDriveOfflineFile == 1 && hasOfflineFile)
                                {
                                    // The OneDrive task runs localResyncTasksAction when it
                                    // completes, queueing re-analysis after the online files are
                                    // indexed.
                                    StartTask(new OneDriveOnlineScanTask(LibraryAdapter, folder, mediaLibrary.FileScannerSettings, localPath, null, () => { localResyncTasksAction(); }));
                                }
                            }));
                        });
                    }
                }
            }
            // Changed folders are always rescanned with the file scanner; OneDrive handling
            // follows the same checks as for new folders.
            foreach (var folder in e.Result.ChangedFolders)
            {
                StartTask(new FileScannerTask(LibraryAdapter, folder.Drive, new Uri(folder.FolderPath), LocalFileSystem.Instance, mediaLibrary.FileScannerSettings));
                var localPath = folder.FolderPath.TrimEnd('\\');
                if (!string.IsNullOrEmpty(OneDriveHelper.OneDriveFolder))
                {
                    var driveNamePart = LibraryPathHelper.GetDriveNamePart(new Uri(folder.FolderPath));
                    if (!string.IsNullOrEmpty(driveNamePart) && driveNamePart.Length == 2 && Char.IsLetter(driveNamePart[0]) && driveNamePart[1] == ':' && localPath.StartsWith(OneDriveHelper.OneDriveFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        var dispatcher = Dispatcher.CurrentDispatcher;
                        ThreadPool.QueueUserWorkItem(delegate {
                            var hasOfflineFile = OneDriveHelper.HasOfflineFile(localPath);
                            dispatcher.BeginInvoke(new Action(
                            () =>
                            {
                                if (hasOfflineFile && OneDriveHelper.ScanOneDriveOfflineFile == 0)
                                {
                                    if (OneDriveHelper.ConfirmScanningOneDriveOfflineFile())
                                    {
                                        OneDriveHelper.ScanOneDriveOfflineFile = 1;
                                    }
                                    else
                                    {
                                        OneDriveHelper.ScanOneDriveOfflineFile = -1;
                                    }
                                }

                                // Unlike new folders, a changed folder gets an online scan
                                // whenever the choice is 1, even if this check found no offline
                                // files.
                                if (OneDriveHelper.ScanOneDriveOfflineFile == 1)
                                {
                                    // Any existing OneDrive task for the same folder is aborted
                                    // before the replacement is queued, so only one runs per
                                    // folder.
                                    Action<Task> stopTask = (task) => {
                                        var oneDriveTask = task as OneDriveScanTask;
                                        if (oneDriveTask != null && oneDriveTask.IndexedFolder == folder)
                                        {
                                            oneDriveTask.Abort();
                                        }
                                    };
                                    ActiveTasks.ForEach(stopTask);

                                    StartTask(new OneDriveOnlineScanTask(LibraryAdapter, folder, mediaLibrary.FileScannerSettings, localPath, null, () => { noneLocalResyncTasksAction(); }));
                                }
                            }));
                        });
                    }
                }
            }
            // With changed folders, pending movie/TV work is cancelled. Tag tasks are queued
            // depending on whether any changed folder's media-kind strings contain the movie/TV
            // kinds or "video".
            if (e.Result.ChangedFolders.Any())
            {
                CancelMovieAndTVShowAnalyze();

                if (e.Result.ChangedFolders.Any(item => item.ScannedMediaKindsStrings.Contains("video/tvshow") || item.ScannedMediaKindsStrings.Contains("video/movie")))
                {
                    StartTask(new DeleteTagTask(LibraryAdapter));
                }
                if (e.Result.ChangedFolders.Any(item => item.ScannedMediaKindsStrings.Contains("video")))
                {
                    StartTask(new NewTagParserTask(LibraryAdapter));
                }

                // The changed movie/TV set from the result is passed to movie analysis; the other
                // paths pass null.
                StartTask(new MovieAnalyzeTask(MediaLibraries.LocalLibrary, e.Result.ChangeMovieOrTVShows));

                StartTask(new TVShowAnalyzeTask(MediaLibraries.LocalLibrary));
            }
            else
            {
                StartTask(new MovieAnalyzeTask(MediaLibraries.LocalLibrary, null));

                StartTask(new TVShowAnalyzeTask(MediaLibraries.LocalLibrary));
            }

            // One thumbnail task is queued per distinct drive, e.g. three new folders on C: and
            // one on D: give two tasks. Changed folders count only when not hidden and connected.
            if (this.UseThumbnailStore)
            {
                foreach (var drive in e.Result.NewFolders.Select(folder => folder.Drive).Distinct())
                {
                    StartTask(new ThumbnailExtractionTask(LibraryAdapter, LocalFileSystem.Instance, drive, CommonSettings.Instance.LibraryChunkSize, CommonSettings.Instance.IsMulticoreSupport));
                }

                foreach (var drive in e.Result.ChangedFolders.Where(folder => !folder.IsHidden && folder.IsConnected).Select(folder => folder.Drive).Distinct())
                {
                    StartTask(new ThumbnailExtractionTask(LibraryAdapter, LocalFileSystem.Instance, drive, CommonSettings.Instance.LibraryChunkSize, CommonSettings.Instance.IsMulticoreSupport));
                }
            }

            if (CommonSettings.Instance.IsGetMovieInformation)
            {
                StartTask(new GetMovieOnlineInfoTask());
                StartTask(new UpdateSelectMovieTask());
            }

            if (CommonSettings.Instance.IsGetTVShowInformation)
            {
                StartTask(new GetTVShowOnlineInfoTask());
                StartTask(new UpdateSelectTVShowTask());
            }

            // Cleanup is queued on every indexed-folder change, including removal-only ones.
            StartTask(new CleanupTask(LibraryAdapter, LocalFileSystem.Instance));

            // Place analysis is started here only for additions or changes; removals already
            // restarted it through CancelPlaceAnalyze.
            if (e.Result.NewFolders.Any() || e.Result.ChangedFolders.Any())
            {
                StartPlaceAnalyzeTask();
            }
        }

        /// <summary>
        /// A null argument is ignored, and a drive disconnection queues nothing here. On
        /// connection, every indexed folder on that drive is rescanned and the downstream tasks are
        /// queued.
        /// </summary>
        private void libraryAdapter_DeviceChanged(object sender, MediaLibraryDeviceChangedEventArgs e)
        {
            if(e== null)
            {
                return;
            }

            if (e.Drive.IsConnected)
            {
                LibraryAdapter.BeginInvoke(mediaLibrary =>
                {
                    // The folders are materialized once, so the same set drives both the scanner
                    // loop and the thumbnail Any check.
                    var indexedFolders = mediaLibrary.IndexedFolders.Where(folder => folder.Drive == e.Drive).ToArray();
                    foreach (var folder in indexedFolders)
                    {
                        StartTask(new FileScannerTask(LibraryAdapter, folder.Drive, new Uri(folder.FolderPath), LocalFileSystem.Instance, mediaLibrary.FileScannerSettings));
                    }

                    StartTask(new MovieAnalyzeTask(LibraryAdapter, null));

                    StartTask(new TVShowAnalyzeTask(LibraryAdapter));

                    // Thumbnail extraction is limited to the reconnected drive and skipped when it
                    // holds no indexed folders.
                    if (this.UseThumbnailStore && indexedFolders.Any())
                    {
                        StartTask(new ThumbnailExtractionTask(LibraryAdapter, LocalFileSystem.Instance, e.Drive, CommonSettings.Instance.LibraryChunkSize, CommonSettings.Instance.IsMulticoreSupport));
                    }

                    if (CommonSettings.Instance.IsGetMovieInformation)
                    {
                        StartTask(new GetMovieOnlineInfoTask());
                        StartTask(new UpdateSelectMovieTask());
                    }

                    if (CommonSettings.Instance.IsGetTVShowInformation)
                    {
                        StartTask(new GetTVShowOnlineInfoTask());
                        StartTask(new UpdateSelectTVShowTask());
                    }

                    StartPlaceAnalyzeTask();
                });
            }
        }

        /// <summary>
        /// Ignores all changes until the upgrade tasks are finished. After that, a change to
        /// latitude, longitude, city, country or country code on any modified item queues place
        /// analysis; other property changes do nothing.
        /// </summary>
        private void LibraryAdapter_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
        {
            if (!IsMediaLibraryUpgradeTasksFinished)
            {
                return;
            }

            if (e.Modified.Any(item => item.ChangedProperties.Contains("Latitude") || item.ChangedProperties.Contains("Longitude") || item.ChangedProperties.Contains("City") || item.ChangedProperties.Contains("Country") || item.ChangedProperties.Contains("CountryCode")))
            {
                StartPlaceAnalyzeTask();
            }
        }

        /// <summary>
        /// Any drive-disconnection notice from the watcher triggers a refresh of network drives.
        /// </summary>
        private void fileWatcher_DrivesDisconnected(object source, System.EventArgs e)
        {
            LibraryAdapter.BeginUpdateNetworkDrives();
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void fileWatcher_ItemsChanged(object source, AggregatedFileSystemEventArgs e)
        {
            LibraryAdapter.BeginInvoke(mediaLibrary=>
            {
                var localFileSystem = LocalFileSystem.Instance;

                // The drive key comes from the source path, e.g. events for C:\a.jpg, C:\b.jpg and
                // D:\c.mp4 form two groups, C: and D:.
                var groups = e.FileSystemEventArgs.GroupBy(item => LibraryPathHelper.GetLocalDriveNamePart(item.GetPathToSource()));
                foreach (var group in groups)
                {
                    // Events on a drive the library does not see as connected are dropped.
                    var drive = mediaLibrary.FindConnectedDrive(group.Key);
                    if (drive == null)
                    {
                        continue;
                    }

                    var changeTypeGroups = group.GroupBy(item => item.ChangeType);
                    foreach (var changeTypeGroup in changeTypeGroups)
                    {
                        switch (changeTypeGroup.Key)
                        {
                            case WatcherChangeTypes.Created:
                            case WatcherChangeTypes.Changed:
                                // Created and changed files go into a single UpdateFilesTask,
                                // which is also given new movie and TV analysis tasks.
                                StartTask(new UpdateFilesTask(LibraryAdapter, localFileSystem, drive, changeTypeGroup.Select(item => new FileUpdateInfo(drive, new Uri(item.FullPath))), mediaLibrary.FileScannerSettings, new MovieAnalyzeTask(LibraryAdapter, null), new TVShowAnalyzeTask(LibraryAdapter)));
                                // A thumbnail task is queued only if no not-yet-started one exists
                                // for this drive; a thumbnail task that is already running does
                                // not block queueing a new one.
                                if (!ActiveTasks.Where(task => !task.HasStarted).Where(task=>task is ThumbnailExtractionTask).Any(task=>((ThumbnailExtractionTask)task).Drive == drive))
                                {
                                    StartTask(new ThumbnailExtractionTask(LibraryAdapter, LocalFileSystem.Instance, drive, CommonSettings.Instance.LibraryChunkSize, CommonSettings.Instance.IsMulticoreSupport));
                                }

                                // The checks below use the same rule, counting only queued,
                                // unstarted tasks of each type, so a burst of events does not pile
                                // up duplicate pending tasks.
                                if (!ActiveTasks.Any(task => !task.HasStarted && task is GetMovieOnlineInfoTask) && CommonSettings.Instance.IsGetMovieInformation)
                                {
                                    StartTask(new GetMovieOnlineInfoTask());
                                }

                                if (!ActiveTasks.Any(task => !task.HasStarted && task is UpdateSelectMovieTask) && CommonSettings.Instance.IsGetMovieInformation)
                                {
                                    StartTask(new UpdateSelectMovieTask());
                                }

                                if (!ActiveTasks.Any(task => !task.HasStarted && task is GetTVShowOnlineInfoTask) && CommonSettings.Instance.IsGetTVShowInformation)
                                {
                                    StartTask(new GetTVShowOnlineInfoTask());
                                }

                                if (!ActiveTasks.Any(task => !task.HasStarted && task is UpdateSelectTVShowTask) && CommonSettings.Instance.IsGetTVShowInformation)
                                {
                                    StartTask(new UpdateSelectTVShowTask());
                                }

                                if (!ActiveTasks.Any(task => !task.HasStarted && task is FolderTagParserTask))
                                {
                                    FolderTagExtensions.StartTagParserTask();
                                }

                                StartPlaceAnalyzeTask();

                                break;

                            // On deletions, pending movie/TV analysis and online-info tasks are
                            // cancelled first, then entries are deleted and analysis is queued
                            // again if none is pending. Online movie info is re-queued here but TV
                            // online info is not.
                            case WatcherChangeTypes.Deleted:

                                this.CancelMovieAndTVShowAnalyze();

                                StartTask(new DeleteEntriesTask(LibraryAdapter, localFileSystem, drive, changeTypeGroup.Select(item => new FileUpdateInfo(drive, new Uri(item.FullPath)))));

                                if (!ActiveTasks.Any(task => !task.HasStarted && task is MovieAnalyzeTask))
                                {
                                    StartTask(new MovieAnalyzeTask(LibraryAdapter, null));
                                }

                                if (!ActiveTasks.Any(task => !task.HasStarted && task is TVShowAnalyzeTask))
                                {
                                    StartTask(new TVShowAnalyzeTask(LibraryAdapter));
                                }

                                if (!ActiveTasks.Any(task => !task.HasStarted && task is GetMovieOnlineInfoTask) && CommonSettings.Instance.IsGetMovieInformation)
                                {
                                    StartTask(new GetMovieOnlineInfoTask());
                                }

                                if (!ActiveTasks.Any(task => !task.HasStarted && task is UpdateSelectMovieTask) && CommonSettings.Instance.IsGetMovieInformation)
                                {
                                    StartTask(new UpdateSelectMovieTask());
                                }

                                // Drops pending place analysis and queues it again, so place data
                                // reflects the deletions.
                                this.CancelPlaceAnalyze();
                                break;

                            // Each rename is recorded with its new full path and its source path,
                            // reported to SMM, and applied by a RenameEntriesTask. An exception is
                            // traced and ends handling of this group only.
                            case WatcherChangeTypes.Renamed:
                                try
                                {
                                    var infos = changeTypeGroup.Select(item => new FileUpdateInfo(drive, new Uri(item.FullPath), new Uri(item.GetPathToSource())));
                                    SmmUpdateReporting.ReportRenamedItems(infos);

                                    StartTask(new RenameEntriesTask(LibraryAdapter, localFileSystem, drive, infos));

                                    FolderTagExtensions.StartTagParserTask();
                                }
                                catch(Exception ex)
                                {
                                    MHStackTrace.Instance.Trace(ex);
                                }

                                break;

                            // Events carrying both Created and Deleted are ignored, as are any
                            // change types without a case here.
                            case WatcherChangeTypes.Created | WatcherChangeTypes.Deleted:
                                break;
                        }
                    }
                } // end of foreach
               
            });
        }

        /// <summary>
        /// Recomputes each indexed folder's media kinds from settings. When any folder changed, it
        /// saves the library and queues rescans plus the usual downstream tasks for those folders
        /// only; otherwise nothing is queued.
        /// </summary>
        public void RescanChangedFolder()
        {
            if (LibraryAdapter != null)
            {
                LibraryAdapter.BeginInvoke(mediaLibrary =>
                {
                    var changedFolders = ChangedFolders(mediaLibrary);
                    if (changedFolders.Any())
                    {
                        // ChangedFolders has already saved each changed folder; the library-wide
                        // Save runs before the scanner tasks are queued.
                        mediaLibrary.Save(true);
                        foreach (var folder in changedFolders)
                        {
                            StartTask(new FileScannerTask(LibraryAdapter, folder.Drive, new Uri(folder.FolderPath), LocalFileSystem.Instance, mediaLibrary.FileScannerSettings));
                        }

                        StartTask(new MovieAnalyzeTask(LibraryAdapter, null));

                        StartTask(new TVShowAnalyzeTask(LibraryAdapter));

                        if (this.UseThumbnailStore)
                        {
                            foreach (var drive in changedFolders.Where(folder => !folder.IsHidden && folder.IsConnected).Select(folder => folder.Drive).Distinct())
                            {
                                StartTask(new ThumbnailExtractionTask(LibraryAdapter, LocalFileSystem.Instance, drive, CommonSettings.Instance.LibraryChunkSize, CommonSettings.Instance.IsMulticoreSupport));
                            }
                        }

                        if (CommonSettings.Instance.IsGetMovieInformation)
                        {
                            StartTask(new GetMovieOnlineInfoTask());
                        }

                        if (CommonSettings.Instance.IsGetTVShowInformation)
                        {
                            StartTask(new GetTVShowOnlineInfoTask());
                        }

                        StartTask(new CleanupTask(LibraryAdapter, LocalFileSystem.Instance));                        

                        StartPlaceAnalyzeTask();
                    }
                });
            }
        }

        /// <summary>
        /// Runs the same media-kind update and save as RescanChangedFolder but discards the result,
        /// so nothing is rescanned.
        /// </summary>
        public void UpdateChangedFolders()
        {
            if (LibraryAdapter != null)
            {
                LibraryAdapter.BeginInvoke(mediaLibrary =>
                {
                    ChangedFolders(mediaLibrary);
                });
            }
        }

        /// <summary>
        /// Syncs the picture, video and music scan flags of each indexed folder with the kinds
        /// returned by Drive.GetFolderMediaKinds, saves the folders that changed and returns them.
        /// E.g. a folder stored as Picture+Video with kinds "picture" and "music" gets Video off
        /// and Music on, and is returned.
        /// </summary>
        private IList<IndexedFolder> ChangedFolders(MediaLibrary mediaLibrary)
        {
            var result = new List<IndexedFolder>();
            foreach (var indexedFolder in mediaLibrary.IndexedFolders)
            {
                // Copied before any SetMediaKindScanned call, so each comparison sees the stored
                // state rather than one changed earlier in this loop.
                var scannedMediaKinds = indexedFolder.ScannedMediaKinds.ToList();
                // Only the strings "picture", "video" and "music" are examined; any other kind
                // returned here has no effect.
                var newScannedMediaKinds = Drive.GetFolderMediaKinds(mediaLibrary.Entities, indexedFolder.Drive, LibraryPathHelper.GetLocalFolderNamePart(indexedFolder.FolderPath));

                var isFolderChanged = false;

                if (newScannedMediaKinds.Contains("picture"))
                {
                    if (!scannedMediaKinds.Contains(MediaKind.Picture))
                    {
                        indexedFolder.SetMediaKindScanned(MediaKind.Picture, true);
                        isFolderChanged = true;
                    }
                }
                else
                {
                    if (scannedMediaKinds.Contains(MediaKind.Picture))
                    {
                        indexedFolder.SetMediaKindScanned(MediaKind.Picture, false);
                        isFolderChanged = true;
                    }
                }

                if (newScannedMediaKinds.Contains("video"))
                {
                    if (!scannedMediaKinds.Contains(MediaKind.Video))
                    {
                        indexedFolder.SetMediaKindScanned(MediaKind.Video, true);
                        isFolderChanged = true;
                    }
                }
                else
                {
                    if (scannedMediaKinds.Contains(MediaKind.Video))
                    {
                        indexedFolder.SetMediaKindScanned(MediaKind.Video, false);
                        isFolderChanged = true;
                    }
                }

                if (newScannedMediaKinds.Contains("music"))
                {
                    if (!scannedMediaKinds.Contains(MediaKind.Music))
                    {
                        indexedFolder.SetMediaKindScanned(MediaKind.Music, true);
                        isFolderChanged = true;
                    }
                }
                else
                {
                    if (scannedMediaKinds.Contains(MediaKind.Music))
                    {
                        indexedFolder.SetMediaKindScanned(MediaKind.Music, false);
                        isFolderChanged = true;
                    }
                }

                if (isFolderChanged)
                {
                    indexedFolder.SaveChanges(mediaLibrary);
                    result.Add(indexedFolder);
                    Trace.TraceInformation("======Changed Folder: " + indexedFolder.FolderPath);
                }
            }

            return result;
        }

        /// <summary>
        /// Re-runs a full thumbnail reset if the persisted flag shows an earlier one did not
        /// finish, and resets failed thumbnails when asked. Any exception is traced and not
        /// rethrown.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void ResumeResetThumbnailState(bool isResetFailedThumbnail)
        {
            try
            {
                if (Properties.Settings.Default.ResumeResetThumbnailState)
                {
                    ResetThumbnailState();
                }

                if (isResetFailedThumbnail)
                {
                    var resetFailedTask = new ResetThumbnailStateTask(MediaLibraries.LocalLibrary, true);
                    StartTask(resetFailedTask);
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        /// <summary>
        /// Sets and saves the resume flag before starting, so that a reset interrupted by shutdown
        /// is repeated by the next ResumeResetThumbnailState.
        /// </summary>
        public void ResetThumbnailState()
        {
            LibraryAdapter libraryAdapter = MediaLibraries.LocalLibrary;

            Properties.Settings.Default.ResumeResetThumbnailState = true;
            Properties.Settings.Default.Save();

            var resetTask = new ResetThumbnailStateTask(libraryAdapter, false);
            
            resetTask.Completed += this.resetTask_Completed;

            // The license task uses the reset task's priority and the same completion handler, so
            // the flag clears only after both have completed.
            var taskGlobalMetadataProvider = new LicenseHasChangedTask(resetTask.Priority, SmmComponents.GlobalMetadataProvider);
            taskGlobalMetadataProvider.Completed += resetTask_Completed;
            // Each increment happens before its StartTask, so a task that completes at once cannot
            // bring the counter to zero while the other is still uncounted.
            Interlocked.Increment(ref resetThumbnailTaskCounter);
            StartTask(taskGlobalMetadataProvider);

            Interlocked.Increment(ref resetThumbnailTaskCounter);
            StartTask(resetTask);

            IndexedFolderCollection indexedFolders = null; 
            // Invoke runs synchronously on the library's dispatcher at Normal priority, so the
            // calling thread blocks until the folder collection is read.
            MediaLibraries.LocalLibrary.Invoke((library) =>
            {
                indexedFolders = library.IndexedFolders;
            }, DispatcherPriority.Normal);

            if (indexedFolders != null && indexedFolders.Count > 0 && this.UseThumbnailStore)
            {
                StartTask(new ThumbnailExtractionTask(libraryAdapter, LocalFileSystem.Instance, CommonSettings.Instance.LibraryChunkSize, CommonSettings.Instance.IsMulticoreSupport));
            }
        }

        /// <summary>
        /// Only the completion that takes the counter to zero clears the flag, and only if that
        /// last task was not aborted. E.g. with 2 outstanding, the first completion leaves 1 and
        /// does nothing, and the second reaches 0 and checks IsAborted.
        /// </summary>
        private void resetTask_Completed(object sender, TaskCompletedEventArgs e)
        {
            if (Interlocked.Decrement(ref resetThumbnailTaskCounter) == 0)
            {
                if (!e.Task.IsAborted)
                {
                    Properties.Settings.Default.ResumeResetThumbnailState = false;
                    Properties.Settings.Default.Save();
                }
            }
        }

        /// <summary>
        /// Gated on the place-analysis license. The configuration lookup runs synchronously on the
        /// library's dispatcher, and IPTCUpgradeTask is queued only when the stored value is
        /// exactly "false".
        /// </summary>
        private void StartIPTCUpgradeTask()
        {
            if (PlaceAnalyzeTask.IsLicensed)
            {
                LibraryAdapter.Invoke(mediaLibrary =>
                {
                    var config = mediaLibrary.Entities.Configuration.Where(item => item.Key == "LibraryUpgrade.IPTCUpgradeConfig.Bool").FirstOrDefault();
                    if (config != null && config.Value == "false")  //Only when it is upgraded from the old library, start IPTCUpgradeTask to upgrade metadata  
                    {
                        StartTask(new IPTCUpgradeTask(LibraryAdapter));
                    }
                }, DispatcherPriority.Normal);             
            }
        }

        /// <summary>
        /// Keeps at most one pending place-analysis task per place type. It queues a LocalPlace and
        /// an EventPlace task only when no unstarted task of that type exists, and does nothing
        /// without a license.
        /// </summary>
        private void StartPlaceAnalyzeTask()
        {
            if (PlaceAnalyzeTask.IsLicensed)
            {
                // This query is lazy, so each Any below re-reads ActiveTasks at the moment it
                // runs.
                var placeAnalyzeTasks = ActiveTasks.Where(task => !task.HasStarted && task is PlaceAnalyzeTask);
                if (!placeAnalyzeTasks.Any(task => ((PlaceAnalyzeTask)task).PlaceType == PlaceType.LocalPlace))
                {
                    StartTask(new PlaceAnalyzeTask(LibraryAdapter, CommonSettings.Instance.PlaceMatchParameter, PlaceType.LocalPlace));                    
                }

                if (!placeAnalyzeTasks.Any(task => ((PlaceAnalyzeTask)task).PlaceType == PlaceType.EventPlace))
                {
                    StartTask(new PlaceAnalyzeTask(LibraryAdapter, CommonSettings.Instance.PlaceMatchParameter, PlaceType.EventPlace));                                        
                }
            }
        }

        /// <summary>
        /// Removes the place-analysis tasks and then queues fresh ones, so this restarts place
        /// analysis rather than leaving it cancelled.
        /// </summary>
        private void CancelPlaceAnalyze()
        {
            RemovePlaceAnalyzeTask();            
            StartPlaceAnalyzeTask();
        }

        /// <summary>
        /// Removes movie and TV analysis and their online-info tasks without queueing replacements;
        /// callers queue new ones when needed.
        /// </summary>
        private void CancelMovieAndTVShowAnalyze()
        {
            RemoveMovieAnalyzeTask();
            RemoveTVShowAnalyzeTask();
            RemoveGetOnlineMovieInfoTask();
            RemoveGetOnlineTVShowInfoTask();
        }

        /// <summary>
        /// Queues a movie selection update for the given ID map; the call does nothing while movie
        /// information is disabled.
        /// </summary>
        public void StartUpdateSelectMovieTask(System.Collections.Generic.IDictionary<string, string> idsMap)
        {
            if (CommonSettings.Instance.IsGetMovieInformation)
            {
                StartTask(new UpdateSelectMovieTask(idsMap));
            }
        }

        /// <summary>
        /// Queues a TV show selection update for the given ID map; the call does nothing while TV
        /// show information is disabled.
        /// </summary>
        public void StartUpdateSelectTVShowTask(System.Collections.Generic.IDictionary<string, string> idsMap)
        {
            if (CommonSettings.Instance.IsGetTVShowInformation)
            {
                StartTask(new UpdateSelectTVShowTask(idsMap));
            }
        }

        #endregion
    }

}
