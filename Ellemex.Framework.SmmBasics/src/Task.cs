using System;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// A piece of background work that a <see cref="TaskScheduler"/> runs a chunk at a time, so
    /// that a task of higher priority can take over between two chunks.
    /// </summary>
    public abstract class Task : IDisposable
    {
        private volatile bool isAborted;
        private volatile bool hasStarted;
        private volatile bool isCompleted;
        private bool isActive;

        protected Task(TaskPriority priority)
        {
            Priority = priority;
        }

        public TaskPriority Priority { get; set; }

        /// <summary>
        /// The scheduler the task is queued on (set when it is added).
        /// </summary>
        public TaskScheduler Owner { get; internal set; }

        /// <summary>
        /// The kind of task, for those that look for it among the active ones.
        /// </summary>
        public virtual TaskId TaskId { get { return TaskId.None; } }

        /// <summary>
        /// True once the first chunk ran.
        /// </summary>
        public bool HasStarted { get { return hasStarted; } }

        public bool IsCompleted { get { return isCompleted; } }

        public bool IsAborted { get { return isAborted; } }

        /// <summary>
        /// Raised once, when the task ends (all work done or aborted).
        /// </summary>
        public event EventHandler<TaskCompletedEventArgs> Completed;

        /// <summary>
        /// Raised when the task becomes active (started or resumed) or inactive (another task
        /// took over, or it ended).
        /// </summary>
        public event EventHandler<TaskStateChangedEventArgs> StateChanged;

        /// <summary>
        /// Does the next piece of work. Returns false when nothing is left to do.
        /// </summary>
        protected abstract bool ProcessChunk();

        /// <summary>
        /// Asks the task to stop: no chunk runs after the current one.
        /// </summary>
        public virtual void Abort()
        {
            isAborted = true;
        }

        protected virtual void OnTaskStarted()
        {
        }

        protected virtual void OnTaskCompleted()
        {
        }

        /// <summary>
        /// Runs one chunk; returns false when the task has ended. Called by the scheduler.
        /// </summary>
        internal bool RunChunk()
        {
            if (isCompleted)
            {
                return false;
            }
            if (!isAborted)
            {
                if (!hasStarted)
                {
                    hasStarted = true;
                    OnTaskStarted();
                }
            }
            if (!isAborted)
            {
                SetActive(true);
                bool more;
                try
                {
                    more = ProcessChunk();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError("Task " + GetType().FullName + " failed: " + ex);
                    more = false;
                }
                if (more && !isAborted)
                {
                    return true;
                }
            }
            Complete();
            return false;
        }

        /// <summary>
        /// Ends the task without running it further (it was aborted or removed).
        /// </summary>
        internal void Complete()
        {
            if (isCompleted)
            {
                return;
            }
            isCompleted = true;
            SetActive(false);
            OnTaskCompleted();
            var handler = Completed;
            if (handler != null)
            {
                handler(this, new TaskCompletedEventArgs(this));
            }
        }

        internal void SetActive(bool active)
        {
            if (isActive == active)
            {
                return;
            }
            isActive = active;
            var handler = StateChanged;
            if (handler != null)
            {
                handler(this, new TaskStateChangedEventArgs(this, active ? TaskSate.Active : TaskSate.Inactive));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
