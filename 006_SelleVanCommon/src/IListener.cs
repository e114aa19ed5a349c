namespace SelleVan.Common
{
    /// <summary>
    /// Receives trace events and writes them out.
    /// </summary>
    public interface IListener
    {
        void Close();

        void AddEvent(TraceEvent traceEvent);

        void AddMessage(string message);

        string Name { get; }
    }
}
