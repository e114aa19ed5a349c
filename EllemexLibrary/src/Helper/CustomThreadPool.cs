/*
 * Queued callbacks go into one shared queue under a lock. QueueUserWorkItem either wakes a waiting
 * worker or starts a new thread, and each worker keeps taking the next item until it has waited
 * IdleTimeout with nothing to do. threadCount and idleCount, changed only under the lock, decide
 * between waking a worker and starting one.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ellemex.Library.Helper
{
    /// <summary>
    /// A process-wide pool of background worker threads apart from the CLR pool, so that long
    /// running library work does not starve it. Work items run in the order queued; a worker is
    /// added when none is idle, up to MaxThreads, and leaves after IdleTimeout without work.
    /// </summary>
    public static class CustomThreadPool
    {
        private static readonly Queue<KeyValuePair<WaitCallback, object>> queue = new Queue<KeyValuePair<WaitCallback, object>>();
        private static readonly object sync = new object();
        private static readonly TimeSpan IdleTimeout = TimeSpan.FromSeconds(10);
        /// <summary>
        /// At least four: 2 processors give 4, 8 processors give 16.
        /// </summary>
        private static readonly int MaxThreads = Math.Max(4, Environment.ProcessorCount * 2);
        private static int threadCount;
        private static int idleCount;

        public static void QueueUserWorkItem(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            QueueUserWorkItem(state => action(), null);
        }

        public static void QueueUserWorkItem(WaitCallback callback, object state)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            lock (sync)
            {
                queue.Enqueue(new KeyValuePair<WaitCallback, object>(callback, state));
                // At the maximum with no worker idle, the pulse wakes nobody, and a busy worker
                // takes the item when it loops back.
                if (idleCount > 0 || threadCount >= MaxThreads)
                {
                    Monitor.Pulse(sync);
                    return;
                }
                // Counted under the lock before the thread starts, so concurrent callers count it
                // toward MaxThreads; a new thread isn't idle yet, so two quick calls may start two
                // threads.
                threadCount++;
            }
            var thread = new Thread(Work) { IsBackground = true, Name = "CustomThreadPool worker" };
            thread.Start();
        }

        private static void Work()
        {
            while (true)
            {
                KeyValuePair<WaitCallback, object> item;
                lock (sync)
                {
                    while (queue.Count == 0)
                    {
                        idleCount++;
                        // A worker woken after another took the item finds the queue empty and
                        // waits again; it leaves only when the wait timed out and the queue is
                        // still empty.
                        bool signalled = Monitor.Wait(sync, IdleTimeout);
                        idleCount--;
                        if (!signalled && queue.Count == 0)
                        {
                            threadCount--;
                            return;
                        }
                    }
                    item = queue.Dequeue();
                }
                try
                {
                    // Runs outside the lock so that callers and other workers aren't blocked; a
                    // throwing item is traced, and the worker goes on with the next.
                    item.Key(item.Value);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError("CustomThreadPool: work item failed: " + ex);
                }
            }
        }
    }
}
