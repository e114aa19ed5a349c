/*
 * Contains only interfaces. IItemsHost exposes an items control's containers, items and selection
 * by index or data context. IViewModeSelector describes a selectable view-mode entry with a title,
 * an image and an enabled state, and the clickable variant adds a click handler.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Ellemex.Duplicate.Controls
{
    public interface IItemsHost
    {
        System.Collections.IList ItemContainers { get; }
        System.Collections.IList Items { get; }
        System.Collections.IList SelectedItems { get; }
        System.Windows.Size ItemSize { get; }

        bool ContainsItemContainer(object container);

        object ContainerFromIndex(int index);

        int IndexFromContainer(object container);

        object ContainerFromDataContext(object itemDataContext);

        void SetSelectIndex(int index);
    }

    public interface IViewModeSelector
    {
        string Title { get; }
        ImageSource Image { get; }
        bool IsShowText { get; }

        object ViewMode { get; }
        
        object ItemContext { get; }
        
        bool IsEnabled { get; set; }
    }

    public interface IClickableViewModeSelector : IViewModeSelector
    {
        void HandleSelectorClicked();
    }
}
