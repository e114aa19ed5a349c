/*
 * Batches stores for one store instance. The first gathered store arms a one-shot timer, and
 * either the timer or ForceUpdate swaps out the pending list and writes its items in order. The
 * lock covers only the list and the timer, so new stores can keep gathering while a batch is being
 * written.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// Gathers metadata to store and writes it into the store in one go: on ForceUpdate, or at the
    /// latest the given number of seconds after the first gathered store.
    /// </summary>
    class GlobalMetadataStoreWriter : IGlobalMetadataStoreWriter, IDisposable
    {
        private readonly object sync = new object();
        private readonly IGlobalMetadataStore store;
        private readonly int timeoutMilliseconds;
        private readonly Timer timer;
        private List<KeyValuePair<IMediaObjectId, IObjectMetadata>> pending = new List<KeyValuePair<IMediaObjectId, IObjectMetadata>>();

        public GlobalMetadataStoreWriter(IGlobalMetadataStore store, int timeoutSeconds)
        {
            this.store = store;
            // A negative timeout is treated as 0, which makes the timer fire as soon as something
            // is gathered.
            this.timeoutMilliseconds = Math.Max(0, timeoutSeconds) * 1000;
            // Created disarmed; Store arms it.
            this.timer = new Timer(this.OnTimeout, null, Timeout.Infinite, Timeout.Infinite);
        }

        public void Store(IMediaObjectId objectId, IObjectMetadata metadata)
        {
            if (objectId == null)
            {
                throw new ArgumentNullException("objectId");
            }
            if (metadata == null)
            {
                throw new ArgumentNullException("metadata");
            }
            lock (sync)
            {
                // Only the first store of a batch arms the timer, so later stores do not push the
                // deadline back.
                if (pending.Count == 0)
                {
                    timer.Change(timeoutMilliseconds, Timeout.Infinite);
                }
                pending.Add(new KeyValuePair<IMediaObjectId, IObjectMetadata>(objectId, metadata));
            }
        }

        public void ForceUpdate()
        {
            List<KeyValuePair<IMediaObjectId, IObjectMetadata>> toWrite;
            lock (sync)
            {
                // Disarms the timer, so a batch that has already been flushed does not fire again
                // with an empty list.
                timer.Change(Timeout.Infinite, Timeout.Infinite);
                toWrite = pending;
                // The list is swapped under the lock and written outside it, so Store calls that
                // arrive during the write start a new batch.
                pending = new List<KeyValuePair<IMediaObjectId, IObjectMetadata>>();
            }
            // In the order gathered, so a later store of the same object wins.
            foreach (var item in toWrite)
            {
                store.Store(item.Key, item.Value);
            }
        }

        public void Dispose()
        {
            // Only stops the timer; anything still pending is not written.
            timer.Dispose();
        }

        /// <summary>
        /// Runs on a timer thread. An exception escaping a timer callback would end the process, so
        /// it is traced as a warning instead.
        /// </summary>
        private void OnTimeout(object state)
        {
            try
            {
                this.ForceUpdate();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning("Gathered metadata could not be stored: " + ex.Message);
            }
        }
    }
}
