/*
 * Declares an event type on CompositeWpfEvent that carries MovieOptionApplyChangedEventArgs to its
 * subscribers.
 */
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    public class MovieOptionApplyChangedEvent : CompositeWpfEvent<MovieOptionApplyChangedEventArgs> { }
}
