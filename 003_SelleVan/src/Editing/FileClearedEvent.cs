/*
 * Declares an event type on CompositeWpfEvent that carries FileClearedEventArgs to its
 * subscribers.
 */
using SelleVan.Assets.Interface;
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class FileClearedEvent : CompositeWpfEvent<FileClearedEventArgs> { }
}
