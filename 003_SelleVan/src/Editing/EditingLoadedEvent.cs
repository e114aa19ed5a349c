/*
 * Declares an event type on CompositeWpfEvent that carries EditingLoadedEventArgs to its
 * subscribers.
 */
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class EditingLoadedEvent : CompositeWpfEvent<EditingLoadedEventArgs> { }
}
