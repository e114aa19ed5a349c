// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;

namespace Microsoft.Practices.Prism.Events
{
    internal interface IEventSubscription
    {
        SubscriptionToken SubscriptionToken { get; set; }

        /// <summary>Null once the subscriber is gone.</summary>
        Action<object> GetExecutionStrategy();

        bool IsFor(Delegate action);
    }
}
