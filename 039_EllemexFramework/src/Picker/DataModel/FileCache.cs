/*
 * Batches the files given to Add and hands them to the PopulateCallback in lists of up to 100. A
 * batch goes out when it reaches 100 items, when the 300 ms timer started by the first Add fires
 * on a thread-pool thread, or on Flush or Dispose. All three paths run under lockObject, so this
 * class never enters the callback twice at once. After each hand-off a fresh list replaces the old
 * one, so the callback keeps the list it received.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ellemex.Framework.Picker.DataModel
{
    internal sealed class FileCache : IDisposable
    {
        private const int CacheSize = 100;
        private const int FlushWaitTime = 300; //ms

        private Timer flushTimer;
        private readonly PopulateCallback callback;
        private readonly object lockObject = new object();

        private List<IFile> files = new List<IFile>(CacheSize);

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
            lock (lockObject)
            {
                if (files.Count > 0)
                {
                    callback.Invoke(files);
                    files = new List<IFile>(CacheSize);
                }                
            }
        }

        internal void Add(IFile file)
        {
            lock(lockObject)
            {
                if (flushTimer == null)
                {
                    flushTimer = new Timer(FlusherThread, null, FlushWaitTime, FlushWaitTime);
                }

                files.Add(file);

                // Example: the 100th Add sends the full batch at once instead of waiting for the
                // next timer tick.
                if (files.Count == CacheSize)
                {
                    callback.Invoke(files);
                    files = new List<IFile>(CacheSize);
                }
            }
        }

        public void Dispose()
        {
            lock (lockObject)
            {
                if (flushTimer != null)
                {
                    flushTimer.Dispose();
                    flushTimer = null;
                }

                Flush();
            }
        }
    }
}
