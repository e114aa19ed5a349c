namespace SelleVan.Common
{
    /// <summary>
    /// Hands out one event instance per event type, so publishers and subscribers meet.
    /// </summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase;
    }
}
