using System;
using System.Threading;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// A task that runs in one process at a time: before its first chunk it takes a system-wide
    /// lock named after the task, waiting at most the given time, and gives it back when it ends.
    /// When the lock can't be had the task ends without running. It tells the other processes
    /// that it started with the start message and, if asked, that it ended with the end message.
    /// </summary>
    public abstract class MutexTask : Task
    {
        private readonly Semaphore mutex;
        private readonly int timeoutMilliseconds;
        private readonly SimpleIpcMessage startMessage;
        private readonly SimpleIpcMessage endMessage;
        private readonly bool broadcastEnd;
        private bool owned;
        private bool tried;

        protected MutexTask(TaskPriority priority, ISimpleIpc ipc, SimpleIpcMessage startMessage, SimpleIpcMessage endMessage, string name, int timeoutMilliseconds, bool broadcastEnd = true)
            : base(priority)
        {
            Ipc = ipc;
            this.startMessage = startMessage;
            this.endMessage = endMessage;
            this.timeoutMilliseconds = timeoutMilliseconds;
            this.broadcastEnd = broadcastEnd;
            // A semaphore of one, not a Mutex: the scheduler may end the task on another thread
            // than the one that took it.
            mutex = new Semaphore(1, 1, "Local\\SmmMutexTask." + name);
        }

        protected ISimpleIpc Ipc { get; private set; }

        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();
            tried = true;
            owned = mutex.WaitOne(timeoutMilliseconds);
            if (!owned)
            {
                Abort();
                return;
            }
            if (Ipc != null && startMessage != SimpleIpcMessage.None)
            {
                Ipc.Broadcast(startMessage);
            }
        }

        protected override void OnTaskCompleted()
        {
            base.OnTaskCompleted();
            if (owned)
            {
                owned = false;
                mutex.Release();
                if (broadcastEnd && Ipc != null && endMessage != SimpleIpcMessage.None)
                {
                    Ipc.Broadcast(endMessage);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (owned)
                {
                    owned = false;
                    mutex.Release();
                }
                mutex.Dispose();
            }
        }
    }
}
