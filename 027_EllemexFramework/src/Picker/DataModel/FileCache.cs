/*
 * Collects IFile items under a lock and passes them to a populate callback in lists of at most
 * 100. A list is passed on when it fills, or when a 300 ms periodic timer, started by the first
 * Add, flushes whatever has gathered. Dispose stops the timer and passes on the rest. The callback
 * can therefore run on the adding thread or on a timer thread, and it always runs while the lock
 * is held. For example, 250 quick adds give two batches of 100 from Add and a last batch of 50
 * from the timer or Dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ellemex.Framework.Picker.DataModel
{
    internal sealed class FileCache : IDisposable
    {
        private const int CacheSize = 100;
        private const int FlushWaitTime = 300;

        private readonly PopulateCallback callback;
        private readonly object lockObject = new object();
        /// <summary>
        /// Replaced by a new list after each hand-over, so a list already given to the callback is
        /// never added to again.
        /// </summary>
        private List<IFile> files = new List<IFile>(CacheSize);
        private Timer flushTimer;

        internal FileCache(PopulateCallback callback)
        {
            this.callback = callback;
        }

        private void FlusherThread(object obj)
        {
            Flush();
        }

        internal void Flush()
        {
            lock (this.lockObject)
            {
                // An empty list is never passed to the callback.
                if (this.files.Count > 0)
                {
                    this.callback(this.files);
                    this.files = new List<IFile>(FileCache.CacheSize);
                }
            }
        }

        internal void Add(IFile file)
        {
            lock (this.lockObject)
            {
                if (this.flushTimer == null)
                {
                    // Due time and period are both 300 ms, so the timer keeps firing until
                    // Dispose.
                    this.flushTimer = new Timer(this.FlusherThread, null, FlushWaitTime, FlushWaitTime);
                }
                this.files.Add(file);
                if (this.files.Count == CacheSize)
                {
                    this.callback(this.files);
                    this.files = new List<IFile>(FileCache.CacheSize);
                }
            }
        }

        public void Dispose()
        {
            lock (this.lockObject)
            {
                if (this.flushTimer != null)
                {
                    this.flushTimer.Dispose();
                    this.flushTimer = null;
                }
                // Runs after the timer is gone, so the final partial batch is delivered. The lock
                // is reentrant, so the nested lock in Flush does not block.
                this.Flush();
            }
        }
    }
}
