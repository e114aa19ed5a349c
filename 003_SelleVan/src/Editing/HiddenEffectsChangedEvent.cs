/*
 * Declares an event type on CompositeWpfEvent that carries HiddenEffectsChangedEventArgs to its
 * subscribers.
 */
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class HiddenEffectsChangedEvent : CompositeWpfEvent<HiddenEffectsChangedEventArgs> { }
}
