namespace BackItUp.OnlineService
{
    /// <summary>
    /// An account's plan at the maker's cloud and the space it gives.
    /// </summary>
    public class Subscription
    {
        public SubscriptionPlan Plan { get; set; }

        public SubscriptionSpace Space { get; set; }
    }

    /// <summary>The plan of a subscription, by its id.</summary>
    public class SubscriptionPlan
    {
        public int Id { get; set; }
    }

    /// <summary>The space of a subscription in bytes; no capacity for an unlimited one.</summary>
    public class SubscriptionSpace
    {
        public long? Capacity { get; set; }
    }
}
