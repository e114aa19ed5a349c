/*
 * Keeps an event's subscriptions in one list, and every access to the list locks on that list.
 * Subscribing stamps each subscription with a fresh token, which Unsubscribe and Contains later
 * match by equality. Publishing first asks every subscription for its execution strategy under the
 * lock and removes those that return none. It then runs the collected strategies after the lock is
 * released, so the lock is not held while handlers run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelleVan.Common
{
    /// <summary>
    /// Holds the subscriptions of one event and delivers each publish to them; subscriptions
    /// whose subscriber has gone are dropped on the way.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<IEventSubscription> _subscriptions = new List<IEventSubscription>();

        protected ICollection<IEventSubscription> Subscriptions
        {
            get { return _subscriptions; }
        }

        protected virtual SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
        {
            // The token is set before the subscription joins the list, so any lookup that finds
            // the subscription also finds its token.
            eventSubscription.SubscriptionToken = new SubscriptionToken();
            lock (Subscriptions)
            {
                Subscriptions.Add(eventSubscription);
            }
            return eventSubscription.SubscriptionToken;
        }

        protected virtual void InternalPublish(params object[] arguments)
        {
            List<Action<object[]>> executionStrategies = PruneAndReturnStrategies();
            foreach (var executionStrategy in executionStrategies)
            {
                executionStrategy(arguments);
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (Subscriptions)
            {
                // Matches by token equality; a token that is not found leaves the list unchanged
                // and throws nothing.
                IEventSubscription subscription = Subscriptions.FirstOrDefault(evt => evt.SubscriptionToken.Equals(token));
                if (subscription != null)
                {
                    Subscriptions.Remove(subscription);
                }
            }
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (Subscriptions)
            {
                return Subscriptions.Any(evt => evt.SubscriptionToken.Equals(token));
            }
        }

        private List<Action<object[]>> PruneAndReturnStrategies()
        {
            var returnList = new List<Action<object[]>>();

            lock (Subscriptions)
            {
                // Walks backwards so that RemoveAt does not shift entries not yet visited. Each
                // kept strategy is inserted at the front, so the result keeps subscription order:
                // for subscriptions A, B and C with B gone, the result is A, C.
                for (int i = _subscriptions.Count - 1; i >= 0; i--)
                {
                    Action<object[]> listItem = _subscriptions[i].GetExecutionStrategy();

                    if (listItem == null)
                    {
                        _subscriptions.RemoveAt(i);
                    }
                    else
                    {
                        returnList.Insert(0, listItem);
                    }
                }
            }

            return returnList;
        }
    }
}
