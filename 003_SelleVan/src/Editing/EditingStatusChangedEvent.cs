/*
 * Declares an event type on CompositeWpfEvent that carries the interface
 * EditingStatusChangedEventArgs to subscribers.
 */
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class EditingStatusChangedEvent : CompositeWpfEvent<SelleVan.Editing.Interface.EditingStatusChangedEventArgs> { }
}
