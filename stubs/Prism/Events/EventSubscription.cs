// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// One subscriber with its filter, called on the thread it asked for.
    /// </summary>
    internal class EventSubscription<TPayload> : IEventSubscription
    {
        private readonly DelegateReference action;
        private readonly DelegateReference filter;
        private readonly ThreadOption threadOption;
        private readonly SynchronizationContext syncContext;

        public EventSubscription(DelegateReference action, DelegateReference filter, ThreadOption threadOption, SynchronizationContext syncContext)
        {
            this.action = action;
            this.filter = filter;
            this.threadOption = threadOption;
            this.syncContext = syncContext;
        }

        public SubscriptionToken SubscriptionToken { get; set; }

        public bool IsFor(Delegate subscriber)
        {
            return action.Is(subscriber);
        }

        public Action<object> GetExecutionStrategy()
        {
            var actionDelegate = action.Target as Action<TPayload>;
            Predicate<TPayload> filterDelegate = null;
            if (filter != null)
            {
                filterDelegate = filter.Target as Predicate<TPayload>;
                if (filterDelegate == null)
                    return null;
            }
            if (actionDelegate == null)
                return null;
            return argument =>
            {
                TPayload payload = argument == null ? default(TPayload) : (TPayload)argument;
                if (filterDelegate != null && !filterDelegate(payload))
                    return;
                Invoke(actionDelegate, payload);
            };
        }

        private void Invoke(Action<TPayload> actionDelegate, TPayload payload)
        {
            switch (threadOption)
            {
                // A publish made on the UI context itself runs the subscriber at once, inside the
                // publish. Prism always posts, so there the subscriber runs only after the
                // publisher returns.
                case ThreadOption.UIThread:
                    // Without a UI synchronization context the subscriber is called on the publisher's thread.
                    if (syncContext != null && SynchronizationContext.Current != syncContext)
                        syncContext.Post(o => actionDelegate((TPayload)o), payload);
                    else
                        actionDelegate(payload);
                    break;
                case ThreadOption.BackgroundThread:
                    Task.Factory.StartNew(() => actionDelegate(payload));
                    break;
                default:
                    actionDelegate(payload);
                    break;
            }
        }
    }
}
