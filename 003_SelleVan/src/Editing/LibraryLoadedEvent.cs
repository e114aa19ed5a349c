/*
 * Declares an event type on CompositeWpfEvent that carries LibraryLoadedEventArgs to its
 * subscribers.
 */
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class LibraryLoadedEvent : CompositeWpfEvent<LibraryLoadedEventArgs> { }
}
