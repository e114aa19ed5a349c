using System;
using System.Windows;

namespace Ellemex.Library
{
    /// <summary>
    /// The drop target that a drag now hovers (null when it left every target), with the drag's
    /// arguments.
    /// </summary>
    public class DropTargetEventArgs : EventArgs
    {
        public DropTargetEventArgs(IDropTarget dropTarget, DragEventArgs dragArgs)
        {
            DropTarget = dropTarget;
            DragArgs = dragArgs;
        }

        public IDropTarget DropTarget { get; private set; }

        public DragEventArgs DragArgs { get; private set; }
    }
}
