using System;
using System.Collections.Generic;

namespace SelleVan.Common
{
    /// <summary>
    /// Implements the IEventAggregator
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        readonly List<EventBase> _events = new List<EventBase>();

        /// <summary>
        /// Gets an instance of an event object of the <typeparamref name="TEventType"/> type.
        /// </summary>
        /// <typeparam name="TEventType">The type of event to get.</typeparam>
        /// <returns>An instance of an event object of <typeparamref name="TEventType"/>.</returns>
        public TEventType GetEvent<TEventType>() where TEventType : EventBase
        {
            // Matches the exact runtime type only. Asking for a base event type never returns a
            // registered derived instance.
            var existingEvent = _events.Find((EventBase tType) => tType.GetType() == typeof(TEventType));

            var eventToReturn = existingEvent as TEventType;

            if (eventToReturn == null)
            {
                // Created lazily, one per exact type. The type needs a public parameterless
                // constructor, or Activator throws.
                eventToReturn = Activator.CreateInstance<TEventType>();
                _events.Add(eventToReturn);
            }

            return eventToReturn;
        }
    }
}
