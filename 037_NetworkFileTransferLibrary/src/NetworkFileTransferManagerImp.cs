/*
 * Keeps the process-wide list of transfer tasks, stores the cache directory and concurrency limit
 * in Settings, and rebuilds tasks from the config files found in that directory. Tasks join the
 * list through CreateTask or LoadTasksFromPath, and both attach task_Starting and
 * task_StateChanged. task_Starting refuses a start once MaxTaskCount other tasks are in progress,
 * and task_StateChanged or RemoveTask then runs TryStartNotStartedTasks to fill freed slots from
 * waiting tasks. Changing LocalDirectory moves config and temp files on a pool thread and leaves a
 * flag file in the target, so Initialize can finish an interrupted move. Every read or change of
 * the task list happens under syncObject, while TaskAdded and TaskRemoved are raised only after
 * that lock is released.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Ellemex.Library.Helper;
using NetworkFileTransferLibrary.Exceptions;
using NetworkFileTransferLibrary.Helper;
using NetworkFileTransferLibrary.Properties;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.MediaLibrary.Extensions;

namespace NetworkFileTransferLibrary
{
    internal class NetworkFileTransferManagerImp
    {
        /// <summary>
        /// Created eagerly during type initialization; the public NetworkFileTransferManager
        /// reaches this single object through its Implement property.
        /// </summary>
        private static readonly NetworkFileTransferManagerImp instance = new NetworkFileTransferManagerImp();

        static NetworkFileTransferManagerImp()
        {
            Ellemex.Library.Diagnostics.Trace.SetMark(typeof(NetworkFileTransferManagerImp).FullName + " (.cctor)");
        }

        /// <summary>
        /// Fixed name of the marker file written into a new cache directory while files are moved
        /// into it; its first line holds the directory the files come from.
        /// </summary>
        private const string updatingFlagFileName = "updatingFlagFileName{8AC18B43-676B-4345-A73A-99E1B0EA7540}.tmp";
        /// <summary>
        /// Guards transferTasks and the assignment of removingTask; the task event handlers also
        /// take it, so counts and selections see a consistent list.
        /// </summary>
        private object syncObject = new object();
        /// <summary>
        /// Live task list, only touched under syncObject and handed to callers only as copies.
        /// </summary>
        private List<TransferTask> transferTasks = new List<TransferTask>();
        /// <summary>
        /// Task that RemoveTask is currently tearing down; while it is set, CreateTask rejects a
        /// new task with the same ServerPath.
        /// </summary>
        private TransferTask removingTask;
        private bool isUpdatingDirectory;
        /// <summary>
        /// Backing delegate for TaskAdded, kept separately because its add accessor also replays
        /// existing tasks to the new subscriber.
        /// </summary>
        private EventHandler<TasksChangedEventArgs> taskAdded;

        private NetworkFileTransferManagerImp()
        {
            Ellemex.Library.Diagnostics.Trace.SetMark(GetType().FullName + " (.ctor)");
        }

        /// <summary>
        /// Gets the instance of <see cref="NetworkFileTransferManager"/>.
        /// </summary>
        public static NetworkFileTransferManagerImp Instance
        {
            get
            {
                return instance;
            }
        }


        /// <summary>
        /// Gets/Sets the cache directory in native drive.
        /// </summary>
        public string LocalDirectory
        {
            get
            {
                return Settings.Default.LocalDirectory;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // Alternate separators become the primary separator and the result passes through
                // RemoveTrailingDirectorySeparator, matching the form Initialize and
                // CopyConfigFiles compare against; the bool from UpdateLocalDirectory is
                // discarded, so a refused change leaves the old directory without any error.
                UpdateLocalDirectory(value.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar).RemoveTrailingDirectorySeparator());
            }
        }

        /// <summary>
        /// Gets/Sets the maximum tasks count that can be concurrently started at the same time.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public int MaxTaskCount
        {
            get
            {
                return Settings.Default.MaxTaskCount;
            }

            set
            {
                // Saved at once, but no start scan runs here: a higher limit fills extra slots
                // only at the next TryStartNotStartedTasks, and a lower one only blocks later
                // starts without stopping running tasks.
                Settings.Default.MaxTaskCount = value;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Gets the flag to indicate if the manager is updating files to that local directory.
        /// </summary>
        public bool IsUpdatingDirectory
        {
            get
            {
                return isUpdatingDirectory;
            }

            private set
            {
                // The event fires only on a real change and on whichever thread sets the flag,
                // which is a pool thread at the end of a directory move.
                if (isUpdatingDirectory != value)
                {
                    isUpdatingDirectory = value;
                    EventHandler<System.EventArgs> handler = IsUpdatingLocalDirectoryChanged;
                    if (handler != null)
                    {
                        handler(this, new System.EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when new task is added.
        /// </summary>
        public event EventHandler<TasksChangedEventArgs> TaskAdded
        {
            add
            {
                // The subscriber is added first and then gets one call per task already listed,
                // taken from a copy, so it sees existing tasks as if they had just been added;
                // other subscribers receive no replays.
                this.taskAdded += value;
                foreach (TransferTask task in GetTransferTasks())
                {
                    value(this, new TasksChangedEventArgs(task));
                }
            }

            remove
            {
                this.taskAdded -= value;
            }
        }

        /// <summary>
        /// Occurs when the task is removed.
        /// </summary>
        public event EventHandler<TasksChangedEventArgs> TaskRemoved;

        /// <summary>
        /// Occurs when the task's local directory has changed.
        /// </summary>
        public event EventHandler<System.EventArgs> IsUpdatingLocalDirectoryChanged;

        /// <summary>
        /// Initializes the manager which would load the old task from local directory.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Initialize()
        {
            // ServicePointManager's limit is process-wide and caps concurrent connections per host
            // for requests made through it, so it is set before any task loaded below can start.
            ServicePointManager.DefaultConnectionLimit = Settings.Default.ConnectionLimit;
            string localDir = Settings.Default.LocalDirectory;
            // A null setting stops initialization with an exception before anything is loaded or
            // subscribed.
            if (localDir == null)
            {
                throw new NetworkFileTransferException("the local directory isn't specified.");
            }

            try
            {
                // Failure to create the directory is only traced; LoadTasksFromPath below then
                // throws when it lists the missing directory.
                if (!Directory.Exists(localDir))
                {
                    Directory.CreateDirectory(localDir);
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }

            try
            {
                string flagFilePath = Path.Combine(localDir, updatingFlagFileName);
                // The flag file is still here when a move begun by UpdateLocalDirectory did not
                // reach its DeleteFile step.
                if (File.Exists(flagFilePath))
                {
                    string prevSource = null;
                    using (StreamReader sr = File.OpenText(flagFilePath))
                    {
                        prevSource = sr.ReadLine();
                    }

                    if (!string.IsNullOrEmpty(prevSource) && Directory.Exists(prevSource))
                    {
                        // Normalized like the LocalDirectory setter so a path written in the other
                        // separator style still compares equal; if it names the current directory,
                        // nothing is copied.
                        prevSource = prevSource.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar).RemoveTrailingDirectorySeparator();
                        if (prevSource != localDir)
                        {
                            // Raised around the synchronous copy so listeners see the move in
                            // progress.
                            IsUpdatingDirectory = true;
                            CopyConfigFiles(prevSource, localDir, null);
                            IsUpdatingDirectory = false;
                        }
                    }

                    // Deleted once its line was read, whether or not anything was copied, so a
                    // missing or unreadable earlier directory does not trigger recovery again at
                    // the next Initialize.
                    DeleteFile(flagFilePath);
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }

            LoadTasksFromPath(localDir);

            // Subscribed last, after the saved tasks are listed, so availability changes apply to
            // them; UnInitialize removes this subscription.
            NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
        }

        /// <summary>
        /// When the network returns, tasks parked as NoNetConnectionAvailable go back to NotStarted
        /// and a start scan is queued; when it drops, only waiting NotStarted tasks are parked, and
        /// InProgress tasks keep their state.
        /// </summary>
        void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            if (e.IsAvailable)
            {
                lock (syncObject)
                {
                    foreach (TransferTask task in transferTasks)
                    {
                        if (task.State == TaskState.NoNetConnectionAvailable)
                        {
                            // Each assignment raises StateChanged while syncObject is held;
                            // task_StateChanged ignores it because the old state is not
                            // InProgress.
                            task.State = TaskState.NotStarted;
                        }
                    }
                }

                // Starting is handed to a pool thread, and TryStartNotStartedTasks fills only the
                // slots free below MaxTaskCount.
                CustomThreadPool.QueueUserWorkItem(TryStartNotStartedTasks);
            }
            else
            {
                lock (syncObject)
                {
                    foreach (TransferTask task in transferTasks)
                    {
                        if (task.State == TaskState.NotStarted)
                        {
                            task.State = TaskState.NoNetConnectionAvailable;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Call the method to stop all tasks.
        /// </summary>
        public void UnInitialize()
        {
            // Unhooked before clearing, so later availability changes no longer touch the cleared
            // tasks or queue start scans.
            NetworkChange.NetworkAvailabilityChanged -= NetworkChange_NetworkAvailabilityChanged;
            ClearAllTasks();
        }

        /// <summary>
        /// Copy the task list and return it.
        /// </summary>
        /// <returns>The task list in manager.</returns>
        public IList<TransferTask> GetTransferTasks()
        {
            lock (syncObject)
            {
                // A snapshot: callers can enumerate it while other threads add or remove tasks,
                // and changing it does not affect the manager's list.
                return transferTasks.ToList();
            }
        }

        /// <summary>
        /// Request to create a new file transfer task.
        /// </summary>
        /// <param name="type">The task type which is upload or download.</param>
        /// <param name="taskInfo">The task information which includes the server path and local path. and so on.</param>
        /// <returns>A file transfer task.</returns>
        public TransferTask CreateTask(TaskType type, TaskParameter taskInfo)
        {
            TransferTask task = null;

            lock (syncObject)
            {
                TransferTask removing = removingTask;
                // Returns null rather than throwing in three cases: the ServerPath belongs to the
                // task RemoveTask is tearing down, a listed task already has that ServerPath, or
                // TaskFactory does not support the type; ServerPath is compared as an exact
                // string, after the public manager has trimmed it.
                if (removing != null && taskInfo.ServerPath == removing.Parameter.ServerPath)
                {
                    return null;
                }

                task = transferTasks.FirstOrDefault(item => item.Parameter.ServerPath == taskInfo.ServerPath);
                if (task != null)
                {
                    return null;
                }

                task = TaskFactory.Create(type, taskInfo);
                if (task == null)
                {
                    return null;
                }

                // Both handlers are attached before the task becomes visible in the list, so even
                // its first start is checked against MaxTaskCount.
                task.Starting += task_Starting;
                task.StateChanged += task_StateChanged;
                transferTasks.Add(task);
            }

            // Raised after the lock is released; the task is not started here, which StartTask in
            // the public manager does.
            OnTaskAdded(task);

            return task;
        }

        /// <summary>
        /// Remove a task by the task ID.
        /// </summary>
        /// <param name="taskId">The task'ID.</param>
        public void RemoveTask(string taskId)
        {
            if (taskId == null)
            {
                throw new ArgumentNullException("taskId");
            }

            TransferTask task = null;
            lock (syncObject)
            {             
                task = transferTasks.FirstOrDefault(item => item.TaskId == taskId);
                if (task != null)
                {
                    transferTasks.Remove(task);
                }

                // Set in the same locked step as the removal, so CreateTask never sees the
                // ServerPath as free between the two; with no matching id it simply becomes null.
                removingTask = task;
            }

            if (task != null)
            {
                // Handlers come off before Terminate, so the state changes it causes neither queue
                // start scans nor reach the concurrency check.
                task.Starting -= task_Starting;
                task.StateChanged -= task_StateChanged;
                task.Terminate();
                task.Dispose();

                OnTaskRemoved(task);

                // Cleared only after TaskRemoved has been raised, so a handler that recreates the
                // same ServerPath gets null from CreateTask.
                removingTask = null;

                //Try to start a new task because we have finish the last task.
                TryStartNotStartedTasks();
            }
        }

        /// <summary>
        /// Runs inside TransferTask.Start before the state becomes InProgress; the exception leaves
        /// Start and TryStart turns it into false. Example: with MaxTaskCount 2 and two other tasks
        /// in progress the count is 2, so the start is refused; with one it proceeds.
        /// </summary>
        private void task_Starting(object sender, System.EventArgs e)
        {
            lock (syncObject)
            {
                //task count excluding the sender task.
                int availableCount = transferTasks.Where(item => (sender != item && item.State == TaskState.InProgress))
                    .Count();

                if (availableCount >= Settings.Default.MaxTaskCount)
                {
                    throw new NetworkFileTransferOverloadException();
                }
            }
        }

        /// <summary>
        /// Any move out of InProgress except back to NotStarted frees a slot, so a start scan is
        /// queued on a pool thread.
        /// </summary>
        void task_StateChanged(object sender, TaskStateChangedEventArgs e)
        {
            if (e.OldState == TaskState.InProgress)
            {
                if (e.NewState != TaskState.NotStarted)
                {
                    CustomThreadPool.QueueUserWorkItem(TryStartNotStartedTasks);
                }
            }
        }

        /// <summary>
        /// Counts running tasks and picks waiting ones in list order under the lock, then starts
        /// them after releasing it. Example: MaxTaskCount 3 with one task InProgress selects up to
        /// two NotStarted tasks; with three or more in progress none is selected. A TryStart that
        /// returns false leaves that task NotStarted.
        /// </summary>
        private void TryStartNotStartedTasks()
        {
            List<TransferTask> tasks = new List<TransferTask>();
            lock (syncObject)
            {
                int maxCount = Settings.Default.MaxTaskCount;
                int count = transferTasks.Where(item => item.State == TaskState.InProgress).Count();

                if (count < maxCount)
                {
                    tasks = transferTasks.Where(task => task.State == TaskState.NotStarted)
                        .Take(maxCount - count)
                        .ToList();
                }
            }

            foreach (TransferTask task in tasks)
            {
                task.TryStart();
            }
        }

        /// <summary>
        /// Raises the task removed event.
        /// </summary>
        /// <param name="task">The task being removed.</param>
        private void OnTaskRemoved(TransferTask task)
        {
            EventHandler<TasksChangedEventArgs> handler = TaskRemoved;
            if (handler != null)
            {
                handler(this, new TasksChangedEventArgs(task));
            }
        }

        /// <summary>
        /// Raises the task added event.
        /// </summary>
        /// <param name="task">The task being added.</param>
        private void OnTaskAdded(TransferTask task)
        {
            EventHandler<TasksChangedEventArgs> handler = taskAdded;
            if (handler != null)
            {
                handler(this, new TasksChangedEventArgs(task));
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool UpdateLocalDirectory(string target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // Returns false without changing anything when the target equals the current
            // directory, a move is already running, or the target does not exist; the target is
            // never created here.
            string localDir = Settings.Default.LocalDirectory;
            if (localDir == target)
            {
                return false;
            }

            if (IsUpdatingDirectory)
            {
                return false;
            }

            if (!Directory.Exists(target))
            {
                return false;
            }

            // Saved before any file moves, so a restart after this point sees the new directory
            // together with the flag file written below.
            Settings.Default.LocalDirectory = target;
            Settings.Default.Save();

            // With no previous directory there is nothing to move, so this returns at once without
            // a flag file and without reloading tasks from the new directory.
            if (string.IsNullOrWhiteSpace(localDir))
            {
                return true;
            }

            // The flag is written before the move starts, so an interrupted move is resumed by the
            // next Initialize. If writing it fails, the previous directory is saved back and no
            // files are moved.
            string flagFilePath = Path.Combine(target, updatingFlagFileName);

            try
            {
                using (StreamWriter sw = File.CreateText(flagFilePath))
                {
                    sw.Write(localDir);
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);

                Settings.Default.LocalDirectory = localDir;
                Settings.Default.Save();

                return false;
            }

            // Raised on the calling thread before the work is queued, so a second change arriving
            // before the move begins is already refused.
            IsUpdatingDirectory = true;

            //asynchronous call, we don't wait it.
            CustomThreadPool.QueueUserWorkItem(
                delegate
                {
                    //1. Clear all tasks.
                    ClearAllTasks();

                    //2. Copy config file to new path.
                    CopyConfigFiles(localDir, target, null);

                    // Removed only after the copy returns; if the process stops earlier,
                    // Initialize finds the flag and copies again from the old directory.
                    DeleteFile(flagFilePath);

                    // Cleared before loading, so listeners see the move end while tasks from the
                    // new directory are still arriving through TaskAdded.
                    IsUpdatingDirectory = false;

                    //3. Load all tasks from new path.
                    LoadTasksFromPath(target);
                }
                );

            // True means the move was started, not that it has finished.
            return true;
        }

        /// <summary>
        /// Call the method to clear all of the tasks in memory.
        /// </summary>
        public void ClearAllTasks()
        {
            try
            {
                List<TransferTask> tasks;
                lock (syncObject)
                {
                    // The list is copied and emptied in one locked step; unhooking, Dispose and
                    // TaskRemoved then run outside the lock. Only NetworkFileTransferException is
                    // caught, and it ends the loop, so tasks after the failing one are neither
                    // disposed nor reported.
                    tasks = transferTasks.ToList();
                    transferTasks.Clear();
                }

                foreach (TransferTask task in tasks)
                {
                    task.Starting -= task_Starting;
                    task.StateChanged -= task_StateChanged;
                    task.Dispose();
                    OnTaskRemoved(task);
                }
            }
            catch (NetworkFileTransferException e)
            {
                Trace.TraceWarning("failed to UnInitialize because we got an NetworkFileTransferException - " + e.ToString());
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static void CopyConfigFiles(string source,
            string target,
            List<string> searchedPaths)
        {
            // Callers avoid equal paths: UpdateLocalDirectory and Initialize compare first, and
            // the recursion below is filtered by searchedPaths.
            if (source == target)
            {
                throw new ArgumentException("source and target path is identical.");
            }

            // An error while listing the source is traced and ends this step, but the flag-file
            // chain below is still followed.
            try
            {
                ////Move config file to new path.
                string[] configFiles = Directory.GetFiles(source, "*" + Settings.Default.ConfigFileAppendix);
                foreach (string item in configFiles)
                {
                    try
                    {
                        //Because we cannot guarantee the new file path is existed, so we have to create a new one from all of the existed files.
                        string newConfigPath = GetNoDuplicatedFilePath(target, Path.GetFileNameWithoutExtension(item), Settings.Default.ConfigFileAppendix);

                        // The config file is moved first, then its values are changed through
                        // ConfigFile to point at the target directory.
                        File.Move(item, newConfigPath);

                        ConfigFile config = new ConfigFile(newConfigPath);
                        if (config != null)
                        {
                            config.LocalPath = target;
                            config.TargetFileDirectory = target;
                            string oldTempFilePath = config.TempFilePath;
                            // The temp file gets a fresh name from TargetFileName and
                            // TempFileAppendix that is unused in the target, since a file of that
                            // name may already be there.
                            config.TempFilePath = GetNoDuplicatedFilePath(target, config.TargetFileName, Settings.Default.TempFileAppendix);

                            //Always set the state to TaskState.InProgress.
                            config["State"] = TaskState.InProgress.ToString();
                            // The old temp file is moved only if it exists, so a task with no
                            // partial data keeps just its updated config.
                            if (!string.IsNullOrEmpty(oldTempFilePath) && File.Exists(oldTempFilePath))
                            {
                                File.Move(oldTempFilePath, config.TempFilePath);
                            }
                        }
                    }
                    catch (IOException e)
                    {
                        // An IOException skips only this file; the logged destination is the plain
                        // target name, which can differ from the unique name actually used.
                        Trace.TraceError("cannot move file from {0} to {1}. Exception {2}", item, Path.Combine(target, Path.GetFileName(item)), e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }

            string flagFile = Path.Combine(source, updatingFlagFileName);

            //If that directory has a flag file refers to another directory.
            //We copy config file content to the other directory and delete the flag file and loop.
            if (File.Exists(flagFile))
            {
                string nextSource = null;
                try
                {
                    using (StreamReader sr = File.OpenText(flagFile))
                    {
                        nextSource = sr.ReadLine();
                    }
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                }

                if (!string.IsNullOrEmpty(nextSource) && Directory.Exists(nextSource))
                {
                    nextSource = nextSource.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar).RemoveTrailingDirectorySeparator();
                    // The list starts with target and source so a chain pointing back to either
                    // stops; each later hop adds its directory before recursing.
                    if (searchedPaths == null)
                    {
                        searchedPaths = new List<string>();
                        searchedPaths.Add(target);
                        searchedPaths.Add(source);
                    }

                    //make sure the loop to Linked directory will stop.
                    if (!searchedPaths.Any(file => file == nextSource))
                    {
                        // Example: moving A to C where A's flag names B and B's flag names A: A's
                        // files go to C, then B's files, and B's reference back to A is already
                        // listed, so the recursion ends.
                        searchedPaths.Add(nextSource);
                        CopyConfigFiles(nextSource, target, searchedPaths);
                    }
                }

                // Deleted even when the referenced directory is missing or already visited, so
                // this chain is not followed again.
                DeleteFile(flagFile);
            }
        }

        /// <summary>
        /// Example: directory D, name "a.mp4" and suffix ".part" try a.mp4.part in D, then
        /// a(1).mp4.part, a(2).mp4.part and so on until a name is free; the number goes before the
        /// extension taken from name.
        /// </summary>
        private static string GetNoDuplicatedFilePath(string directory, string name, string suffix)
        {
            //Find a file path which doesn't duplicated to one in local directory.
            string baseName = Path.GetFileNameWithoutExtension(name);
            string oldExt = Path.GetExtension(name);
            string newConfigPath = Path.Combine(directory, name + suffix);
            int i = 1;
            while (File.Exists(newConfigPath))
            {
                string fileName = baseName + "(" + i.ToString(CultureInfo.InvariantCulture) + ")" + oldExt + suffix;
                newConfigPath = Path.Combine(directory, fileName);
                i++;
            }

            return newConfigPath;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static void DeleteFile(string target)
        {
            // A null path throws; any other delete failure is traced and swallowed, and
            // File.Delete does not throw for a file that is already gone.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            try
            {
                File.Delete(target);
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void LoadTasksFromPath(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // Tasks saved as InProgress or NotStarted are counted in file order: the first
            // MaxTaskCount of them are started after being listed and the rest are set to
            // NotStarted to wait. Example: with MaxTaskCount 2 and three such files, two start and
            // one waits; tasks in other states are listed without counting.
            int validCount = 0;
            int maxCount = Settings.Default.MaxTaskCount;

            // Listing the directory is outside the per-file try, so a missing path throws to the
            // caller.
            string[] tempFiles = Directory.GetFiles(path, "*" + Settings.Default.ConfigFileAppendix);
            foreach (string configPath in tempFiles)
            {
                try
                {
                    // Every config file is loaded as a Download task, whatever type first created
                    // it.
                    var task = TaskFactory.Create(TaskType.Download, configPath);
                    if (task != null)
                    {
                        bool isStarted = false;
                        lock (syncObject)
                        {
                            //check if the task is already existed.
                            if (transferTasks.FirstOrDefault(item => item.TaskId == task.TaskId) != null)
                            {
                                Trace.TraceError("the task is existed. file - " + configPath);
                                task.Dispose();

                                //Don't add current task to list.
                                continue;
                            }
                            else
                            {
                                if (task.State == TaskState.InProgress
                                    || task.State == TaskState.NotStarted)
                                {
                                    if (validCount < maxCount)
                                    {
                                        validCount++;
                                        isStarted = true;
                                    }
                                    else
                                    {
                                        //At this time we set all tasks to waiting list except some of them which would be started below.
                                        task.State = TaskState.NotStarted;
                                    }
                                }

                                // Handlers are attached after the state adjustment above, so that
                                // change never reaches task_StateChanged.
                                task.Starting += task_Starting;
                                task.StateChanged += task_StateChanged;
                                transferTasks.Add(task);
                            }
                        }

                        OnTaskAdded(task);

                        if (isStarted)
                        {
                            // TryStart runs after TaskAdded and outside the lock; if task_Starting
                            // refuses, the task stays listed in the state it had before.
                            task.TryStart();
                        }
                    }
                    else
                    {
                        Trace.TraceError("cannot create a download task from " + configPath);
                    }
                }
                catch (NetworkFileTransferException e)
                {
                    // Failures are traced per file, so one broken config does not stop the
                    // remaining files from loading.
                    Trace.TraceError("InternalException:" + e.Message);
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                }
            }
        }
    }
}
