/*
 * Declares a CompositeWpfEvent type whose payload is TimelineActionEventArgs.
 */
using SelleVan.Common;


namespace SelleVan.Editing
{
    public class TimelineActionEvent : CompositeWpfEvent<TimelineActionEventArgs> { }
}
