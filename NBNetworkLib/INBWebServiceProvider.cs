namespace NBNetworkLib
{
    /// <summary>
    /// A service that wants the request it answers and the response it writes is handed them by
    /// the listener before each call.
    /// </summary>
    public interface INBWebServiceProvider
    {
        IListenerRequest IncomingRequest { get; set; }

        IListenerResponse OutgoingResponse { get; set; }
    }
}
