using System;
using System.Collections.Generic;
using System.Threading;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Runs tasks on a background thread of its own, one chunk at a time. Before each chunk it
    /// picks the task of highest priority; among equal priorities the one queued first. A task
    /// that loses its turn to a task of higher priority goes inactive until it is picked again.
    /// </summary>
    public class TaskScheduler : IDisposable
    {
        private readonly List<Task> tasks = new List<Task>();
        private readonly object sync = new object();
        private readonly string name;
        private Thread thread;
        private Task current;
        private bool disposed;

        public TaskScheduler(ISimpleIpc ipc)
            : this(ipc, "TaskScheduler")
        {
        }

        public TaskScheduler(ISimpleIpc ipc, string name)
        {
            Ipc = ipc;
            this.name = name;
        }

        /// <summary>
        /// The channel that the tasks of this scheduler share with other processes.
        /// </summary>
        public ISimpleIpc Ipc { get; private set; }

        /// <summary>
        /// Raised on the scheduler's thread after a task ended.
        /// </summary>
        public event EventHandler<TaskCompletedEventArgs> TaskCompleted;

        /// <summary>
        /// Number of tasks queued or running.
        /// </summary>
        public int Count
        {
            get { lock (sync) { return tasks.Count; } }
        }

        /// <summary>
        /// Queues the task behind the tasks of the same priority.
        /// </summary>
        public void Add(Task task)
        {
            Insert(task, false);
        }

        /// <summary>
        /// Queues the task ahead of the tasks of the same priority.
        /// </summary>
        public void PushIn(Task task)
        {
            Insert(task, true);
        }

        /// <summary>
        /// Takes the task out of the queue; a running task is aborted and ends after its chunk.
        /// Returns false when the task was not queued.
        /// </summary>
        public bool Remove(Task task)
        {
            if (task == null)
            {
                return false;
            }
            lock (sync)
            {
                if (!tasks.Contains(task))
                {
                    return false;
                }
                if (task == current)
                {
                    task.Abort();
                    return true;
                }
                tasks.Remove(task);
            }
            Finish(task);
            return true;
        }

        private void Insert(Task task, bool first)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            lock (sync)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException(name);
                }
                if (tasks.Contains(task))
                {
                    return;
                }
                int index = 0;
                while (index < tasks.Count && (first ? tasks[index].Priority > task.Priority : tasks[index].Priority >= task.Priority))
                {
                    index++;
                }
                tasks.Insert(index, task);
                task.Owner = this;
                if (thread == null)
                {
                    thread = new Thread(Run) { IsBackground = true, Name = name };
                    thread.Start();
                }
                else
                {
                    Monitor.Pulse(sync);
                }
            }
        }

        private void Run()
        {
            while (true)
            {
                Task task;
                lock (sync)
                {
                    while (tasks.Count == 0 && !disposed)
                    {
                        Monitor.Wait(sync);
                    }
                    if (disposed)
                    {
                        return;
                    }
                    task = tasks[0];
                    if (current != null && current != task)
                    {
                        current.SetActive(false);
                    }
                    current = task;
                }
                bool more = task.RunChunk();
                if (!more)
                {
                    lock (sync)
                    {
                        tasks.Remove(task);
                        current = null;
                    }
                    Finish(task);
                }
            }
        }

        private void Finish(Task task)
        {
            task.Complete();
            var handler = TaskCompleted;
            if (handler != null)
            {
                handler(this, new TaskCompletedEventArgs(task));
            }
        }

        /// <summary>
        /// Stops the scheduler: queued tasks are aborted and no new ones run.
        /// </summary>
        public void Shutdown()
        {
            Dispose();
        }

        public void Dispose()
        {
            List<Task> left;
            lock (sync)
            {
                disposed = true;
                left = new List<Task>(tasks);
                tasks.Clear();
                Monitor.PulseAll(sync);
            }
            foreach (var task in left)
            {
                task.Abort();
            }
        }
    }
}
