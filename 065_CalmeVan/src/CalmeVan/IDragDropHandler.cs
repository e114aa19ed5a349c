/*
 * Declares the WPF drag-and-drop callbacks an implementer supplies: enter, over, leave and drop,
 * plus a cancel-leave hook that takes no sender.
 */
using System;
using System.Windows;

namespace CalmeVan
{
    public interface IDragDropHandler
    {
        void OnCancelDragLeave(DragEventArgs e);
        void OnDragEnter(Object sender, DragEventArgs e);
        void OnDragLeave(Object sender, DragEventArgs e);
        void OnDragOver(Object sender, DragEventArgs e);
        void OnDrop(Object sender, DragEventArgs e);
    }
}
