using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using DeviceConnectorLib;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Utilities;
using Ellemex.Library;

namespace Ellemex.DeviceMonitorLib
{
    /// <summary>
    /// Provides a filtered event mechanism for device file changes.
    /// </summary>
    /// <remarks>
    /// The device file monitor listens to the global device file changing mechanism which operates on all mounted directories.
    /// - All changes are pushed into internal collection for an amount of time. When no new changes are received for this time of time, all events are merged to one event per path. The accumulated changes are pushed to the client of this class.
    /// - Changes to temporary files are discarded.
    /// </remarks>
    public class DeviceFileMonitor
    {
        /// <summary>
        /// Outcome of AnalyzeChange for one accumulated change when the timer fires.
        /// </summary>
        private enum ChangeAction
        {
            Report,
            /// <summary>
            /// Postponed changes are carried over into the next accumulation round and keep the
            /// timer running. AnalyzeChange never returns this value at present.
            /// </summary>
            Postpone,
            Discard
        }

        /// <summary>
        /// Decides per change whether it goes out with the next batch. Only files whose name ends
        /// in ".tmp", compared case-insensitively, are discarded.
        /// </summary>
        private static ChangeAction AnalyzeChange(FileChangedEventArgs changedFile)
        {
            var result = ChangeAction.Report;
            if (string.Equals(".tmp", Path.GetExtension(Path.GetFileName(changedFile.FilePath)), StringComparison.OrdinalIgnoreCase))
            {
                result = ChangeAction.Discard;
            }

            return result;
        }

        /// <summary>
        /// Keys are compared with PathComparer, so the same file written two ways maps to one
        /// entry.
        /// </summary>
        static readonly PathComparer pathComparer = new PathComparer();

        DispatcherTimer timer;

        public event EventHandler<DeviceFileMonitorEventArgs> FileChanged;

        /// <summary>
        /// Pending changes, at most one per path. The whole dictionary is replaced on each tick, so
        /// code must not keep a reference to it across a lock.
        /// </summary>
        Dictionary<string, FileChangedEventArgs> accumulatedChanges = new Dictionary<string, FileChangedEventArgs>(pathComparer);

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceFileMonitor"/> class.
        /// </summary>
        /// <param name="dispatcher">The dispatcher on which the events are raised.</param>
        public DeviceFileMonitor(Dispatcher dispatcher)
        {
            // The half-second timer is restarted on every incoming change. A batch goes out only
            // after 0.5 s with no new changes, at ApplicationIdle priority on the given
            // dispatcher.
            timer = new DispatcherTimer(TimeSpan.FromSeconds(0.5), DispatcherPriority.ApplicationIdle, timer_Tick, dispatcher);
            DeviceWatcher.Instance.FileChanged += deviceFileMonitor_ItemsChanged;
        }

        /// <summary>
        /// Runs on thread pool threads, because DeviceMonitor raises FileChanged with BeginInvoke.
        /// The lock guards the dictionary against the dispatcher tick.
        /// </summary>
        private void deviceFileMonitor_ItemsChanged(object sender, FileChangedEventArgs e)
        {
            try
            {
                lock (accumulatedChanges)
                {
                    // Stopping here and starting again in finally pushes the flush back to 0.5 s
                    // after the latest change. The finally also runs on the early returns, so a
                    // duplicate still restarts the timer.
                    timer.Stop();

                    FileChangedEventArgs previousChange = null;
                    switch (e.FileState)
                    {
                        case NMDevS_EVENT_TYPE.DeviceFileDelete:
                            {
                                // A delete after a pending create, modify or move cancels that
                                // entry, and the delete is then stored in its place. A second
                                // delete of the same path is dropped.
                                if (accumulatedChanges.TryGetValue(e.FilePath, out previousChange))
                                {
                                    if (previousChange.FileState != NMDevS_EVENT_TYPE.DeviceFileDelete)
                                    {
                                        accumulatedChanges.Remove(e.FilePath);
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                break;
                            }
                        case NMDevS_EVENT_TYPE.DeviceFileMove:
                            {
                                // A move replaces any change for its source path that is already
                                // pending, so the new path is always reported.
                                if (accumulatedChanges.TryGetValue(e.FilePath, out previousChange))
                                {
                                    accumulatedChanges.Remove(e.FilePath);
                                }
                                break;
                            }
                        case NMDevS_EVENT_TYPE.DeviceFileModified:
                        case NMDevS_EVENT_TYPE.DeviceFileCreate:
                            {
                                if (accumulatedChanges.TryGetValue(e.FilePath, out previousChange))
                                {
                                    // A create or modify after a pending delete replaces the
                                    // delete. After any other pending change it is dropped, so the
                                    // first non-delete change wins.
                                    if (previousChange.FileState == NMDevS_EVENT_TYPE.DeviceFileDelete)
                                    {
                                        accumulatedChanges.Remove(e.FilePath);
                                    }
                                    else
                                    {

                                        return;
                                    }
                                }
                                break;
                            }
                        default:
                            Trace.Fail("unknown change type");
                            return;
                    }

                    if (string.IsNullOrEmpty(e.DriveName))
                    {
                        // Fills in the drive from the file path when the connector gave none. This
                        // throws if FilePath is not an absolute URI, and the exception propagates
                        // to the caller.
                        e.DriveName = VolumeIdPathMapper.GetRootPath(new Uri(e.FilePath));
                    }
                    accumulatedChanges[e.FilePath] = e;
                }
            }
            finally
            {
                timer.Start();
            }
        }

        /// <summary>
        /// Flushes the accumulated changes. With no subscriber the dictionary is left untouched,
        /// and the timer keeps ticking every 0.5 s until a handler is attached.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            EventHandler<DeviceFileMonitorEventArgs> eventHandler = FileChanged;
            if (eventHandler != null)
            {
                Dictionary<string, FileChangedEventArgs> newChanges = new Dictionary<string, FileChangedEventArgs>(pathComparer);
                List<FileChangedEventArgs> processedChanges = new List<FileChangedEventArgs>(accumulatedChanges.Count);
                lock (accumulatedChanges)
                {
                    foreach (var item in accumulatedChanges)
                    {
                        switch (AnalyzeChange(item.Value))
                        {
                            case ChangeAction.Report:
                                processedChanges.Add(item.Value);
                                break;
                            case ChangeAction.Postpone:
                                newChanges.Add(item.Key, item.Value);
                                break;
                            case ChangeAction.Discard:
                                // we do not add it to the list that is raised with the event, so it gets discarded
                                break;
                            default:
                                Trace.Fail("Unhandled EventAction");
                                break;
                        }
                    }

                    // The timer stops only when nothing was postponed. Postponed entries are
                    // re-examined on the next tick.
                    if (newChanges.Count == 0)
                    {
                        timer.Stop();
                    }
                    accumulatedChanges = newChanges;
                }

                // The handler runs outside the lock, so it can take as long as it needs without
                // blocking incoming notifications. An empty batch, for example when all entries
                // were .tmp files, raises nothing.
                if (processedChanges.Count > 0)
                {
                    eventHandler(this, new DeviceFileMonitorEventArgs(processedChanges));
                }
            }
        }
    }

    /// <summary>
    /// Defines event arguments for device file monitor events.
    /// </summary>
    public class DeviceFileMonitorEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceFileMonitorEventArgs"/> class.
        /// </summary>
        /// <param name="args">The accumulated change notifications.</param>
        public DeviceFileMonitorEventArgs(IEnumerable<FileChangedEventArgs> args)
        {
            DeviceFileChangedEventArgs = args;
        }

        /// <summary>
        /// Gets the accumulated changed notifications.
        /// </summary>
        public IEnumerable<FileChangedEventArgs> DeviceFileChangedEventArgs { get; private set; }
    }
}
