/*
 * Drop contracts: CanDrop takes the event and an insertion index and returns an int, and Drop
 * receives the index plus the target item. IDropTargetExtension adds a per-item check that takes
 * an extra int.
 */
using System.Windows;

namespace BraveRex.Controls
{
    public interface IDropTarget
    {
        int CanDrop(System.Windows.DragEventArgs e, int insertionIndex);

        void Drop(System.Windows.DragEventArgs e, int insertionIndex, object targetItem);
    }

    public interface IDropTargetItem
    {
        object TargetItem { get; }
    }
    public interface IDropTargetExtension : IDropTarget
    {
        bool CanDropToTargetItem(System.Windows.DragEventArgs e, object targetItem, int data);
    }    
}
