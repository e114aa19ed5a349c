/*
 * A typed event built on CompositeWpfEvent whose payload is PlaybackTimeChangedEventArgs.
 */
using SelleVan.Common;
using SelleVan.Preview.Interface;

namespace SelleVan.Editing
{
    public class PlaybackTimeChangedEvent : CompositeWpfEvent<PlaybackTimeChangedEventArgs> { }
}
