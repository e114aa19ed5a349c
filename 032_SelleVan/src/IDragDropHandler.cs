using System.Windows;

namespace SelleVan
{
    /// <summary>
    /// Handles drag and drop over a drop zone.
    /// </summary>
    public interface IDragDropHandler
    {
        void OnDragEnter(object sender, DragEventArgs e);

        void OnDragOver(object sender, DragEventArgs e);

        void OnDragLeave(object sender, DragEventArgs e);

        void OnDrop(object sender, DragEventArgs e);
    }
}
