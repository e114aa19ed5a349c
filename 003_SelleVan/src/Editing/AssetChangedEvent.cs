/*
 * Declares an event type on CompositeWpfEvent that carries AssetChangedEventArgs to its
 * subscribers.
 */
using SelleVan.Assets.Interface;
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class AssetChangedEvent : CompositeWpfEvent<AssetChangedEventArgs> { }
}
