using System;

namespace SelleVan.Common
{
    /// <summary>
    /// One subscriber of an event: its token and the action that delivers a publish to it.
    /// </summary>
    public interface IEventSubscription
    {
        SubscriptionToken SubscriptionToken { get; set; }

        /// <summary>
        /// The action that delivers a publish, or null when the subscriber is gone.
        /// </summary>
        Action<object[]> GetExecutionStrategy();
    }
}
