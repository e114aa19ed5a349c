/*
 * Declares an event type on CompositeWpfEvent that carries LibraryDeserializeArgs to its
 * subscribers.
 */
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class LibraryDeserializeEvent : CompositeWpfEvent<LibraryDeserializeArgs> { }
}
