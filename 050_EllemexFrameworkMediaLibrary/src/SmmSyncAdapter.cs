namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Framework.SmmContracts;

    /// <summary>
    /// This class takes the data from shared data storage classes and writes them
    /// into the local database and interacts with operating system services.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "The TaskScheduler disposes the Tasks.")]
    internal class SmmSyncAdapter : IDisposable
    {
        /// <summary>
        /// SMM Adapter
        /// </summary>
        private LibraryAdapter libraryAdapter;

        /// <summary>
        /// Current blocking task. Just one instance at a time is allowed.
        /// </summary>
        private BlockingTask currentBlockingTask;

        /// <summary>
        /// Current SMM sync task. Just one instance at a time is allowed.
        /// </summary>
        private SmmSyncTask currentSyncTask;

        /// <summary>
        /// Lists medialibsaving IPC processes and their pings.
        /// </summary>
        private Dictionary<int, DateTime> MedialibSavingProcesses = new Dictionary<int, DateTime>();

        /// <summary>
        /// Separate locks, so blocking-task and sync-task bookkeeping never wait on each other. The
        /// saving-process dictionary uses itself as its lock.
        /// </summary>
        private object currentBlockingTaskLock = new object();
        private object currentSyncTaskLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="SmmSyncAdapter"/> class.
        /// </summary>
        /// <param name="libraryAdapter">Adapter that is running SMM</param>
        internal SmmSyncAdapter(LibraryAdapter libraryAdapter)
        {
            this.libraryAdapter = libraryAdapter;
            libraryAdapter.SimpleIpc.MessageReceived += this.IpcMessageReceived;
        }

        static SmmSyncAdapter()
        {
            // A process that announced saving and then went quiet for more than 5 s stops blocking
            // SMM sync.
            MedialibSavingTimeout = new TimeSpan(0, 0, 5);
        }

        /// <summary>
        /// Disconnect from the repository manager
        /// </summary>
        public void Dispose()
        {
            lock (currentBlockingTaskLock)
            {
                if (currentBlockingTask != null)
                {
                    currentBlockingTask.Dispose();
                    currentBlockingTask = null;
                }
            }

            lock (currentSyncTaskLock)
            {
                if (currentSyncTask != null)
                {
                    currentSyncTask.Dispose();
                    currentSyncTask = null;
                }
            }

            this.libraryAdapter.SimpleIpc.MessageReceived -= this.IpcMessageReceived;
            this.libraryAdapter = null;
        }

        /// <summary>
        /// Start synchronization for the media library with the SMM.
        /// </summary>
        /// <param name="completedHandler">'Completed' handler. If not null, the 
        /// handler is set as Task.Completed during construction of the Task.</param>
        /// <param name="changedIndexBeforeUpgrade">When starting an upgrade, add changed count before the upgrade.
        /// Filled and specified by TS_NMDataServices.</param>
        /// <returns>The new created task, or null if not created.</returns>
        public Task SmmSynchronize(EventHandler<TaskCompletedEventArgs> completedHandler = null, long changedIndexBeforeUpgrade = long.MinValue)
        {
            SmmSyncTask syncTask = null;
            // The check and the assignment of currentSyncTask share one lock scope, so only one
            // caller can pass the check and start a task.
            lock (currentSyncTaskLock)
            {
                if (this.IsSmmSynchronizeAllowed())
                {
                    syncTask = new SmmSyncTask(
                        this.libraryAdapter,
                        this.libraryAdapter.GlobalMetadataProvider,
                        this.libraryAdapter.ObjectIdPathMapper,
                        100,
                        changedIndexBeforeUpgrade);
                    // Attached before the task is scheduled, so completion cannot happen before the
                    // handler is in place.
                    if (completedHandler != null) syncTask.Completed += completedHandler;

                    this.currentSyncTask = syncTask;
                }
            }

            if (syncTask != null)
            {
                // Broadcast before scheduling. Other processes start blocking their own scanning
                // when they receive it, and the sender ignores its own message.
                this.libraryAdapter.SimpleIpc.Broadcast(SimpleIpcMessage.StartingSmmSynchronize);
                this.libraryAdapter.TaskScheduler.Add(syncTask);
            }

            // Null means sync was not allowed: prevented, already running, or another process is
            // still saving.
            return syncTask;
        }

        /// <summary>
        /// Updates the medialibsaving processes according to the message and sender id received
        /// from the Ipc message.
        /// </summary>
        /// <param name="e">Ipc event args with the message and sender id.</param>
        private void UpdateMedialibSavingProcesses(ISimpleIpcEventArgs e)
        {
            lock (this.MedialibSavingProcesses)
            {
                switch (e.Message)
                {
                    case SimpleIpcMessage.MedialibSavingWork:
                        // Remove existing entry first - it also updates the datetime
                        this.MedialibSavingProcesses.Remove(e.SenderId);
                        this.MedialibSavingProcesses.Add(e.SenderId, DateTime.Now);
                        break;
                    // Any other message type leaves the dictionary as it is.
                    case SimpleIpcMessage.MedialibFinishedSaving:
                        this.MedialibSavingProcesses.Remove(e.SenderId);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the SMM synchronization should be prevented. If true, no new sync task is started until this flag is set to false again.
        /// </summary>
        internal bool PreventSmmSynchronize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether saving attempts should be prevented.
        /// </summary>
        internal bool PreventTrySave { get; set; }

        /// <summary>
        /// Overrides the timeout of medialibsaving ipc processes. Default timeout is 5s.
        /// </summary>
        internal static TimeSpan MedialibSavingTimeout { get; set; }

        /// <summary>
        /// Determines whether smm sync may start. The SMM may not run during saving as it interfers with write locks (with
        /// added SMM tags).
        /// </summary>
        /// <returns>Whether the smm may start.</returns>
        internal bool IsSmmSynchronizeAllowed()
        {
            bool isAllowed;

            lock (currentSyncTaskLock)
            {
                // A task that is still listed but already completed does not block. A new one may
                // take its place.
                isAllowed = !this.PreventSmmSynchronize && (this.currentSyncTask == null || this.currentSyncTask.IsCompleted);
            }

            if (isAllowed)
            {
                lock (this.MedialibSavingProcesses)
                {
                    isAllowed = !this.MedialibSavingProcesses.Any();
                    if (!isAllowed)
                    {
                        // Case 61023: medialibsaving timeout
                        List<int> timeoutSenders = new List<int>();
                        foreach (var medialibSavingProcess in this.MedialibSavingProcesses.Keys)
                        {
                            // Uses local time. A clock change can make entries expire early or too
                            // late.
                            if (DateTime.Now - this.MedialibSavingProcesses[medialibSavingProcess] > MedialibSavingTimeout)
                                timeoutSenders.Add(medialibSavingProcess);
                        }

                        foreach (var timeoutSender in timeoutSenders)
                            this.MedialibSavingProcesses.Remove(timeoutSender);

                        // Sync is allowed only if every saving process has timed out. A single
                        // live entry still blocks.
                        isAllowed = !this.MedialibSavingProcesses.Any();
                    }
                }
            }

            return isAllowed;
        }

        /// <summary>
        /// Synchronize method so that we can be sure that a SMM task is not starting
        /// while we are waiting.
        /// </summary>
        internal void BlockScanningTasks()
        {
            lock (currentBlockingTaskLock)
            {
                // At most one blocking task is pending at a time. Further requests while it runs
                // are ignored and do not extend it.
                if (this.currentBlockingTask == null || this.currentBlockingTask.IsCompleted)
                {
                    this.currentBlockingTask = new BlockingTask(
                        TaskPriority.Blocking,
                        this.libraryAdapter.SimpleIpc,
                        SimpleIpcMessage.BlockScanningButIsWiteLocking,
                        SimpleIpcMessage.StopBlockScanning,
                        "BlockingTask",
                        20000,
                        false);
                    this.libraryAdapter.TaskScheduler.Add(this.currentBlockingTask);
                }
            }
        }

        /// <summary>
        /// We received a message from another process which tells us to start the SMM or to
        /// block the scanning while external synchronization has to be done.
        /// </summary>
        /// <param name="sender">Sender of the message</param>
        /// <param name="e">Argument with message type</param>
        private void IpcMessageReceived(object sender, ISimpleIpcEventArgs e)
        {
            switch (e.Message)
            {
                case SimpleIpcMessage.StartSmmSynchronize:
                // Both messages start a sync on the IPC thread. The result is discarded, so a sync
                // that is not allowed is dropped silently.
                case SimpleIpcMessage.StartNextSmmSynchronize:
                    this.SmmSynchronize(null, long.MinValue);
                    break;
                case SimpleIpcMessage.MedialibSavingWork:
                case SimpleIpcMessage.MedialibFinishedSaving:
                    this.UpdateMedialibSavingProcesses(e);
                    break;
                case SimpleIpcMessage.StartingSmmSynchronize:
                    // Another process's sync blocks scanning here. This process's own broadcast is
                    // ignored.
                    if (e.SenderId != this.libraryAdapter.SimpleIpc.SenderId)
                        this.BlockScanningTasks();
                    break;
            }
        }
    }
}
