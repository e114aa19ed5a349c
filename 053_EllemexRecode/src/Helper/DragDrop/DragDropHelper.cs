using System;

namespace Ellemex.Recode.Helper.DragDrop
{
    /// <summary>
    /// Announces the end of a drag-and-drop reorder in a list to the controls that show the list.
    /// </summary>
    public class DragDropHelper
    {
        public static event EventHandler<DropFinishedEventArgs> EndDragDrop;

        public class DropFinishedEventArgs : EventArgs
        {
            public DropFinishedEventArgs(object draggedItem)
            {
                DraggedItem = draggedItem;
            }

            public object DraggedItem { get; private set; }
        }
    }
}
