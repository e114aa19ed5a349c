using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics;
using Ellemex.MediaLibrary;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// Runs the face tasks one at a time on a background scheduler, by priority, and reports when
    /// a task starts or stops and when the queue starts and runs empty.
    /// </summary>
    internal sealed class TaskDispatcher
    {
        private readonly object syncObj = new object();
        private readonly List<BaseTask> tasks = new List<BaseTask>();
        private TaskScheduler scheduler;

        /// <summary>
        /// Gets the library the tasks work on.
        /// </summary>
        internal static LibraryAdapter LibraryAdapter
        {
            get { return MediaLibraries.LocalLibrary; }
        }

        /// <summary>
        /// Occurs when a task is queued while none was queued.
        /// </summary>
        internal event EventHandler Started;

        /// <summary>
        /// Occurs when the last queued task has ended.
        /// </summary>
        internal event EventHandler Finished;

        /// <summary>
        /// Occurs when a task starts running and when it ends.
        /// </summary>
        internal event EventHandler<TaskStateChangedEventArgs> TaskStateChanged;

        /// <summary>
        /// Queues the task; a task that should start immediately goes ahead of those of its priority.
        /// </summary>
        internal void AddTask(BaseTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            bool isFirst;
            TaskScheduler current;
            lock (syncObj)
            {
                isFirst = tasks.Count == 0;
                tasks.Add(task);
                if (scheduler == null)
                {
                    scheduler = new TaskScheduler(null, "FaceScanner");
                }

                current = scheduler;
            }

            task.StateChanged += Task_StateChanged;
            task.Completed += Task_Completed;
            if (isFirst)
            {
                Started?.Invoke(this, EventArgs.Empty);
            }

            if (task.ShouldStartImmediately)
            {
                current.PushIn(task);
            }
            else
            {
                current.Add(task);
            }
        }

        /// <summary>
        /// Queues the task unless a task of the same type is queued or running.
        /// </summary>
        /// <returns>False when the task was not queued.</returns>
        internal bool TryAddTaskWithCheck(BaseTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            lock (syncObj)
            {
                if (tasks.Any(item => item.Type == task.Type))
                {
                    return false;
                }
            }

            AddTask(task);
            return true;
        }

        /// <summary>
        /// Aborts every queued task. Tasks added later run on a new scheduler.
        /// </summary>
        internal void Shutdown()
        {
            TaskScheduler current;
            List<BaseTask> left;
            lock (syncObj)
            {
                current = scheduler;
                scheduler = null;
                left = tasks.ToList();
            }

            if (current != null)
            {
                current.Shutdown();
            }

            // The scheduler only aborts its tasks: they are ended here, so that they are reported
            // as stopped.
            foreach (var task in left)
            {
                task.Abort();
                Task_Completed(task, new TaskCompletedEventArgs(task));
            }
        }

        private void Task_StateChanged(object sender, Ellemex.Framework.SmmBasics.TaskStateChangedEventArgs e)
        {
            var task = sender as BaseTask;
            if (task != null && e.TaskState == TaskSate.Active)
            {
                // Reported once, before the first chunk of the task runs.
                task.StateChanged -= Task_StateChanged;
                TaskStateChanged?.Invoke(this, new TaskStateChangedEventArgs { Task = task, IsStarted = true });
            }
        }

        private void Task_Completed(object sender, TaskCompletedEventArgs e)
        {
            var task = sender as BaseTask;
            bool isLast;
            lock (syncObj)
            {
                if (task == null || !tasks.Remove(task))
                {
                    return;
                }

                isLast = tasks.Count == 0;
            }

            task.StateChanged -= Task_StateChanged;
            task.Completed -= Task_Completed;
            TaskStateChanged?.Invoke(this, new TaskStateChangedEventArgs { Task = task, IsStarted = false });
            task.Dispose();
            if (isLast)
            {
                Finished?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
