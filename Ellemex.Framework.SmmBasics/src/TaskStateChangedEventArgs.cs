/*
 * Event data that pairs a Task with the TaskSate it has moved to, both fixed when the arguments
 * are created.
 */
using System;

namespace Ellemex.Framework.SmmBasics
{
    public class TaskStateChangedEventArgs : EventArgs
    {
        public TaskStateChangedEventArgs(Task task, TaskSate taskState)
        {
            Task = task;
            TaskState = taskState;
        }

        public Task Task { get; private set; }

        public TaskSate TaskState { get; private set; }
    }
}
