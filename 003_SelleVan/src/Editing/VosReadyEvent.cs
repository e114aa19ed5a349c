/*
 * Declares VosReadyEvent, a CompositeWpfEvent whose payload is VosReadyEventArgs.
 */
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class VosReadyEvent : CompositeWpfEvent<VosReadyEventArgs> { }
}
