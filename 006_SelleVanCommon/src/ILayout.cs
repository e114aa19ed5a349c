using System.IO;

namespace SelleVan.Common
{
    /// <summary>
    /// Formats trace events for a listener, with the header and footer it writes around them.
    /// </summary>
    public interface ILayout
    {
        void Format(TextWriter writer, TraceEvent traceEvent);

        string Header { get; }

        string Footer { get; }
    }
}
