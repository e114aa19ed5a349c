using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library.Diagnostics;
using Ellemex.Library.Helper;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using NetworkFileTransferLibrary.Helper;
using NetworkFileTransferLibrary.Exceptions;
using NetworkFileTransferLibrary.Download;

namespace NetworkFileTransferLibrary
{
    /// <summary>
    /// It's a transfer task manager which is used for creating/starting/removing file transfer tasks.
    /// And it would recover file transfer tasks at next app launching.
    /// </summary>
    public class NetworkFileTransferManager
    {
        /// <summary>
        /// The explicit static constructor below means this field is set on first use of the type
        /// rather than at an earlier point the runtime picks.
        /// </summary>
        private static readonly NetworkFileTransferManager instance = new NetworkFileTransferManager();

        static NetworkFileTransferManager()
        {
            Trace.SetMark(typeof(NetworkFileTransferManager).FullName + " (.cctor)");
        }

        /// <summary>
        /// Private, so Instance is the only manager; its members forward to the implementation
        /// singleton.
        /// </summary>
        private NetworkFileTransferManager()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
        }

        /// <summary>
        /// Occurs when task is initialized.
        /// </summary>
        public event EventHandler<System.EventArgs> Initialized
        {
            add
            {
                // This event stays here because it is raised by this class after the background
                // Initialize has finished.
                initialized += value;
            }

            remove
            {
                initialized -= value;
            }
        }

        /// <summary>
        /// Occurs when new task is added.
        /// </summary>
        public event EventHandler<TasksChangedEventArgs> TaskAdded
        {
            add
            {
                // Subscribing also replays one TaskAdded call per task already in the list, on the
                // subscribing thread and only to the new handler.
                Implement.TaskAdded += value;
            }

            remove
            {
                Implement.TaskAdded -= value;
            }
        }

        /// <summary>
        /// Occurs when the task is removed.
        /// </summary>
        public event EventHandler<TasksChangedEventArgs> TaskRemoved
        {
            add
            {
                Implement.TaskRemoved += value;
            }

            remove
            {
                Implement.TaskRemoved -= value;
            }
        }

        /// <summary>
        /// Occurs when the task's local directory has changed.
        /// </summary>
        public event EventHandler<System.EventArgs> IsUpdatingLocalDirectoryChanged
        {
            add
            {
                Implement.IsUpdatingLocalDirectoryChanged += value;
            }

            remove
            {
                Implement.IsUpdatingLocalDirectoryChanged -= value;
            }
        }

        /// <summary>
        /// Gets the instance of <see cref="NetworkFileTransferManager"/>.
        /// </summary>
        public static NetworkFileTransferManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Gets the implementation object which does the real work.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Use a sington object.")]
        private NetworkFileTransferManagerImp Implement
        {
            get
            {
                return NetworkFileTransferManagerImp.Instance;
            }
        }

        /// <summary>
        /// Initializes the manager which would load the old task from local directory.
        /// </summary>
        public void Initialize()
        {
            // Runs on a pool thread and returns at once. Initialized fires only after the saved
            // tasks are loaded; if the implementation throws, for example because no local
            // directory is set, Initialized never fires.
            CustomThreadPool.QueueUserWorkItem(
                delegate
                {
                    Implement.Initialize();
                    OnInitialize();
                }
                );
        }

        /// <summary>
        /// Call the method to stop all tasks.
        /// </summary>
        public void Uninitialize()
        {
            // Queued as well, so tasks can still be running when this method returns.
            CustomThreadPool.QueueUserWorkItem(
                delegate
                {
                    Implement.UnInitialize();
                }
                );
        }

        /// <summary>
        /// Call the method to clear all of the tasks in memory.
        /// </summary>
        /// <remarks>
        /// The cache files on native drive will be kept .
        /// </remarks>
        public void ClearAllTasks()
        {
            // Queued; tasks are disposed in memory only and their cache files stay on disk.
            CustomThreadPool.QueueUserWorkItem(
                delegate
                {
                    Implement.ClearAllTasks();
                }
                );
        }

        /// <summary>
        /// Gets/Sets the maximum tasks count that can be concurrently started at the same time.
        /// </summary>
        public int MaxTaskCount
        {
            get { return Implement.MaxTaskCount; }
            // Saved to settings at once. Lowering it does not stop running tasks; it only limits
            // later starts.
            set { Implement.MaxTaskCount = value; }
        }

        /// <summary>
        /// Gets/Sets the cache directory in native drive.
        /// </summary>
        public string LocalDirectory
        {
            get { return Implement.LocalDirectory; }
            // A different, existing directory starts an asynchronous move of the task files. The
            // same directory, a missing one, or a move already in progress is ignored without an
            // error.
            set { Implement.LocalDirectory = value; }
        }

        /// <summary>
        /// Gets the flag to indicate if the manager is updating files to that local directory.
        /// </summary>
        public bool IsUpdatingDirectory
        {
            get { return Implement.IsUpdatingDirectory; }
        }

        /// <summary>
        /// Try to get the task list.
        /// </summary>
        /// <returns>The task list in manager.</returns>
        /// <remarks>
        /// Because the manager's method would run on a background thread,
        /// the method needs to do a mock method synchronously.
        /// </remarks>
        public IList<TransferTask> TryGetTransferTasks()
        {
            // Returns a copy taken under the lock, so callers can enumerate it while tasks are
            // added or removed.
            return Implement.GetTransferTasks();
        }

        /// <summary>
        /// Request to create a new file transfer task.
        /// </summary>
        /// <param name="type">The task type which is upload or download.</param>
        /// <param name="taskInfo">The task information which includes the server path and local path. and so on.</param>
        /// <returns>A file transfer task.</returns>
        /// <remarks>
        /// The Manager is a singleton object, the created task can be managed by the component so that
        /// user, such as browser, doesn't need to keep the file transfer task for managing it.
        /// </remarks>
        public TransferTask CreateTask(TaskType type, TaskParameter taskInfo)
        {
            if (taskInfo == null)
            {
                throw new ArgumentNullException("taskInfo");
            }

            // Both paths must be set, since Trim is called on them directly. They are trimmed in
            // the caller's object, so the duplicate check on ServerPath compares trimmed values.
            taskInfo.LocalPath = taskInfo.LocalPath.Trim();
            taskInfo.ServerPath = taskInfo.ServerPath.Trim();

            // Null means the server path is already in the list or is being removed, or the task
            // type is not supported.
            return Implement.CreateTask(type, taskInfo);
        }

        /// <summary>
        /// Request to create a new file transfer task and this time would start it.
        /// </summary>
        /// <param name="type">The task type which is upload or download.</param>
        /// <param name="taskInfo">The task information which includes the server path and local path, and so on.</param>
        /// <returns>A file transfer task.</returns>
        /// <remarks>
        /// The Manager is a singleton object, the created task can be managed by the component so that
        /// user, such as browser, doesn't need to keep the task for managing it.
        /// The method, StartTask, would call CreateTask to create a task and then call the task's Start method to start downloading/uploading data.
        /// </remarks>
        public TransferTask StartTask(TaskType type, TaskParameter taskInfo)
        {
            TransferTask task = CreateTask(type, taskInfo);
            // A null from CreateTask is handed back without starting anything.
            if (task != null)
            {
                // TryStart returns false when the concurrent cap is reached. The task then stays
                // NotStarted in the list and is started later, when a running task leaves
                // InProgress, a task is removed or the network returns.
                task.TryStart();
            }

            return task;
        }

        /// <summary>
        /// Remove a task by the task ID.
        /// </summary>
        /// <param name="taskId">The task'ID.</param>
        public void RemoveTask(string taskId)
        {
            // Runs synchronously on the caller's thread, unlike Initialize.
            Implement.RemoveTask(taskId);
        }

        /// <summary>
        /// Raises the initialize event.
        /// </summary>
        private void OnInitialize()
        {
            // Copied to a local so an unsubscribe on another thread between the check and the call
            // cannot leave a null delegate to invoke.
            EventHandler<System.EventArgs> handler = initialized;
            if (handler != null)
            {
                handler(this, new System.EventArgs());
            }
        }

        private EventHandler<System.EventArgs> initialized;
    }
}
