/*
 * Declares an event type on CompositeWpfEvent whose payload is a plain EventArgs with no data.
 */
using SelleVan.Common;
using System;

namespace SelleVan.Editing
{
    public class EditingSwitchViewModeEvent : CompositeWpfEvent<EventArgs> { }
}
