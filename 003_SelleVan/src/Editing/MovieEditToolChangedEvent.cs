/*
 * Declares an event type on CompositeWpfEvent that carries MovieEditToolChangedEventArgs to its
 * subscribers.
 */
using SelleVan.Common;
using SelleVan.Movie.Interface;

namespace SelleVan.Editing
{
    public class MovieEditToolChangedEvent : CompositeWpfEvent<MovieEditToolChangedEventArgs> { }
}
