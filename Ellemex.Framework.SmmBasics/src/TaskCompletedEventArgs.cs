/*
 * Event data that carries the Task a completion event refers to.
 */
using System;

namespace Ellemex.Framework.SmmBasics
{
    public class TaskCompletedEventArgs : EventArgs
    {
        public TaskCompletedEventArgs(Task task)
        {
            Task = task;
        }

        public Task Task { get; private set; }
    }
}
