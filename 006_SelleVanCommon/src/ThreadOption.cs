namespace SelleVan.Common
{
    /// <summary>
    /// The thread on which a subscriber of a <see cref="CompositeWpfEvent{TPayload}"/> is called.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }
}
