/*
 * Declares an event type on CompositeWpfEvent that carries FileReadyEventArgs to its subscribers.
 */
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class FileReadyEvent : CompositeWpfEvent<FileReadyEventArgs> { }
}
