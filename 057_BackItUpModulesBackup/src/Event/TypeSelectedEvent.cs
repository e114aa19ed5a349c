/*
 * Prism aggregator event whose payload is a TypeSelectedEventArgs.
 */
using Microsoft.Practices.Prism.Events;

namespace BackItUp.Modules.Backup.Event
{
    public class TypeSelectedEvent : CompositePresentationEvent<TypeSelectedEventArgs> { }
}
