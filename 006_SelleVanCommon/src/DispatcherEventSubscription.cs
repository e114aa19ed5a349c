using System;
using System.Windows.Threading;

namespace SelleVan.Common
{
    /// <summary>
    /// Specialized <see cref="EventSubscription{TPayload}"/> for Dispatcher-based subscribers.
    /// </summary>
    /// <typeparam name="TPayload">The type of message that will be passed to the subscribers.</typeparam>
    public class DispatcherEventSubscription<TPayload> : EventSubscription<TPayload>
    {
        /// <summary>
        /// Set once in the constructor. Every invocation of this subscription goes to this
        /// dispatcher.
        /// </summary>
        private readonly Dispatcher dispatcher;

        /// <summary>
        /// Initializes a new instance of the <see cref="DispatcherEventSubscription{TPayload}"/> class.
        /// </summary>
        /// <param name="actionReference">The reference to the <see cref="Action{TPayload}"/> callback.</param>
        /// <param name="filterReference">The reference to the <see cref="Predicate{TPayload}"/> callback to filter events.</param>
        /// <param name="dispatcher">The <see cref="System.Windows.Threading.Dispatcher"/> where the <see cref="Action{TPayload}"/> delegate will be invoked</param>
        public DispatcherEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference, Dispatcher dispatcher)
            : base(actionReference, filterReference)
        {
            this.dispatcher = dispatcher;
        }

        /// <summary>
        /// Invokes the action using the <see cref="System.Windows.Threading.Dispatcher"/>.
        /// </summary>
        /// <param name="action">The action to be invoked.</param>
        /// <param name="argument">The payload to pass along to the action.</param>
        public override void InvokeAction(Action<TPayload> action, TPayload argument)
        {
            // BeginInvoke only queues the call at Normal priority and returns at once. The
            // publisher never waits, and an exception from the action is raised on the dispatcher
            // thread, not in Publish.
            dispatcher.BeginInvoke(DispatcherPriority.Normal, action, argument);
        }
    }
}
