/*
 * File system events arrive on watcher threads and go into one pending list under a shared lock.
 * Each event also restarts a timer on the dispatcher thread, and the timer's tick copies and
 * empties that list and raises the batch there. Folders are keyed by path, one watcher per path,
 * so AddFolder and RemoveFolder pair by path, and Dispose ends every watcher and the timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;

namespace Ellemex.MediaLibrary.FileSystemWatcher
{
    /// <summary>
    /// Watches folders and their subfolders, and hands the changes on in batches: the changes that
    /// arrive until no change came for two seconds are raised together as one
    /// <see cref="ItemsChanged"/> on the given dispatcher. A watcher that fails (its drive was
    /// removed or its share went away) is dropped and <see cref="DrivesDisconnected"/> is raised.
    /// </summary>
    public class AggregatingFileSystemWatcher : IDisposable
    {
        /// <summary>
        /// Guards watchers and pending, which watcher threads, the dispatcher thread and callers of
        /// AddFolder, RemoveFolder and Dispose all touch.
        /// </summary>
        private readonly object sync = new object();
        private readonly Dispatcher dispatcher;
        /// <summary>
        /// Keys compare without case, so "D:\Photos" and "d:\photos" share one watcher, and one
        /// RemoveFolder ends it.
        /// </summary>
        private readonly Dictionary<string, System.IO.FileSystemWatcher> watchers = new Dictionary<string, System.IO.FileSystemWatcher>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Changes since the last batch, in arrival order; repeated changes to the same file are
        /// all kept, not merged.
        /// </summary>
        private readonly List<FileSystemEventArgs> pending = new List<FileSystemEventArgs>();
        private readonly DispatcherTimer timer;

        public AggregatingFileSystemWatcher(Dispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            this.dispatcher = dispatcher;
            // A DispatcherTimer ticks on its dispatcher's thread, so batches are raised there;
            // Background priority lets input and rendering go first.
            timer = new DispatcherTimer(DispatcherPriority.Background, dispatcher);
            timer.Interval = TimeSpan.FromSeconds(2);
            timer.Tick += Timer_Tick;
        }

        public event EventHandler<AggregatedFileSystemEventArgs> ItemsChanged;

        public event EventHandler DrivesDisconnected;

        /// <summary>
        /// Starts watching the folder; a folder already watched or missing is left as it is.
        /// </summary>
        public void AddFolder(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                throw new ArgumentException("Path is null or empty.", "folderPath");
            }
            lock (sync)
            {
                if (watchers.ContainsKey(folderPath) || !Directory.Exists(folderPath))
                {
                    return;
                }
                var watcher = new System.IO.FileSystemWatcher(folderPath);
                watcher.IncludeSubdirectories = true;
                // One watcher covers the whole tree; the filter reports files and folders being
                // created, deleted or renamed, plus writes and size changes, but not attribute
                // changes.
                watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.Size;
                watcher.Created += Watcher_Changed;
                watcher.Changed += Watcher_Changed;
                watcher.Deleted += Watcher_Changed;
                watcher.Renamed += Watcher_Changed;
                watcher.Error += Watcher_Error;
                // Events are enabled inside the lock, so a change raised at once waits at
                // Watcher_Changed's lock until the watcher is stored.
                watcher.EnableRaisingEvents = true;
                watchers.Add(folderPath, watcher);
            }
        }

        public void RemoveFolder(string folderPath)
        {
            // Unlike AddFolder, a null path is ignored here rather than rejected, and so is an
            // unknown one.
            if (folderPath == null)
            {
                return;
            }
            lock (sync)
            {
                System.IO.FileSystemWatcher watcher;
                if (watchers.TryGetValue(folderPath, out watcher))
                {
                    watchers.Remove(folderPath);
                    // Changes this watcher already queued stay in pending and still go out with
                    // the next batch.
                    watcher.Dispose();
                }
            }
        }

        public void Dispose()
        {
            lock (sync)
            {
                foreach (var watcher in watchers.Values)
                {
                    watcher.Dispose();
                }
                watchers.Clear();
                // With pending cleared, a tick that still comes finds nothing and raises no
                // ItemsChanged.
                pending.Clear();
            }
            // The timer is stopped through its dispatcher; BeginInvoke lets Dispose return without
            // waiting for that thread.
            dispatcher.BeginInvoke(new Action(timer.Stop));
        }

        /// <summary>
        /// Runs on a watcher thread for every kind of change, renames included as RenamedEventArgs.
        /// Changes at 0.0, 1.5 and 3.0 seconds restart the timer each time, so one batch of three
        /// is raised at about 5.0 seconds.
        /// </summary>
        private void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            lock (sync)
            {
                pending.Add(e);
            }
            // Every change starts the quiet period again.
            dispatcher.BeginInvoke(new Action(() =>
            {
                timer.Stop();
                timer.Start();
            }));
        }

        private void Watcher_Error(object sender, ErrorEventArgs e)
        {
            var failed = (System.IO.FileSystemWatcher)sender;
            lock (sync)
            {
                string key = null;
                // The failed watcher is found by value; if RemoveFolder or Dispose already took it
                // out, key stays null and nothing is removed.
                foreach (var pair in watchers)
                {
                    if (pair.Value == failed)
                    {
                        key = pair.Key;
                    }
                }
                if (key != null)
                {
                    watchers.Remove(key);
                }
            }
            // Disposed outside the lock; changes it queued before failing still go out in the next
            // batch.
            failed.Dispose();
            // Raised on the dispatcher thread once per failed watcher, without saying which folder
            // was lost.
            dispatcher.BeginInvoke(new Action(() =>
            {
                var handler = DrivesDisconnected;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }));
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stopped first so that it ticks again only after a new change restarts it.
            timer.Stop();
            List<FileSystemEventArgs> batch;
            lock (sync)
            {
                if (pending.Count == 0)
                {
                    return;
                }
                // Copied and emptied under the lock, with handlers run outside it, so changes
                // arriving meanwhile start the next batch and handlers may call AddFolder or
                // RemoveFolder.
                batch = new List<FileSystemEventArgs>(pending);
                pending.Clear();
            }
            var handler = ItemsChanged;
            if (handler != null)
            {
                handler(this, new AggregatedFileSystemEventArgs(batch));
            }
        }
    }
}
