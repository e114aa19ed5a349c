using System;
using System.Windows;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Event arguments that carry a drop target together with the drag arguments.
    /// </summary>
    public class DropTargetEventArgs : EventArgs
    {
        /// <summary>
        /// Both properties are null until assigned; nothing here checks them.
        /// </summary>
        public IDropTarget DropTarget { get; set; }
        public DragEventArgs DragArgs { get; set; }
    }
}
