using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Works through a batch of items with one worker per processor core (one worker without
    /// multicore support), each on a thread of its own. The batch is shared out in equal slices;
    /// the factory makes the worker of each slice. A running batch can be suspended and resumed,
    /// and ends when every worker ended.
    /// </summary>
    public class MulticoreWorkerSet<T> : IDisposable
    {
        private readonly Func<bool> stopCallback;
        private readonly Func<IEnumerable<T>, MulticoreWorkerBase> workerFactory;
        private readonly ManualResetEvent running = new ManualResetEvent(true);
        private readonly object sync = new object();
        private List<MulticoreWorkerBase> workers = new List<MulticoreWorkerBase>();
        private List<Thread> threads = new List<Thread>();
        private int generation;
        private int active;
        private bool disposed;

        public MulticoreWorkerSet(Func<bool> stopCallback, bool isMulticoreSupport, Func<IEnumerable<T>, MulticoreWorkerBase> workerFactory)
        {
            if (workerFactory == null)
            {
                throw new ArgumentNullException("workerFactory");
            }
            this.stopCallback = stopCallback;
            this.workerFactory = workerFactory;
            IsMulticoreSupport = isMulticoreSupport;
        }

        /// <summary>
        /// With it, the next batch is shared among as many workers as there are cores.
        /// </summary>
        public bool IsMulticoreSupport { get; set; }

        /// <summary>
        /// The workers of the current batch.
        /// </summary>
        public IEnumerable<MulticoreWorkerBase> Workers
        {
            get { lock (sync) { return workers.ToList(); } }
        }

        /// <summary>
        /// True while a worker of the current batch still works.
        /// </summary>
        public bool IsRunning
        {
            get { lock (sync) { return active > 0; } }
        }

        /// <summary>
        /// Stops the current batch and starts the workers of a new one.
        /// </summary>
        public void Reset(IEnumerable<T> items)
        {
            Clear();
            var list = items == null ? new List<T>() : items.ToList();
            int count = IsMulticoreSupport ? Math.Max(1, Math.Min(Environment.ProcessorCount, list.Count)) : 1;
            lock (sync)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                int size = (list.Count + count - 1) / count;
                for (int i = 0; i < count; i++)
                {
                    workers.Add(workerFactory(list.Skip(i * size).Take(size).ToList()));
                }
                int current = generation;
                active = workers.Count;
                foreach (var worker in workers)
                {
                    var item = worker;
                    var thread = new Thread(() => Run(item, current)) { IsBackground = true, Name = "MulticoreWorker" };
                    threads.Add(thread);
                }
                foreach (var thread in threads)
                {
                    thread.Start();
                }
            }
        }

        /// <summary>
        /// Holds the workers after their current piece of work.
        /// </summary>
        public void Suspend()
        {
            running.Reset();
        }

        public void Resume()
        {
            running.Set();
        }

        /// <summary>
        /// Stops the workers of the current batch, waits for their threads and forgets them.
        /// </summary>
        public void Clear()
        {
            List<Thread> old;
            lock (sync)
            {
                generation++;
                old = threads;
                threads = new List<Thread>();
            }
            running.Set();
            foreach (var thread in old)
            {
                thread.Join();
            }
            lock (sync)
            {
                workers = new List<MulticoreWorkerBase>();
                active = 0;
            }
        }

        private void Run(MulticoreWorkerBase worker, int current)
        {
            try
            {
                while (true)
                {
                    running.WaitOne();
                    if (IsStale(current) || worker.MustStop || (stopCallback != null && stopCallback()))
                    {
                        break;
                    }
                    if (!worker.ProcessNext())
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Multicore worker failed: " + ex);
            }
            finally
            {
                worker.Complete();
                lock (sync)
                {
                    if (current == generation)
                    {
                        active--;
                    }
                }
            }
        }

        private bool IsStale(int current)
        {
            lock (sync)
            {
                return current != generation || disposed;
            }
        }

        public void Dispose()
        {
            lock (sync)
            {
                disposed = true;
            }
            Clear();
            running.Dispose();
        }
    }
}
