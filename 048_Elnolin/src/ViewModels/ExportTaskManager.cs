/*
 * Queues export jobs as ExportFilesTask objects and hands them one at a time to a TaskScheduler,
 * all through one process-wide instance. StartExport turns grouped UI media items into
 * ExportOperatingMediaItem entries, checks free space on the destination drive, then passes a
 * single task to CheckAndAddTask. CheckAndAddTask also registers the items as pending on the
 * export DeviceTransaction. A task is scheduled only when it is the sole entry in exportTasks;
 * when a task completes, Task_Completed removes it and schedules the new head. Progress and status
 * events are forwarded to the export DeviceTransaction, and changes to exportTasks are made under
 * a lock on the list itself.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Library;
using Ellemex.Library.Diagnostics;
using Ellemex.MediaLibrary;
using Elnolin.Common;
using Elnolin.DeviceOperations;
using Elnolin.Local;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Interop;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Manages all taskes that is returned from task provider.
    /// </summary>
    public class ExportTaskManager
    {
        #region Fields
        /// <summary>
        /// Queued tasks in order; the first entry is the one handed to the scheduler, and this list
        /// object is also the lock for queue changes.
        /// </summary>
        private readonly List<ExportFilesTask> exportTasks;
        /// <summary>
        /// Stays null until the TaskScheduler property is first read, which is why Shutdown checks
        /// it before use.
        /// </summary>
        private Ellemex.Framework.SmmBasics.TaskScheduler taskScheduler;
        private Ellemex.Framework.SmmContracts.ISimpleIpc ipc;
        #endregion

        #region Singeton instance

        private static readonly ExportTaskManager instance;

        /// <summary>
        /// Builds the single instance once, when the type is first used; the private constructor
        /// means Instance is the only way to reach it.
        /// </summary>
        static ExportTaskManager()
        { 
            instance = new ExportTaskManager();
            Trace.SetMark(typeof(ExportTaskManager).FullName + " (.cctor)");
        }

        /// <summary>
        /// Gets the instance of ExportTaskManager.
        /// </summary>
        public static ExportTaskManager Instance
        {
            get
            {
                return ExportTaskManager.instance;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ExportTaskManager class.
        /// </summary>
        private ExportTaskManager()
        {
            Trace.SetMark(this.GetType().FullName + " (.ctor)");
            this.exportTasks = new List<ExportFilesTask>();
            // Only the Export key is filled in; every cast of Transactions[OperationType.Export]
            // to DeviceTransaction below depends on this entry being a DeviceTransaction.
            this.Transactions = new Dictionary<OperationType, DeviceTransactionBase>()
            {
                { OperationType.Export, new DeviceTransaction(OperationType.Export) }
            };
            // Kept so the scheduler can be built with it when first needed.
            this.ipc = SmmComponents.SimpleIpc;
        }

        #endregion

        /// <summary>
        /// Gets the <see cref="DeviceTransaction"/>.
        /// </summary>
        public IDictionary<OperationType, DeviceTransactionBase> Transactions { get; private set; }

        /// <summary>
        /// Start export task.
        /// </summary>
        /// <param name="groupItems">
        /// Media items which to be exported, the key of dictionary is target folder path.
        /// </param>
        /// <param name="path">Destination folder path.</param>
        public void StartExport(Dictionary<string, IList<IUIMediaItem>> groupItems, string path)
        {
            if (groupItems == null)
            {
                throw new ArgumentNullException("groupItems");
            }

            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // Collects the items of every group into one list, which becomes a single task.
            List<IOperatingMediaItem> importedList = new List<IOperatingMediaItem>();
            foreach (KeyValuePair<string, IList<IUIMediaItem>> keyPair in groupItems)
            {
                string folder = keyPair.Key;
                // Each TargetPath joins the destination with the group key, e.g. path "D:\Out" and
                // key "Trip" give "D:\Out\Trip". Setting ResultFile to null leaves its backing
                // field empty, so reading ResultFile later returns the item's own Uri.
                importedList.AddRange((from item in keyPair.Value
                                       select new ExportOperatingMediaItem(item)
                                       {
                                           ResultFile = null, //Ignore adding file to library for import.
                                           TargetPath = Path.Combine(path, folder)
                                       }).ToList<IOperatingMediaItem>());
            }

            // Calc used space
            long totalImportSize = importedList.Sum(item => item.FileSize);
            
            // Get Free Space (use default 0 for free size before get it from the target folder)
            long freeSpace = 0;
            try
            {
                // The first three characters are taken as the drive root, e.g. "D:\" from
                // "D:\Out". If this throws, the message is traced and freeSpace stays 0, so the
                // check below stops the export.
                DriveInfo driveInfo = new DriveInfo(path.Substring(0, 3));
                freeSpace = driveInfo.AvailableFreeSpace;
            }
            catch (Exception ex)
            {
                Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.TraceMessage(ex.Message);
            }

            // check free space whether there is at least 200M free space
            if (freeSpace - totalImportSize < 209715200L)
            {
                // Reached when free space minus the total size of all items is under 209715200
                // bytes (200 × 1024 × 1024). Example: 1 GiB free and 900 MiB to export leaves 124
                // MiB, so a message naming "D:" is shown and no task is queued.
                UXMessageBox.Show(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Strings.IDS_DOWNLOAD_NOT_ENOUGH_SPACE_WARNING_CONTENT,
                    path.Substring(0, 2)));
                return;
            }

            // Queued at the end of the list; it starts now only if nothing else is queued.
            ExportFilesTask importTask = new ExportFilesTask(importedList);
            this.CheckAndAddTask(importTask, importedList);
        }

        /// <summary>
        /// Cancels all pending export tasks.
        /// </summary>
        public void CancelTasks()
        {
            lock (this.exportTasks)
            {
                this.CancelTasks(this.exportTasks);
            }
        }

        /// <summary>
        /// Walks a snapshot because entries are removed from the same list while iterating; callers
        /// must already hold the lock on exportTasks.
        /// </summary>
        private void CancelTasks(IEnumerable<ExportFilesTask> pendingTasks)
        {
            foreach (var item in pendingTasks.ToArray())
            {
                this.exportTasks.Remove(item);

                // make sure it be canceled
                CancelTask(item);
            }
        }

        private static void CancelTask(ExportFilesTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            // Each task is cancelled, then aborted, then disposed, in that order.
            task.Cancel(true);
            task.Abort();
            task.Dispose();
        }

        /// <summary>
        /// Shutdowns the export tasks.
        /// </summary>
        public void Shutdown()
        {
            lock (this.exportTasks)
            {
                // Handlers are detached before cancelling, so events the tasks raise while
                // stopping no longer reach this manager; the tasks remain in exportTasks.
                foreach (var item in this.exportTasks)
                {
                    DetachTaskEventHandler(item);
                    CancelTask(item);
                }
            }

            // Reading the TaskScheduler property here would create a scheduler only to shut it
            // down, so the field is tested instead.
            if (this.taskScheduler != null)
            {
                this.taskScheduler.Shutdown();
            }
        }

        private void AttachTaskEventHandler(ExportFilesTask task)
        {
            task.Completed += this.Task_Completed;
            task.ProgressChanged += this.Task_ProgressChanged;
            task.StatusChanged += this.Task_StatusChanged;
        }

        private void DetachTaskEventHandler(ExportFilesTask task)
        {
            task.Completed -= this.Task_Completed;
            task.ProgressChanged -= this.Task_ProgressChanged;
            task.StatusChanged -= this.Task_StatusChanged;
        }

        /// <summary>
        /// Same as CheckAndAddTask, except the task goes to the front. If another task is running,
        /// this one is not scheduled now but becomes the head that Task_Completed schedules next.
        /// </summary>
        private void CheckAndInsertTask(ExportFilesTask task, IEnumerable<IOperatingMediaItem> items)
        {
            this.AttachTaskEventHandler(task);
            lock (this.exportTasks)
            {
                this.exportTasks.Insert(0, task);

                //bug NLE-6102 to fix the issue that the input item list can't match its corresponding exportTask
                ((DeviceTransaction)this.Transactions[OperationType.Export]).AddPendingTask(items);
                if (this.exportTasks.Count() == 1)
                {
                    AddTaskToScheduler(task);
                }
            }
        }

        /// <summary>
        /// Add a task to list and add it to scheduler if it's alone.
        /// </summary>
        /// <param name="task">A ExportFilesTask to add.</param>
        /// <param name="items">Import media items.</param>
        public void CheckAndAddTask(ExportFilesTask task, IEnumerable<IOperatingMediaItem> items)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            // Handlers are attached before the task enters the list.
            this.AttachTaskEventHandler(task);
            lock (this.exportTasks)
            {
                this.exportTasks.Add(task);

                //bug NLE-6102 to fix the issue that the input item list can't match its corresponding importTask
                ((DeviceTransaction)this.Transactions[OperationType.Export]).AddPendingTask(items);
                // A count above one means an earlier task is still queued or running; this task
                // waits until Task_Completed finds it at the front.
                if (this.exportTasks.Count() == 1)
                {
                    AddTaskToScheduler(task);
                }
            }
        }

        private static void AddTaskToScheduler(ExportFilesTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            // The power management mode is set again each time a task is handed to the scheduler.
            PowerManagementHelper.SetPowerManagementMode();

            // add the task into the task list
            Instance.TaskScheduler.Add(task);
        }

        /// <summary>
        /// Gets the task scheduler.
        /// </summary>
        public Ellemex.Framework.SmmBasics.TaskScheduler TaskScheduler
        {
            // Creates the scheduler lazily. If another thread stored one first, CompareExchange
            // returns that one, the extra instance built here is shut down, and the getter returns
            // the stored scheduler.
            get
            {
                if (this.taskScheduler == null)
                {
                    var value = new Ellemex.Framework.SmmBasics.TaskScheduler(ipc);
                    if (Interlocked.CompareExchange(ref this.taskScheduler, value, null) != null)
                    {
                        // also shutdown created instance
                        value.Shutdown();
                    }
                }

                return this.taskScheduler;
            }
        }

        private void Task_ProgressChanged(object sender, ProgressEventArgs e)
        {
            // Progress is forwarded only for export tasks, with a null first argument.
            var task = sender as ExportFilesTask;
            if (task != null)
            {
                ((DeviceTransaction)this.Transactions[OperationType.Export]).ProcessTaskProgressChanged(null, e, true);
            }
        }
        
        private void Task_StatusChanged(object sender, StatusEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            var task = sender as ExportFilesTask;
            // When the transaction returns true for a status change, progress and status handlers
            // are removed, but Completed stays attached so the queue still advances.
            if (task != null 
                && ((DeviceTransaction)this.Transactions[OperationType.Export]).ProcessTaskStatusChanged(e))
            {
                task.ProgressChanged -= this.Task_ProgressChanged;
                task.StatusChanged -= this.Task_StatusChanged;
            }
        }

        private void Task_Completed(object sender, Ellemex.Framework.SmmBasics.TaskCompletedEventArgs e)
        {
            var exportTask = e.Task as ExportFilesTask;
            if (exportTask != null)
            {
                exportTask.Completed -= this.Task_Completed;

                ExportFilesTask nextTask = null;
                lock (this.exportTasks)
                {
                    // The task may already be gone, e.g. removed by CancelTasks.
                    if (this.exportTasks.Contains(exportTask))
                    {
                        this.exportTasks.Remove(exportTask);
                    }

                    // Tasks that were not aborted are cancelled and disposed here; aborted tasks
                    // are left as they are.
                    if (!exportTask.IsAborted)
                    {
                        exportTask.Cancel(true);
                        exportTask.Dispose();
                    }

                    // The new head is scheduled only if it is not aborted and its Owner is unset,
                    // so a task whose Owner is already set is not added again.
                    nextTask = this.exportTasks.FirstOrDefault();
                    if(nextTask != null 
                        && !nextTask.IsAborted
                        && nextTask.Owner == null)
                    {
                        AddTaskToScheduler(nextTask);
                    }
                }
            }
        }
    }
}
