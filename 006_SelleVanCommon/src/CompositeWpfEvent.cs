using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace SelleVan.Common
{
    /// <summary>
    /// A Wpf-specific implementation of <see cref="EventBase"/>.
    /// </summary>
    /// <typeparam name="TPayload">The type of message that will be passed to the subscribers.</typeparam>
    /// <remarks>
    /// Publication of events is done via a specific Dispatcher instead of UI Synchronization Context.
    /// </remarks>
    public class CompositeWpfEvent<TPayload> : EventBase
    {
        /// <summary>
        /// Read on every UI-thread subscription, so the dispatcher is fixed when Subscribe runs.
        /// Without a WPF Application this is the calling thread's dispatcher, which WPF creates for
        /// that thread if it has none. UI-thread handlers then run on the subscribing thread.
        /// </summary>
        protected virtual Dispatcher UIDispatcher
        {
            get
            {
                if (Application.Current == null)
                    return Dispatcher.CurrentDispatcher;
                return Application.Current.Dispatcher;
            }
        }

        /// <summary>
        /// Creates the <see cref="EventSubscription{TPayload}"/> object that holds the reference to the delegate to execute.
        /// Unsubscribing is supported via the <see cref="SubscriptionToken"/> return value.
        /// </summary>
        /// <param name="action">Delegate to execute when the Publish method is invoked.</param>
        /// <returns>A <see cref="SubscriptionToken"/> used to unsubscribe from the event.</returns>
        /// <remarks>
        /// The action will be executed in the same thread that publishes the event.
        /// </remarks>
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return this.Subscribe(action, ThreadOption.PublisherThread);
        }

        /// <summary>
        /// Creates the <see cref="EventSubscription{TPayload}"/> object that holds the reference to the specified delegate and specifies 
        /// which thread the delegate will be executed on. Unsubscribing is supported via the <see cref="SubscriptionToken"/> return 
        /// value.
        /// </summary>
        /// <param name="action">Delegate to execute when the Publish method is invoked.</param>
        /// <param name="threadOption">Specifies on which thread the delegate will be executed.</param>
        /// <returns>A <see cref="SubscriptionToken"/> used to unsubscribe from the event.</returns>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return this.Subscribe(action, threadOption, false);
        }

        /// <summary>
        /// Creates the <see cref="EventSubscription{TPayload}"/> object that holds the reference to the specified delegate
        /// and allows the caller to specify if the subscriber delegate's dispatcher reference 
        /// should be kept alive (avoid garbage collection). 
        /// Unsubscribing is supported via the <see cref="SubscriptionToken"/> return value.
        /// </summary>
        /// <param name="action">Delegate to execute when the Publish method is invoked.</param>
        /// <param name="keepSubscriberReferenceAlive">If <see langword="true"/>, 
        /// keeps a strong reference to the <paramref name="action"/> action in order to avoid it
        /// being garbage collected.</param>
        /// <returns>A <see cref="SubscriptionToken"/> used to unsubscribe from the event.</returns>
        /// <remarks>
        /// The action will be executed in the same thread that publishes the event.
        /// </remarks>
        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return this.Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
        }

        /// <summary>
        /// Creates the <see cref="EventSubscription{TPayload}"/> object that holds the reference to the specified delegate 
        /// and specifies which thread the delegate will be executed on. 
        /// and allows the caller to specify if the subscriber delegate's dispatcher reference 
        /// should be kept alive (avoid garbage collection). 
        /// Unsubscribing is supported via the <see cref="SubscriptionToken"/> return value.
        /// </summary>
        /// <param name="action">Delegate to execute when the Publish method is invoked.</param>
        /// <param name="threadOption">Specifies on which thread the delegate will be executed.</param>
        /// <param name="keepSubscriberReferenceAlive">If <see langword="true"/>, 
        /// keeps a strong reference to the <paramref name="action"/> action in order to avoid it
        /// being garbage collected.</param>
        /// <returns>A <see cref="SubscriptionToken"/> used to unsubscribe from the event.</returns>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            // This filter accepts every payload, so without an explicit filter each publish
            // reaches the action.
            return this.Subscribe(action, threadOption, keepSubscriberReferenceAlive, delegate { return true; });
        }

        /// <summary>
        /// Creates the <see cref="EventSubscription{TPayload}"/> object that holds the reference to the specified delegate, specifies which thread the 
        /// delegate will be executed on, supplies a filter and allows the caller to specify if the 
        /// subscriber delegate's dispatcher reference should be kept alive (avoid garbage collection). 
        /// Unsubscribing is supported via the <see cref="SubscriptionToken"/> return value.
        /// </summary>
        /// <param name="action">Delegate to execute when the Publish method is invoked.</param>
        /// <param name="threadOption">Specifies on which thread the delegate will be executed.</param>
        /// <param name="keepSubscriberReferenceAlive">If <see langword="true"/>, 
        /// keeps a strong reference to the <paramref name="action"/> action in order to avoid it
        /// being garbage collected.</param>
        /// <param name="filter">Delegate used to filter subscriber delegates.</param>
        /// <returns>A <see cref="SubscriptionToken"/> used to unsubscribe from the event.</returns>
        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            // The filter is held under the same keep-alive choice as the action, so both live or
            // go together.
            IDelegateReference actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
            IDelegateReference filterReference = new DelegateReference(filter, keepSubscriberReferenceAlive);

            EventSubscription<TPayload> subscription;

            // The subscription class decides the delivery thread for every later publish. It
            // cannot be changed without unsubscribing and subscribing again.
            switch (threadOption)
            {
                case ThreadOption.PublisherThread:
                    subscription = new EventSubscription<TPayload>(actionReference, filterReference);
                    break;
                case ThreadOption.BackgroundThread:
                    subscription = new BackgroundEventSubscription<TPayload>(actionReference, filterReference);
                    break;
                case ThreadOption.UIThread:
                    // The dispatcher is captured now. A later change of Application.Current does
                    // not move this subscription.
                    subscription = new DispatcherEventSubscription<TPayload>(actionReference, filterReference, UIDispatcher);
                    break;
                // Unknown ThreadOption values get publisher-thread delivery, the same as
                // PublisherThread.
                default:
                    subscription = new EventSubscription<TPayload>(actionReference, filterReference);
                    break;
            }

            return base.InternalSubscribe(subscription);
        }

        /// <summary>
        /// Publishes the event asynchronously.
        /// </summary>
        /// <param name="payload">The message to pass to the event subscribers</param>
        public virtual void Publish(TPayload payload)
        {
            // Which thread each handler runs on follows from the subscription type chosen in
            // Subscribe, not from this call.
            base.InternalPublish(payload);
        }

        /// <summary>
        /// Removes any subscriber matching the supplied action.
        /// </summary>
        /// <param name="subscriber">The action to be removed.</param>
        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            // Removes at most one entry: the first whose action equals subscriber under delegate
            // equality, meaning the same target and method. An action subscribed twice needs two
            // calls. The lock is the same one Contains takes.
            lock (this.Subscriptions)
            {
                IEventSubscription existingItem = null;

                // We are supposed to get only one
                foreach (IEventSubscription eventSubscription in Subscriptions)
                {
                    if ((eventSubscription as EventSubscription<TPayload>).Action == subscriber)
                    {
                        existingItem = eventSubscription;
                        break;
                    }
                }

                if (existingItem != null)
                    Subscriptions.Remove(existingItem);
            }
        }

        /// <summary>
        /// Checks if the action is part of the subscribers.
        /// </summary>
        /// <param name="subscriber">The action to check if the subscribers contain.</param>
        /// <returns>The true or false indicating if the action is part of the subscribers.</returns>
        public virtual bool Contains(Action<TPayload> subscriber)
        {
            IEventSubscription existingItem = null;

            // The loop does not stop at a match. The result only tells whether any entry matched.
            lock (this.Subscriptions)
            {
                foreach (IEventSubscription eventSubscription in Subscriptions)
                {
                    if ((eventSubscription as EventSubscription<TPayload>).Action == subscriber)
                    {
                        existingItem = eventSubscription;
                    }
                }
            }

            return existingItem != null;
        }
    }
}
