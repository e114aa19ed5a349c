using System.Windows;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Receives the drag-and-drop events of a drop target.
    /// </summary>
    public interface IDragDropHandler
    {
        void OnCancelDragLeave(DragEventArgs e);
        void OnDragEnter(object sender, DragEventArgs e);
        void OnDragLeave(object sender, DragEventArgs e);
        void OnDragOver(object sender, DragEventArgs e);
        void OnDrop(object sender, DragEventArgs e);
    }
}
