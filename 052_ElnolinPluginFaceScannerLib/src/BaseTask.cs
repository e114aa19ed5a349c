using Ellemex.Framework.SmmBasics;
using System;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// Represents a <see cref="Task"/> which works with FaceEngine and performs operations with videos and photos
    /// </summary>
    internal abstract class BaseTask : Task
    {
        /// <summary>
        /// <para> Default chunk size.</para>
        /// <para> Chunk size defines how many photos or videos will be used by FaceEngine at once.</para>
        /// </summary>
        protected const int chunkSize = 64;

        /// <summary>
        /// Initializes a new instance of <see cref="BaseTask"/> class with specified <paramref name="type"/> and <paramref name="priority"/>.
        /// </summary>
        /// <param name="type">Task type.</param>
        /// <param name="priority">Task priority.</param>
        protected BaseTask(TaskType type, TaskPriority priority)
            : base(priority)
        {
            // Type is fixed at construction and cannot change afterwards, since its setter is
            // private.
            Type = type;
            // The lambda reads IsAborted on every call rather than capturing its value now, so an
            // abort requested later still stops FaceEngine operations already running with this
            // callback.
            StopCallback = () => IsAborted;
        }

        /// <summary>
        /// Gets the task type.
        /// </summary>
        internal TaskType Type { get; private set; }

        /// <summary>
        /// Gets the delegate which can be used for as a stop fuction for some FaceEngine operations.
        /// If current task is aborted than the delegate returns true, otherwise false.
        /// </summary>
        protected Func<bool> StopCallback { get; private set; }

        /// <summary>
        /// <para> Gets or sets a value indicating whether the task should be posted to Task scheduler.</para>
        /// <para>  If it is true than task scheduler analyzes all tasks in queue and assign to task it's expected delay in seconds.</para>
        /// </summary>
        public bool IsPostToTaskScheduler { get; set; }

        /// <summary>
        /// Gets whether task should be started immediately.
        /// </summary>
        internal virtual bool ShouldStartImmediately
        {
            // Defaults to false so tasks wait in the queue; derived tasks override this to skip
            // waiting.
            get { return false; }
        }
    }
}
