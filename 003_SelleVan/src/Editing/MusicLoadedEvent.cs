/*
 * A typed event built on CompositeWpfEvent whose payload is MusicLoadedEventArgs.
 */
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class MusicLoadedEvent : CompositeWpfEvent<MusicLoadedEventArgs> { }
}
