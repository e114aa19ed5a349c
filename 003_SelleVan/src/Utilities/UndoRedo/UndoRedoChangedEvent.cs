/*
 * Event that History publishes, with empty arguments, after its command list or cursor changes.
 */
using MFEditing;
using SelleVan.Common;
using System;

namespace SelleVan.Utilities.UndoRedo
{
    public class UndoRedoChangedEvent : CompositeWpfEvent<EventArgs>
    {
        public UndoRedoChangedEvent()
        {

        }
    }
}
