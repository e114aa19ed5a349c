/*
 * Declares an event type on CompositeWpfEvent that carries AddMediaAssetEventArgs to its
 * subscribers.
 */
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class AddMediaAssetEvent : CompositeWpfEvent<AddMediaAssetEventArgs> { }
}
