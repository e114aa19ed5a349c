/*
 * Carries the data for a change in a task's running state: the task, whether it is in progress,
 * and a read-only collection of active tasks that only the constructor sets.
 */
using System;
using System.Collections.ObjectModel;
using Ellemex.Framework.SmmBasics;

namespace Elnolin.IndexingManager
{
    public class TaskRunningStateChangeEventArgs : EventArgs
    {
        public TaskRunningStateChangeEventArgs(Task task, bool isInProgress, ReadOnlyCollection<Task> activeTasks)
        {
            Task = task;
            IsInProgress = isInProgress;
            ActiveTasks = activeTasks;
        }

        public Task Task { get; set; }
        public bool IsInProgress { get; set; }
        public ReadOnlyCollection<Task> ActiveTasks { get; private set; }
    }
}
