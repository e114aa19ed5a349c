// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Keeps one instance per event type. The synchronization context current when the aggregator
    /// is created (the UI thread's) is the one that UIThread subscribers are called on.
    /// </summary>
    [Export(typeof(IEventAggregator))]
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext syncContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                EventBase existing;
                if (!events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    existing.SynchronizationContext = syncContext;
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }
}
