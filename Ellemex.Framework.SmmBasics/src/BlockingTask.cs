using System;
using System.Diagnostics;
using System.Threading;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// A task that does nothing for a given time, so that the tasks of lower priority of its
    /// scheduler wait meanwhile. Without listening it tells the other processes with the first
    /// message that the block began and with the second that it ended. Listening, it sends
    /// nothing: the first message from another process ends the block at once, the second starts
    /// its time again.
    /// </summary>
    public class BlockingTask : Task
    {
        private const int SleepMilliseconds = 10;
        private readonly ISimpleIpc ipc;
        private readonly SimpleIpcMessage firstMessage;
        private readonly SimpleIpcMessage secondMessage;
        private readonly TimeSpan duration;
        private readonly bool listen;
        private readonly Stopwatch clock = new Stopwatch();
        private readonly object sync = new object();
        private bool began;

        public BlockingTask(TaskPriority priority, ISimpleIpc ipc, SimpleIpcMessage firstMessage, SimpleIpcMessage secondMessage, string name, int milliseconds, bool listen)
            : base(priority)
        {
            this.ipc = ipc;
            this.firstMessage = firstMessage;
            this.secondMessage = secondMessage;
            this.duration = TimeSpan.FromMilliseconds(milliseconds);
            this.listen = listen;
            Name = name;
            if (listen && ipc != null)
            {
                ipc.MessageReceived += IpcMessageReceived;
            }
        }

        public string Name { get; private set; }

        /// <summary>
        /// The time left until the block ends; the whole time before it began, zero once ended.
        /// </summary>
        public TimeSpan RestTime
        {
            get
            {
                lock (sync)
                {
                    if (IsCompleted)
                    {
                        return TimeSpan.Zero;
                    }
                    var rest = duration - clock.Elapsed;
                    return rest > TimeSpan.Zero ? rest : TimeSpan.Zero;
                }
            }
        }

        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();
            lock (sync)
            {
                began = true;
                clock.Start();
            }
            if (!listen && ipc != null)
            {
                ipc.Broadcast(firstMessage);
            }
        }

        protected override bool ProcessChunk()
        {
            if (RestTime <= TimeSpan.Zero)
            {
                return false;
            }
            Thread.Sleep(SleepMilliseconds);
            return RestTime > TimeSpan.Zero;
        }

        protected override void OnTaskCompleted()
        {
            base.OnTaskCompleted();
            if (listen && ipc != null)
            {
                ipc.MessageReceived -= IpcMessageReceived;
            }
            else if (began && ipc != null)
            {
                ipc.Broadcast(secondMessage);
            }
        }

        private void IpcMessageReceived(object sender, ISimpleIpcEventArgs e)
        {
            if (e.SenderId == ipc.SenderId)
            {
                return;
            }
            if (e.Message == firstMessage)
            {
                Abort();
            }
            else if (e.Message == secondMessage)
            {
                lock (sync)
                {
                    if (began)
                    {
                        clock.Restart();
                    }
                }
            }
        }
    }
}
