// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// An event with a payload of type TPayload. Subscribers are held weakly unless they ask to
    /// be kept alive, are called on the thread they name, and only for payloads that pass their filter.
    /// </summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            var actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
            DelegateReference filterReference = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive);
            return InternalSubscribe(new EventSubscription<TPayload>(actionReference, filterReference, threadOption, SynchronizationContext));
        }

        public virtual void Publish(TPayload payload)
        {
            InternalPublish(payload);
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            IEventSubscription subscription = Find(s => s.IsFor(subscriber));
            if (subscription != null)
                Unsubscribe(subscription.SubscriptionToken);
        }

        public virtual bool Contains(Action<TPayload> subscriber)
        {
            return Find(s => s.IsFor(subscriber)) != null;
        }
    }
}
