/*
 * A typed event built on CompositeWpfEvent that carries plain EventArgs and no data.
 */
using SelleVan.Common;
using System;

namespace SelleVan.Editing
{
    public class PropertyExpandTabEvent : CompositeWpfEvent<EventArgs> { }
}
