/*
 * A typed event built on CompositeWpfEvent whose payload is ProjectStateChangedEventArgs.
 */
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class ProjectStateChangedEvent : CompositeWpfEvent<ProjectStateChangedEventArgs> { }
}
