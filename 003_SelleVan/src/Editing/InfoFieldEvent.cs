/*
 * Declares a CompositeWpfEvent type whose payload is InfoFieldEventArgs.
 */
using SelleVan.Common;


namespace SelleVan.Editing
{
    public class InfoFieldEvent : CompositeWpfEvent<InfoFieldEventArgs> { }
}
