// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Holds the subscriptions of an event. A subscription whose subscriber is gone is dropped
    /// when the event is published.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<IEventSubscription> subscriptions = new List<IEventSubscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        internal SubscriptionToken InternalSubscribe(IEventSubscription subscription)
        {
            subscription.SubscriptionToken = new SubscriptionToken();
            lock (subscriptions)
                subscriptions.Add(subscription);
            return subscription.SubscriptionToken;
        }

        internal void InternalPublish(object argument)
        {
            var actions = new List<Action<object>>();
            lock (subscriptions)
            {
                for (int i = subscriptions.Count - 1; i >= 0; i--)
                {
                    Action<object> action = subscriptions[i].GetExecutionStrategy();
                    if (action == null)
                        subscriptions.RemoveAt(i);
                    else
                        actions.Insert(0, action);
                }
            }
            foreach (Action<object> action in actions)
                action(argument);
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
                subscriptions.RemoveAll(s => s.SubscriptionToken.Equals(token));
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (subscriptions)
                return subscriptions.Exists(s => s.SubscriptionToken.Equals(token));
        }

        internal IEventSubscription Find(Predicate<IEventSubscription> match)
        {
            lock (subscriptions)
                return subscriptions.Find(match);
        }
    }
}
