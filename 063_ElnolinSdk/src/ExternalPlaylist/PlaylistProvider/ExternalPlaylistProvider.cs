/*
 * Keeps the external playlists of one category in step with their source. File system watchers
 * mark a change; a dispatcher timer then schedules a task that fetches the playlists. When that
 * task completes, the fetched playlists are compared by name with the current ones, and import
 * tasks are queued. The playlist collection and the pending and executing task lists are static,
 * so all provider instances share them and each filters by its Category. Initialize must be called
 * before Start; Stop and Dispose undo Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using Elnolin.Sdk.Helper;
using Ellemex.MediaLibrary;
using Ellemex.Library.Extensions;

namespace Elnolin.Sdk.ExternalPlaylist.PlaylistProvider
{
    public abstract class ExternalPlaylistProvider : IPlaylistProvider, IDisposable
    {
        #region Fields

        /// <summary>
        /// Created by Start, and detached and disposed by Stop.
        /// </summary>
        private readonly Collection<FileSystemWatcher> watchers = new Collection<FileSystemWatcher>();

        private static readonly Collection<IExternalPlaylistViewModel> playlists = new Collection<IExternalPlaylistViewModel>();

        /// <summary>
        /// Import tasks wait here until ScheduleNextTask or BoostSpecificTask moves them to
        /// ExecutingTasks, which also holds running fetch tasks.
        /// </summary>
        private static readonly IList<ImportExternalPlaylistTask> PendingTasks = new List<ImportExternalPlaylistTask>();
        private static readonly IList<ExternalPlaylistTask> ExecutingTasks = new List<ExternalPlaylistTask>();

        #endregion

        #region Properties

        /// <summary>
        /// Filtered afresh on every enumeration; removing from playlists while enumerating it
        /// throws, so callers materialize or collect first.
        /// </summary>
        private IEnumerable<IExternalPlaylistViewModel> Playlists
        {
            get { return playlists.Where(playlist => playlist.Category == this.Category); }
        }

        protected abstract IEnumerable<KeyValuePair<string, string>> WatchedFolders { get; }

        public abstract ExternalPlaylistCategory Category { get; }

        #endregion

        #region Events

        public event EventHandler<PlaylistChangedEventArgs> PlaylistRemoved;

        public event EventHandler<PlaylistChangedEventArgs> PlaylistAdded;

        public event EventHandler<EventArgs> PlaylistUpdateCompleted;

        #endregion

        #region Methods

        protected abstract GetExternalPlaylistsTask CreateGetPlaylistsTask();

        protected abstract ImportExternalPlaylistTask CreateImportPlaylistTask();

        /// <summary>
        /// Must come before Start, since Start uses the timer created here. The tick interval comes
        /// from settings.
        /// </summary>
        public void Initialize(Dispatcher context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            this.dispatcher = context;

            this.timer = new DispatcherTimer(DispatcherPriority.Normal, this.dispatcher);
            this.timer.Interval = Elnolin.Sdk.Properties.Settings.Default.ExternalPlyalistUpdateSpan;
            this.timer.Tick += timer_Tick;
        }

        public void Start()
        {
            // Start is idempotent, so repeated calls do not add a second set of watchers or a
            // second scheduler handler.
            if (this.isRunning)
            {
                return;
            }

            this.isRunning = true;

            MediaLibraries.LocalLibrary.TaskScheduler.TaskCompleted += this.TaskScheduler_TaskCompleted;

            if (!this.WatchedFolders.IsNullOrEmpty())
            {
                foreach (var pair in this.WatchedFolders)
                {
                    // Each pair gives a folder as the key and a file filter as the value, watched
                    // with its subdirectories.
                    FileSystemWatcher watcher = new FileSystemWatcher(pair.Key, pair.Value);
                    watcher.IncludeSubdirectories = true;
                    watcher.EnableRaisingEvents = true;

                    watcher.Changed += this.FileSystemWatcher_Changed;
                    watcher.Created += this.FileSystemWatcher_Changed;
                    watcher.Deleted += this.FileSystemWatcher_Changed;
                    this.watchers.Add(watcher);
                }
            }

            // Set so the first tick fetches the playlists without waiting for a file change.
            this.isChanged = true;
            this.timer.Start();
        }

        public void Stop()
        {
            if (!this.isRunning)
            {
                return;
            }

            this.isRunning = false;

            this.timer.Stop();

            if (!this.watchers.IsNullOrEmpty())
            {
                foreach (var watcher in this.watchers)
                {
                    watcher.Changed -= this.FileSystemWatcher_Changed;
                    watcher.Created -= this.FileSystemWatcher_Changed;
                    watcher.Deleted -= this.FileSystemWatcher_Changed;
                    watcher.Dispose();
                }
                this.watchers.Clear();
            }

            MediaLibraries.LocalLibrary.TaskScheduler.TaskCompleted -=
                 this.TaskScheduler_TaskCompleted;

            // Pending tasks of this category are simply dropped. Running ones are aborted, removed
            // from the scheduler and passed to ScheduleNextTask, so queued tasks of other
            // categories can still start.
            var toRemovePendingTasks =
                PendingTasks.Where(item => item.Category == this.Category).ToList();
            foreach (var task in toRemovePendingTasks)
            {
                PendingTasks.Remove(task);
            }

            var toRemoveExecutingTasks =
                ExecutingTasks.Where(item => item.Category == this.Category).ToList();
            foreach (var task in toRemoveExecutingTasks)
            {
                task.Abort();

                MediaLibraries.LocalLibrary.TaskScheduler.Remove(task);
                ScheduleNextTask(task);
            }

            this.ClearPlaylists();

            if (this.PlaylistUpdateCompleted != null)
            {
                this.PlaylistUpdateCompleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only tasks of this category are handled. The work is posted to the dispatcher so the
        /// shared lists and events are touched on its thread, and isRunning is checked again
        /// because Stop may run before the post executes.
        /// </summary>
        private void TaskScheduler_TaskCompleted(object sender, Ellemex.Framework.SmmBasics.TaskCompletedEventArgs e)
        {
            ExternalPlaylistTask task = e.Task as ExternalPlaylistTask;
            if (task != null && task.Category == this.Category)
            {
                this.dispatcher.BeginInvoke(
                        new Action(
                            () =>
                            {
                                if (!this.isRunning)
                                {
                                    return;
                                }

                                GetExternalPlaylistsTask getPlaylistsTask = task as GetExternalPlaylistsTask;
                                if (getPlaylistsTask != null)
                                {
                                    // Updating first queues the new import tasks, so the
                                    // ScheduleNextTask call just after can start one of them.
                                    this.UpdatePlaylists(getPlaylistsTask.Playlists);
                                }

                                ScheduleNextTask(task);

                                ImportExternalPlaylistTask importTask = task as ImportExternalPlaylistTask;
                                // An import that leaves its playlist with a Count of zero removes
                                // that playlist and announces the change.
                                if (importTask != null && importTask.Playlist.Count == 0)
                                {
                                    this.RemovePlaylist(importTask.Playlist);

                                    if (this.PlaylistUpdateCompleted != null)
                                    {
                                        this.PlaylistUpdateCompleted(this, EventArgs.Empty);
                                    }
                                }
                            }));
            }
        }

        #endregion

        #region Event Handlers

        private DispatcherTimer timer;
        private bool isChanged;
        private bool isRunning;
        private Dispatcher dispatcher;
        private void timer_Tick(object sender, EventArgs e)
        {
            // A fetch starts only while running, after a change, and when no task of this category
            // is still executing.
            if (!this.isRunning || !this.isChanged || ExecutingTasks.Any(item => item.Category == this.Category))
            {
                return;
            }

            // Cleared before scheduling, so changes that arrive during the fetch set it again and
            // trigger a new fetch on a later tick.
            this.isChanged = false;

            var task = this.CreateGetPlaylistsTask();
            ExecutingTasks.Add(task);

            PowerManagementHelper.SetPowerManagementMode();
            MediaLibraries.LocalLibrary.TaskScheduler.Add(task);
        }

        private void FileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            this.isChanged = true;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Playlists are matched by PlaylistName. With current {A, B} and fetched {B, C}: A is
        /// removed; B gets an import task with the existing view model as Playlist and the fetched
        /// one as NewPlaylist; C is added and imported into itself. Tasks are only queued here;
        /// ScheduleNextTask starts them.
        /// </summary>
        protected virtual void UpdatePlaylists(IEnumerable<IExternalPlaylistViewModel> newPlaylists)
        {
            IList<IExternalPlaylistViewModel> toRemovedPlaylists = new List<IExternalPlaylistViewModel>();

            foreach (var playlist in this.Playlists)
            {
                var localPlaylist = playlist;
                var newPlaylist = newPlaylists.FirstOrDefault(item => item.PlaylistName == localPlaylist.PlaylistName);
                if (newPlaylist == null)
                {
                    toRemovedPlaylists.Add(localPlaylist);
                }
                else
                {
                    var task = this.CreateImportPlaylistTask();
                    task.Playlist = localPlaylist;
                    task.NewPlaylist = newPlaylist;
                    PendingTasks.Add(task);
                }
            }

            foreach (var playlist in toRemovedPlaylists)
            {
                this.RemovePlaylist(playlist);
            }

            var toAddPlaylists =
                newPlaylists.Where(playlist => !this.Playlists.Any(item => item.PlaylistName == playlist.PlaylistName))
                    .ToList();

            foreach (var playlist in toAddPlaylists)
            {
                this.AddPlaylist(playlist);
                var task = this.CreateImportPlaylistTask();
                task.Playlist = playlist;
                task.NewPlaylist = playlist;
                PendingTasks.Add(task);
            }

            if (this.PlaylistUpdateCompleted != null)
            {
                this.PlaylistUpdateCompleted(this, EventArgs.Empty);
            }
        }

        private static void ScheduleNextTask(ExternalPlaylistTask finishedTask)
        {
            // The finished task leaves the running list first, so it does not count in the check
            // below.
            ExecutingTasks.Remove(finishedTask);

            // continue to import all items to avoid close slowness
            if (ExecutingTasks.Any(item => item is ImportExternalPlaylistTask &&
                item.Priority != Ellemex.Framework.SmmBasics.TaskPriority.Highest))
            {
                return;
            }

            // At most one pending task is started per call, taken from the front of the queue.
            var task = PendingTasks.FirstOrDefault();
            if (task != null)
            {
                PendingTasks.Remove(task);
                ExecutingTasks.Add(task);

                PowerManagementHelper.SetPowerManagementMode();
                MediaLibraries.LocalLibrary.TaskScheduler.Add(task);
            }
        }

        /// <summary>
        /// Moves a queued task, found by either playlist reference, straight to the scheduler at
        /// highest priority without waiting for others. Because it is at highest priority, it does
        /// not hold back ScheduleNextTask. It does nothing when the task is already running or is
        /// not queued.
        /// </summary>
        public static void BoostSpecificTask(IExternalPlaylistViewModel playlist)
        {
            var task =
                PendingTasks.FirstOrDefault(item => item.Playlist == playlist || item.NewPlaylist == playlist);
            if (task != null)
            {
                task.Priority = Ellemex.Framework.SmmBasics.TaskPriority.Highest;
                PendingTasks.Remove(task);
                ExecutingTasks.Add(task);

                PowerManagementHelper.SetPowerManagementMode();
                MediaLibraries.LocalLibrary.TaskScheduler.Add(task);
            }
        }

        private void AddPlaylist(IExternalPlaylistViewModel playlist)
        {
            playlists.Add(playlist);

            if (this.PlaylistAdded != null)
            {
                this.PlaylistAdded(this, new PlaylistChangedEventArgs(playlist));
            }
        }

        private void RemovePlaylist(IExternalPlaylistViewModel playlist)
        {
            // The playlist is disposed right after the PlaylistRemoved handlers return, so
            // handlers must not keep using it.
            using (playlist)
            {
                playlists.Remove(playlist);
                if (this.PlaylistRemoved != null)
                {
                    this.PlaylistRemoved(this, new PlaylistChangedEventArgs(playlist));
                }
            }
        }

        private void ClearPlaylists()
        {
            var toBeRemovedPlaylists = this.Playlists.ToList(); // ToList to avoid mutate error
            foreach (var playlist in toBeRemovedPlaylists)
            {
                this.RemovePlaylist(playlist);
            }
        }

        /// <summary>
        /// Searches the playlists of every category. The check is a plain case-insensitive prefix
        /// test on each item's local path, so "C:\Music" matches both "C:\Music\a.mp3" and
        /// "C:\Musical\b.mp3".
        /// </summary>
        public static bool HasFileInSpecificPath(string path)
        {
            if (!playlists.IsNullOrEmpty())
            {
                foreach (var playlist in playlists)
                {
                    if (playlist.ExternalPlaylistItems != null &&
                        playlist.ExternalPlaylistItems.Any(
                                     item =>
                                     item.Uri.LocalPath.IndexOf(path, StringComparison.CurrentCultureIgnoreCase) == 0))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stop runs first so watchers, tasks and playlists are released before the timer
                // handler is detached.
                this.Stop();

                this.timer.Tick -= this.timer_Tick;
                this.timer = null;
            }
        }

        #endregion
    }
}
