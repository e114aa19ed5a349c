/*
 * Drop target callbacks for WPF drag events; OnCancelDragLeave alone receives no sender argument.
 */
using System.Windows;

namespace DorleRex.Helper
{
    public interface IDragDropHandler
    {
        void OnCancelDragLeave(DragEventArgs e);
        void OnDragEnter(object sender, DragEventArgs e);
        void OnDragLeave(object sender, DragEventArgs e);
        void OnDragOver(object sender, DragEventArgs e);
        void OnDrop(object sender, DragEventArgs e);
    }
}
