/*
 * Tracks background indexing work against a media library: every task passed to StartTask is
 * recorded in a locked list, announced through StateChanged, and handed to the adapter's
 * scheduler. When the task completes, Task_Completed removes it and raises StateChanged again.
 * Library upgrades are grouped separately: MediaLibraryUpgrade builds one task per requested kind
 * into a dictionary guarded by upgradeLocker, and each completion handler removes its kind.
 * MediaLibraryUpgraded fires once that dictionary is empty. A change to the local library's
 * scanner settings restarts scanning, and the Stop and Remove methods abort or unschedule tasks
 * chosen by type.
 */
using Elnolin.Sdk.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ellemex.Framework.SmmBasics;
using Ellemex.MediaLibrary;
using Ellemex.FileScannerLib.MovieAndTVShow;
using Ellemex.FileScannerLib;

namespace Elnolin.IndexingManager
{
    /// <summary>
    /// Derived classes supply the adapter that owns the scheduler and decide how scanning starts;
    /// this base keeps the bookkeeping and the events.
    /// </summary>
    public abstract class IndexingManagerBase
    {
        /// <summary>
        /// Tasks started through StartTask and not yet completed, kept in start order. The list is
        /// also its own lock, and events only ever receive array snapshots taken under that lock.
        /// </summary>
        private readonly List<Task> activeTasks = new List<Task>();

        /// <summary>
        /// Raised once after a task is added and once after it is removed, each time with the
        /// snapshot taken in the same locked step.
        /// </summary>
        public event EventHandler<IndexingStateChangeEventArgs> StateChanged;

        /// <summary>
        /// Raised through OnMediaLibraryUpgraded once the upgrade dictionary is null or empty after
        /// a kind is removed.
        /// </summary>
        public event EventHandler<EventArgs> MediaLibraryUpgraded;

        /// <summary>
        /// Carries true when a tracked task reports IsRunning and false when it reports
        /// HasCompleted.
        /// </summary>
        public event EventHandler<TaskRunningStateChangeEventArgs> TaskRunningStateChange;

        /// <summary>
        /// Cached settings object, null until FileScannerSettings is first read or a settings
        /// change arrives; the change handler compares it by reference.
        /// </summary>
        private Ellemex.Framework.MediaLibrary.FileScannerSettings fileScannerSettings;

        /// <summary>
        /// recorde the upgrade task and content
        /// key:UpgradeContent
        /// value:Task
        /// </summary>
        private Dictionary<UpgradeContent, Task> upgradeContentDict;

        // lock for upgradeContentDict
        private object upgradeLocker = new object();

        protected IndexingManagerBase()
        {
            // From here on, a settings change on the local library can call the abstract
            // StartScanning on this instance.
            MediaLibraries.LocalLibrary.FileScannerSettingsChanged += libraryAdapter_FileScannerSettingsChanged;

            UseThumbnailStore = true;
        }

        /// <summary>
        /// The default parameter triggers the CA1026 analyzer rule, suppressed here; the
        /// settings-change handler calls this with the default of true.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public abstract void StartScanning(bool stopOneDriveScanning = true);

        /// <summary>
        /// Lazily reads the local library's settings on first access; afterwards only the
        /// settings-change handler replaces the cached value.
        /// </summary>
        protected Ellemex.Framework.MediaLibrary.FileScannerSettings FileScannerSettings
        {
            get
            {
                if (fileScannerSettings == null)
                {
                    fileScannerSettings = MediaLibraries.LocalLibrary.FileScannerSettings;
                }
                return fileScannerSettings;
            }
        }

        /// <summary>
        /// Returns at once for null or empty input; otherwise all work runs in the callback given
        /// to LibraryAdapter.BeginInvoke. Because of that, upgradeContent is enumerated later, once
        /// per Contains check, not at call time. Each requested kind yields one task whose
        /// completion handler reports that same kind. The new dictionary replaces any earlier one,
        /// so kinds from an earlier call are no longer seen by CancelMediaLibraryUpgrade.
        /// </summary>
        public void MediaLibraryUpgrade(IEnumerable<Ellemex.MediaLibrary.UpgradeContent> upgradeContent)
        {
            if (upgradeContent == null || !upgradeContent.Any()) return;

            this.LibraryAdapter.BeginInvoke(
                (mediaLibrary) =>
                {
                    // Built locally and published only when complete, so readers under
                    // upgradeLocker never see a half-filled set.
                    var upgradeContentCopy = new Dictionary<Ellemex.MediaLibrary.UpgradeContent, Task>();

                    if (upgradeContent.Contains(Ellemex.MediaLibrary.UpgradeContent.Thumbnails))
                    {
                        var task = new Ellemex.FileScannerLib.ThumbnailUpgradeTask(LibraryAdapter);
                        // No task is started until the final loop, so registering the completion
                        // handler after Add cannot miss a completion.
                        upgradeContentCopy.Add(Ellemex.MediaLibrary.UpgradeContent.Thumbnails, task);

                        task.Completed += ThumbnailUpgradeTask_TaskFinished;
                    }

                    if (upgradeContent.Contains(Ellemex.MediaLibrary.UpgradeContent.Metadata))
                    {
                        // Unlike the other upgrade kinds, this task is not passed to StartTask, so
                        // it is never added to activeTasks and never reported through StateChanged;
                        // it is handed to the scheduler as StartTagParserTask does, below.
                        Ellemex.Framework.SmmBasics.Task task = new Ellemex.FileScannerLib.NewTagUpgradeTask(MediaLibraries.LocalLibrary);
                        // This task is built on MediaLibraries.LocalLibrary rather than
                        // LibraryAdapter, yet its completion still goes through
                        // OnTaskFinishedCommon, so it counts toward the MediaLibraryUpgraded
                        // check.
                        task.Completed += TagUpgradeTask_TaskFinished;
                        upgradeContentCopy.Add(UpgradeContent.Metadata, task);
                    }

                    if (upgradeContent.Contains(Ellemex.MediaLibrary.UpgradeContent.MimeTypeTable))
                    {
                        var task = new Ellemex.FileScannerLib.MimeTypeUpgradeTask(LibraryAdapter);
                        upgradeContentCopy.Add(Ellemex.MediaLibrary.UpgradeContent.MimeTypeTable, task);

                        task.Completed += MimeTypeUpgradeTask_TaskFinished;
                    }

                    if (upgradeContent.Contains(Ellemex.MediaLibrary.UpgradeContent.TimeSource))
                    {
                        var task = new Ellemex.Framework.MediaLibrary.TimeSourceUpdateTask(LibraryAdapter);
                        upgradeContentCopy.Add(Ellemex.MediaLibrary.UpgradeContent.TimeSource, task);

                        task.Completed += TimeSourceUpdateTask_TaskFinished;
                    }

                    if (upgradeContent.Contains(Ellemex.MediaLibrary.UpgradeContent.GPSInfo))
                    {
                        var task = new Ellemex.FileScannerLib.GPSInfoUpgradeTask(LibraryAdapter);
                        upgradeContentCopy.Add(Ellemex.MediaLibrary.UpgradeContent.GPSInfo, task);

                        task.Completed += GPSInfoUpgradeTask_TaskFinished;
                    }

                    if (upgradeContent.Contains(Ellemex.MediaLibrary.UpgradeContent.WatchFolderInformation))
                    {
                        var task = new Ellemex.FileScannerLib.WatchFolderUpgradeTask(LibraryAdapter);
                        upgradeContentCopy.Add(Ellemex.MediaLibrary.UpgradeContent.WatchFolderInformation, task);

                        task.Completed += WatchFolderUpgradeTask_TaskFinished;
                    }

                    if (upgradeContent.Contains(Ellemex.MediaLibrary.UpgradeContent.AlbumInformation))
                    {
                        var task = new Ellemex.FileScannerLib.AlbumUpgradeTask(LibraryAdapter);
                        upgradeContentCopy.Add(Ellemex.MediaLibrary.UpgradeContent.AlbumInformation, task);

                        task.Completed += AlbumUpgradeTask_TaskFinished;
                    }

                    if (upgradeContent.Contains(Ellemex.MediaLibrary.UpgradeContent.PlaceType))
                    {
                        var task = new Ellemex.FileScannerLib.PlaceTypeUpgradeTask(LibraryAdapter);
                        upgradeContentCopy.Add(Ellemex.MediaLibrary.UpgradeContent.PlaceType, task);

                        task.Completed += PlaceTypeUpgradeTask_TaskFinished;
                    }

                    if (upgradeContent.Contains(Ellemex.MediaLibrary.UpgradeContent.NewTagInformation))
                    {
                        var task = new Ellemex.FileScannerLib.NewTagUpgradeTask(LibraryAdapter);
                        // The indexer stores the same entry Add would, since each kind is checked
                        // once; the difference is that it would overwrite an existing key instead
                        // of throwing.
                        upgradeContentCopy[UpgradeContent.NewTagInformation] = task;

                        task.Completed += NewTagUpgradeTask_TaskFinished;
                    }

                    if (upgradeContent.Contains(Ellemex.MediaLibrary.UpgradeContent.SmartAlbumInformation))
                    {
                        var task = new Ellemex.FileScannerLib.SmartAlbumUpgradeTask(LibraryAdapter);
                        upgradeContentCopy.Add(Ellemex.MediaLibrary.UpgradeContent.SmartAlbumInformation, task);

                        task.Completed += SmartAlbumUpgradeTask_TaskFinished;
                    }

                    if (upgradeContent.Contains(Ellemex.MediaLibrary.UpgradeContent.RemoveUnsupportedFiles))
                    {
                        var task = new Ellemex.FileScannerLib.RemoveUnsupportedFilesTask(LibraryAdapter);
                        upgradeContentCopy.Add(Ellemex.MediaLibrary.UpgradeContent.RemoveUnsupportedFiles, task);

                        task.Completed += RemoveUnsupportedFilesTask_Completed;
                    }

                    // The dictionary is published before the collected tasks are started, so a
                    // task that completes quickly finds its key in upgradeContentDict and removes
                    // it.
                    var tasksToStart = upgradeContentCopy.ToList();
                    // The dictionary is swapped as a whole under the lock that every reader and
                    // every completion handler also takes.
                    lock (upgradeLocker)
                    {
                        this.upgradeContentDict = upgradeContentCopy;
                    }
                    // The loop walks the list snapshot, not the published dictionary, because a
                    // fast task's handler removes its key while the loop is still running.
                    foreach (var pendingTask in tasksToStart)
                    {
                        // Metadata goes straight to the local library's scheduler; every other
                        // kind goes through StartTask, which tracks it, raises StateChanged and
                        // schedules it on LibraryAdapter.
                        if (pendingTask.Key == Ellemex.MediaLibrary.UpgradeContent.Metadata)
                            MediaLibraries.LocalLibrary.TaskScheduler.Add(pendingTask.Value);
                        else
                            this.StartTask(pendingTask.Value);
                    }
                }
            );
        }

        /// <summary>
        /// Copies the pending tasks under the lock and aborts them outside it, so completion
        /// handlers removing keys never touch the collection being enumerated. With no dictionary,
        /// or an empty one, the copy stays empty and nothing happens.
        /// </summary>
        public void CancelMediaLibraryUpgrade()
        {
            var copy = new Dictionary<Ellemex.MediaLibrary.UpgradeContent, Task>();
            lock (upgradeLocker)
            {
                if (this.upgradeContentDict != null && this.upgradeContentDict.Any())
                    copy = new Dictionary<Ellemex.MediaLibrary.UpgradeContent, Task>(this.upgradeContentDict);
            }
            foreach (var kvp in copy)
            {
                kvp.Value.Abort();
            }
        }

        /// <summary>
        /// Marks the kind as upgraded only when the task was not aborted, but removes its key
        /// either way, so a cancelled upgrade still ends and still raises MediaLibraryUpgraded. For
        /// example, with {Thumbnails, GPSInfo} requested: Thumbnails finishes, is marked and
        /// removed, leaving one key and no event. GPSInfo is then aborted, so it is not marked, but
        /// its removal leaves zero keys and the event fires.
        /// </summary>
        private void OnTaskFinishedCommon(Ellemex.MediaLibrary.UpgradeContent content, TaskCompletedEventArgs e)
        {
            if (!e.Task.IsAborted)
            {
                UpgradeInfoHelp.OnContentUpgraded(this.LibraryAdapter, content);
            }

            lock (upgradeLocker)
            {
                if (upgradeContentDict != null)
                {
                    upgradeContentDict.Remove(content);
                }
            }

            // Emptiness is checked in a separate locked read after the removal above.
            if (IsMediaLibraryUpgradeTasksFinished)
            {
                this.OnMediaLibraryUpgraded();
            }
        }

        /// <summary>
        /// Each handler detaches itself from the finished task and reports the kind it was
        /// registered for; the kind comes from the handler, not from the task.
        /// </summary>
        private void ThumbnailUpgradeTask_TaskFinished(object sender, TaskCompletedEventArgs e)
        {
            e.Task.Completed -= ThumbnailUpgradeTask_TaskFinished;
            OnTaskFinishedCommon(Ellemex.MediaLibrary.UpgradeContent.Thumbnails, e);
        }

        private void TagUpgradeTask_TaskFinished(object sender, TaskCompletedEventArgs e)
        {
            e.Task.Completed -= TagUpgradeTask_TaskFinished;
            OnTaskFinishedCommon(Ellemex.MediaLibrary.UpgradeContent.Metadata, e);
        }

        private void TimeSourceUpdateTask_TaskFinished(object sender, TaskCompletedEventArgs e)
        {
            e.Task.Completed -= TimeSourceUpdateTask_TaskFinished;
            OnTaskFinishedCommon(Ellemex.MediaLibrary.UpgradeContent.TimeSource, e);
        }

        private void MimeTypeUpgradeTask_TaskFinished(object sender, TaskCompletedEventArgs e)
        {
            e.Task.Completed -= MimeTypeUpgradeTask_TaskFinished;
            OnTaskFinishedCommon(Ellemex.MediaLibrary.UpgradeContent.MimeTypeTable, e);
        }

        private void GPSInfoUpgradeTask_TaskFinished(object sender, TaskCompletedEventArgs e)
        {
            e.Task.Completed -= GPSInfoUpgradeTask_TaskFinished;
            OnTaskFinishedCommon(Ellemex.MediaLibrary.UpgradeContent.GPSInfo, e);
        }

        private void WatchFolderUpgradeTask_TaskFinished(object sender, TaskCompletedEventArgs e)
        {
            e.Task.Completed -= WatchFolderUpgradeTask_TaskFinished;
            OnTaskFinishedCommon(Ellemex.MediaLibrary.UpgradeContent.WatchFolderInformation, e);
        }

        private void AlbumUpgradeTask_TaskFinished(object sender, TaskCompletedEventArgs e)
        {
            e.Task.Completed -= AlbumUpgradeTask_TaskFinished;
            OnTaskFinishedCommon(Ellemex.MediaLibrary.UpgradeContent.AlbumInformation, e);
        }

        private void PlaceTypeUpgradeTask_TaskFinished(object sender, TaskCompletedEventArgs e)
        {
            e.Task.Completed -= PlaceTypeUpgradeTask_TaskFinished;
            OnTaskFinishedCommon(Ellemex.MediaLibrary.UpgradeContent.PlaceType, e);
        }

        private void SmartAlbumUpgradeTask_TaskFinished(object sender, TaskCompletedEventArgs e)
        {
            e.Task.Completed -= SmartAlbumUpgradeTask_TaskFinished;
            OnTaskFinishedCommon(Ellemex.MediaLibrary.UpgradeContent.SmartAlbumInformation, e);
        }

        private void NewTagUpgradeTask_TaskFinished(object sender, TaskCompletedEventArgs e)
        {
            e.Task.Completed -= NewTagUpgradeTask_TaskFinished;
            OnTaskFinishedCommon(Ellemex.MediaLibrary.UpgradeContent.NewTagInformation, e);
        }

        private void RemoveUnsupportedFilesTask_Completed(object sender, TaskCompletedEventArgs e)
        {
            e.Task.Completed -= RemoveUnsupportedFilesTask_Completed;
            OnTaskFinishedCommon(UpgradeContent.RemoveUnsupportedFiles, e);
        }

        /// <summary>
        /// True when no upgrade was ever requested (null) or when every requested kind has been
        /// removed by its completion handler.
        /// </summary>
        protected bool IsMediaLibraryUpgradeTasksFinished
        {
            get
            {
                lock (upgradeLocker)
                {
                    return (upgradeContentDict == null || !upgradeContentDict.Any());
                }
            }
        }

        /// <summary>
        /// Public, so callers can raise MediaLibraryUpgraded directly as well as through
        /// OnTaskFinishedCommon.
        /// </summary>
        public void OnMediaLibraryUpgraded()
        {
            if (MediaLibraryUpgraded != null)
            {
                this.MediaLibraryUpgraded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called last in Task_Completed, after the task has left activeTasks and StateChanged has
        /// been raised; the default does nothing.
        /// </summary>
        protected virtual void OnTaskCompleted(Task task) { }

        /// <summary>
        /// The sender is cast to MediaLibrary, so an event from any other sender type throws. If
        /// the cached settings are the very same object, the change was already handled. Otherwise
        /// the new object is cached and scanning restarts with stopOneDriveScanning left at true.
        /// The first event seen before any read of FileScannerSettings finds the field null and
        /// starts scanning, unless the library's settings are also null.
        /// </summary>
        private void libraryAdapter_FileScannerSettingsChanged(object sender, EventArgs e)
        {
            var library = (Ellemex.Framework.MediaLibrary.MediaLibrary)sender;
            if (this.fileScannerSettings == library.FileScannerSettings)
            {
                // already processed
                return;
            }
            this.fileScannerSettings = library.FileScannerSettings;

            StartScanning();
        }

        /// <summary>
        /// Each read returns a fresh array snapshot wrapped read-only; later starts and completions
        /// do not show in an earlier result.
        /// </summary>
        public IEnumerable<Task> ActiveTasks
        {
            get
            {
                lock (this.activeTasks)
                {
                    return new ReadOnlyCollection<Task>(this.activeTasks.ToArray());
                }
            }
        }

        /// <summary>
        /// Steps run in this order: record and snapshot under the lock, raise StateChanged,
        /// pre-empt a running online lookup, subscribe to the task's events, then schedule it.
        /// Subscribing before TaskScheduler.Add means a completion cannot slip past Task_Completed.
        /// A null task throws before any state changes.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        public void StartTask(Task task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            ReadOnlyCollection<Task> readOnlyCopyOfActiveTasks = null;
            lock (this.activeTasks)
            {
                this.activeTasks.Add(task);
                readOnlyCopyOfActiveTasks = new ReadOnlyCollection<Task>(this.activeTasks.ToArray());
            }

            var stateChanged = this.StateChanged;
            if (stateChanged != null)
            {
                var e = new IndexingStateChangeEventArgs(task, readOnlyCopyOfActiveTasks);
                stateChanged(this, e);
            }

            // Finds the earliest-started tracked task that has begun and is a movie or TV
            // online-info lookup not yet marked cancelled; the snapshot includes the task just
            // added.
            Task firstActiveTask = this.ActiveTasks.FirstOrDefault((activeTask) =>
                activeTask.HasStarted && ((activeTask as GetMovieOnlineInfoTask != null && !(activeTask as GetMovieOnlineInfoTask).IsCanceled) || (activeTask as GetTVShowOnlineInfoTask != null && !(activeTask as GetTVShowOnlineInfoTask).IsCanceled)));

            // When the running lookup has lower priority than the new task, only its IsCanceled
            // flag is set. It stays in activeTasks and in the scheduler until it completes.
            if (firstActiveTask != null && firstActiveTask.Priority < task.Priority)
            {
                if (firstActiveTask as GetMovieOnlineInfoTask != null)
                    (firstActiveTask as GetMovieOnlineInfoTask).IsCanceled = true;
                if (firstActiveTask as GetTVShowOnlineInfoTask != null)
                    (firstActiveTask as GetTVShowOnlineInfoTask).IsCanceled = true;
            }

            task.Completed += Task_Completed;
            task.StateChanged += task_StateChanged;

            PowerManagementHelper.SetPowerManagementMode();

            this.LibraryAdapter.TaskScheduler.Add(task);
        }

        /// <summary>
        /// Only the IsRunning and HasCompleted transitions are forwarded, each with a fresh
        /// snapshot of activeTasks; every other state is ignored, as is a sender that is not a
        /// Task.
        /// </summary>
        private void task_StateChanged(object sender, TaskStateChangedEventArgs e)
        {
            var task = sender as Task;
            if (task == null)
                return;

            switch (e.TaskState)
            {
                case TaskSate.IsRunning:
                    {
                        if (TaskRunningStateChange != null)
                        {
                            Task[] tasks = null;
                            lock (this.activeTasks)
                            {
                                tasks = this.activeTasks.ToArray();
                            }
                            TaskRunningStateChange(this, new TaskRunningStateChangeEventArgs(task, true, new ReadOnlyCollection<Task>(tasks)));
                        }
                        break;
                    }
                case TaskSate.HasCompleted:
                    {
                        if (TaskRunningStateChange != null)
                        {
                            Task[] tasks = null;
                            lock (this.activeTasks)
                            {
                                tasks = this.activeTasks.ToArray();
                            }
                            TaskRunningStateChange(this, new TaskRunningStateChangeEventArgs(task, false, new ReadOnlyCollection<Task>(tasks)));
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Detaches itself, removes the task, and raises StateChanged with the remaining tasks. If
        /// the task was not in the list, Remove does nothing and the event is still raised. Upgrade
        /// tasks scheduled without StartTask never reach this handler.
        /// </summary>
        private void Task_Completed(object sender, TaskCompletedEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            var task = e.Task;
            task.Completed -= Task_Completed;

            ReadOnlyCollection<Task> readOnlyCopyOfActiveTasks = null;
            lock (this.activeTasks)
            {
                this.activeTasks.Remove(task);
                readOnlyCopyOfActiveTasks = new ReadOnlyCollection<Task>(this.activeTasks.ToArray());
            }

            var stateChanged = this.StateChanged;
            if (stateChanged != null)
            {
                var eventArgs = new IndexingStateChangeEventArgs(task, readOnlyCopyOfActiveTasks);
                stateChanged(this, eventArgs);
            }

            OnTaskCompleted(task);
        }

        /// <summary>
        /// Under the list lock, aborts only tracked ScanningTask instances; tasks with the
        /// GetMpoExtractionTask priority are always spared. For example, with stopOneDriveScanning
        /// false a running OneDriveScanTask keeps going, and with true it is aborted like the rest.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public void StopScanning(bool stopOneDriveScanning = true)
        {
            lock (this.activeTasks)
            {
                foreach (Ellemex.Framework.SmmBasics.Task task in this.activeTasks)
                {
                    if (task is ScanningTask && (stopOneDriveScanning || !(task is OneDriveScanTask)) && task.Priority != TaskPriority.GetMpoExtractionTask)
                        task.Abort();
                }
            }
        }

        /// <summary>
        /// Unschedules only the first started thumbnail extraction task in start order; the task is
        /// not aborted and activeTasks is not changed here.
        /// </summary>
        public void RemoveThumbnailExtractionTask()
        {
            Task remove = this.ActiveTasks.FirstOrDefault((task) => task.HasStarted && task is ThumbnailExtractionTask);

            if (remove != null)
                this.LibraryAdapter.TaskScheduler.Remove(remove);
        }

        public void RemoveGetOnlineMovieInfoTask()
        {
            // The ActiveTasks getter takes this same lock again; a Monitor is re-entrant on one
            // thread, so this does not deadlock.
            lock (this.activeTasks)
            {
                // Where over a snapshot is never null, so the null checks always pass; ToList
                // fixes the set before each task is cancelled and removed.
                IEnumerable<Task> removeGetOnlineMovieInfoTasks = this.ActiveTasks.Where((task) => task is GetMovieOnlineInfoTask);
                if (removeGetOnlineMovieInfoTasks != null)
                {
                    // Unlike the single-task Remove methods, this loop cancels and unschedules
                    // every matching task, whether started or not.
                    foreach (Task removeGetOnlineMovieInfoTask in removeGetOnlineMovieInfoTasks.ToList())
                    {
                        (removeGetOnlineMovieInfoTask as GetMovieOnlineInfoTask).IsCanceled = true;
                        this.LibraryAdapter.TaskScheduler.Remove(removeGetOnlineMovieInfoTask);
                    }
                }

                IEnumerable<Task> removeMovieDescriptionUpdateTasks = this.ActiveTasks.Where((task) => task is UpdateSelectMovieTask);
                if (removeMovieDescriptionUpdateTasks != null)
                {
                    foreach (Task removeMovieDescriptionUpdateTask in removeMovieDescriptionUpdateTasks.ToList())
                    {
                        (removeMovieDescriptionUpdateTask as UpdateSelectMovieTask).CancelCommand.Execute(null);
                        this.LibraryAdapter.TaskScheduler.Remove(removeMovieDescriptionUpdateTask);
                    }
                }
            }

        }

        /// <summary>
        /// Applies the movie logic above to TV shows: every online lookup is flagged cancelled and
        /// every description update is cancelled through its command, then each is unscheduled.
        /// </summary>
        public void RemoveGetOnlineTVShowInfoTask()
        {
            lock (this.activeTasks)
            {
                IEnumerable<Task> removeGetOnlineTVShowInfoTasks = this.ActiveTasks.Where((task) => task is GetTVShowOnlineInfoTask);
                if (removeGetOnlineTVShowInfoTasks != null)
                {
                    foreach (Task removeGetOnlineTVShowInfoTask in removeGetOnlineTVShowInfoTasks.ToList())
                    {
                        (removeGetOnlineTVShowInfoTask as GetTVShowOnlineInfoTask).IsCanceled = true;
                        this.LibraryAdapter.TaskScheduler.Remove(removeGetOnlineTVShowInfoTask);
                    }
                }

                IEnumerable<Task> removeTVShowDescriptionUpdateTasks = this.ActiveTasks.Where((task) => task is UpdateSelectTVShowTask);
                if (removeTVShowDescriptionUpdateTasks != null)
                {
                    foreach (Task removeTVShowDescriptionUpdateTask in removeTVShowDescriptionUpdateTasks.ToList())
                    {
                        (removeTVShowDescriptionUpdateTask as UpdateSelectTVShowTask).CancelCommand.Execute(null);
                        this.LibraryAdapter.TaskScheduler.Remove(removeTVShowDescriptionUpdateTask);
                    }
                }
            }
        }

        /// <summary>
        /// Like the other single-type removals, picks the first started match in start order and
        /// only unschedules it; with no started match nothing happens.
        /// </summary>
        public void RemoveIPTCUpgradeTask()
        {
            Task remove = this.ActiveTasks.FirstOrDefault((task) => task.HasStarted && task is IPTCUpgradeTask);

            if (remove != null)
                this.LibraryAdapter.TaskScheduler.Remove(remove);
        }

        public void RemovePlaceAnalyzeTask()
        {
            Task remove = this.ActiveTasks.FirstOrDefault((task) => task.HasStarted && task is PlaceAnalyzeTask);

            if (remove != null)
                this.LibraryAdapter.TaskScheduler.Remove(remove);
        }

        public void RemoveMovieAnalyzeTask()
        {
            Task remove = this.ActiveTasks.FirstOrDefault((task) => task.HasStarted && task is MovieAnalyzeTask);

            if (remove != null)
                this.LibraryAdapter.TaskScheduler.Remove(remove);
        }

        public void RemoveTVShowAnalyzeTask()
        {
            Task remove = this.ActiveTasks.FirstOrDefault((task) => task.HasStarted && task is TVShowAnalyzeTask);

            if (remove != null)
                this.LibraryAdapter.TaskScheduler.Remove(remove);
        }

        /// <summary>
        /// Set to true by the constructor; nothing in this class reads it.
        /// </summary>
        public bool UseThumbnailStore { get; set; }

        /// <summary>
        /// Provides the BeginInvoke dispatcher and the TaskScheduler used by almost every method
        /// here; it is read on each use, never cached.
        /// </summary>
        protected abstract Ellemex.Framework.MediaLibrary.LibraryAdapter LibraryAdapter { get; }
    }
}
