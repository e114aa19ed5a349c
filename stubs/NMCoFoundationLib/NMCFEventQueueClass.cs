// Stand-in for the COM class NMCFEventQueue of NMCoFoundationLib (the maker's foundation engine):
// a thread-safe first-in first-out queue of events.
using System.Collections.Generic;
using System.Threading;

namespace NMCoFoundationLib
{
    public class NMCFEventQueueClass : INMCFEventQueue
    {
        private readonly Queue<INMCFEvent> events = new Queue<INMCFEvent>();
        private bool nonBlockingMode;

        public bool GetNonBlockingMode()
        {
            lock (events)
            {
                return nonBlockingMode;
            }
        }

        public void SetNonBlockingMode(bool vbNonBLockingMode)
        {
            lock (events)
            {
                nonBlockingMode = vbNonBLockingMode;
            }
        }

        public bool HasEvents()
        {
            lock (events)
            {
                return events.Count > 0;
            }
        }

        /// <summary>Takes the oldest event off the queue; null when it is empty.</summary>
        public INMCFEvent PeekEvent()
        {
            lock (events)
            {
                return events.Count > 0 ? events.Dequeue() : null;
            }
        }

        public void PushEvent(INMCFEvent pEvent)
        {
            lock (events)
            {
                events.Enqueue(pEvent);
                Monitor.PulseAll(events);
            }
        }

        /// <summary>Takes the oldest event, waiting up to the time-out for one (not in non-blocking mode); null when none came.</summary>
        public INMCFEvent WaitEvent(int nTimeOutMillis)
        {
            lock (events)
            {
                if (events.Count == 0 && !nonBlockingMode)
                {
                    Monitor.Wait(events, nTimeOutMillis);
                }

                return events.Count > 0 ? events.Dequeue() : null;
            }
        }
    }
}
