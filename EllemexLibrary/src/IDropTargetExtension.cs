using System.Windows;

namespace Ellemex.Library
{
    /// <summary>
    /// A drop target that also decides per target item, with an extra integer argument.
    /// </summary>
    public interface IDropTargetExtension : IDropTarget
    {
        bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data);
    }
}
