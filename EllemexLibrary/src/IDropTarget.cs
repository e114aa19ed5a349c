using System.Windows;

namespace Ellemex.Library
{
    /// <summary>
    /// Takes drops: CanDrop answers how many of the dragged items it accepts at the insertion
    /// position (0 for none), Drop takes them there; targetItem is the item at the drop point.
    /// </summary>
    public interface IDropTarget
    {
        int CanDrop(DragEventArgs e, int insertionIndex);

        void Drop(DragEventArgs e, int insertionIndex, object targetItem);
    }
}
