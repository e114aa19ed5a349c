/*
 * A typed event built on CompositeWpfEvent whose payload is MovieTimeShowChangedEventArgs.
 */
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class MovieTimeShowChangedEvent : CompositeWpfEvent<MovieTimeShowChangedEventArgs> { }
}
