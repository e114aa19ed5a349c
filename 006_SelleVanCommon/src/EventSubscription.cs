/*
 * Pairs an action with a filter, both held through delegate references, and turns them into a
 * strategy the event can call with raw arguments. The strategy takes the first argument as the
 * payload, asks the filter, and then calls the action on the publishing thread through the
 * overridable InvokeAction.
 */
using System;

namespace SelleVan.Common
{
    /// <summary>
    /// A subscription that calls its action on the publisher's thread when the filter accepts the payload.
    /// </summary>
    public class EventSubscription<TPayload> : IEventSubscription
    {
        private readonly IDelegateReference _actionReference;
        private readonly IDelegateReference _filterReference;

        public EventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
        {
            if (actionReference == null)
                throw new ArgumentNullException("actionReference");
            if (filterReference == null)
                throw new ArgumentNullException("filterReference");

            _actionReference = actionReference;
            _filterReference = filterReference;
        }

        public Action<TPayload> Action
        {
            get { return (Action<TPayload>)_actionReference.Target; }
        }

        public Predicate<TPayload> Filter
        {
            get { return (Predicate<TPayload>)_filterReference.Target; }
        }

        public SubscriptionToken SubscriptionToken { get; set; }

        public virtual Action<object[]> GetExecutionStrategy()
        {
            // Reads each reference once and captures the delegates in the strategy, so the
            // strategy keeps them alive. A null from either reference marks the subscription as
            // dead, and EventBase then drops it.
            Action<TPayload> action = Action;
            Predicate<TPayload> filter = Filter;
            if (action == null || filter == null)
                return null;

            return arguments =>
            {
                // A missing, empty or null first argument yields default(TPayload), for example
                // null for a class or 0 for an int. An argument of an incompatible type throws
                // InvalidCastException.
                TPayload argument = default(TPayload);
                if (arguments != null && arguments.Length > 0 && arguments[0] != null)
                    argument = (TPayload)arguments[0];

                if (filter(argument))
                    InvokeAction(action, argument);
            };
        }

        /// <summary>
        /// Virtual, so a subclass can change where or how the action runs.
        /// </summary>
        public virtual void InvokeAction(Action<TPayload> action, TPayload argument)
        {
            action(argument);
        }
    }
}
