/*
 * Declares an event type on CompositeWpfEvent that carries MovieOptionChangedEventArgs to its
 * subscribers.
 */
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class MovieOptionChangedEvent : CompositeWpfEvent<MovieOptionChangedEventArgs> { }
}
