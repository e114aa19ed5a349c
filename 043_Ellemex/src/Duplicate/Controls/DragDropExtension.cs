using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace Ellemex.Duplicate.Controls
{
    public enum TargetType
    {
        None,
        Simple,
        Scrollable,
        ShowPosition,
        ShowContent,
        ShowHover,
        Explicit,
        External
    }

    /// <summary>
    /// Defines in which orientation an element can be dragged or dropped.
    /// </summary>
    [Flags]
    public enum DragDropOrientations
    {
        /// <summary>
        /// HorizontalScroll and VerticalScroll are implicitly 1 and 2, the bits just below the
        /// explicit 1 &lt;&lt; 2 and 1 &lt;&lt; 3.
        /// </summary>
        None = 0,
        HorizontalScroll,
        VerticalScroll,
        HorizontalInsert = 1 << 2,
        VerticalInsert = 1 << 3,
        /// <summary>
        /// Composite value 5.
        /// </summary>
        BothHorizontal = HorizontalScroll | HorizontalInsert,
        /// <summary>
        /// Composite value 10.
        /// </summary>
        BothVertical = VerticalScroll | VerticalInsert,
        /// <summary>
        /// Composite value 6: insert along the horizontal while scrolling vertically.
        /// </summary>
        WrapVertical = HorizontalInsert | VerticalScroll,
    }

    public interface IDragSource
    {
        System.Collections.IList Items { get; }
    }

    public interface IDropTarget
    {
        /// <summary>
        /// Determine whether an item can be dropped at a certain position in the items collection.
        /// </summary>
        int CanDrop(DragEventArgs e, int insertionIndex);
        /// <summary>
        /// insertionIndex is the position chosen during CanDrop; targetItem is the item under the
        /// pointer.
        /// </summary>
        void Drop(DragEventArgs e, int insertionIndex, object targetItem);
    }

    public interface IDropTargetExtension: IDropTarget
    {
        /// <summary>
        /// Extra check for dropping onto an item instead of between items.
        /// </summary>
        bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data);
    }

    public interface IDropTargetItem
    {
        object TargetItem { get; }
    }

    /// <summary>
    /// Allows to provide custom logic for converting selected list items to data objects
    /// and creating DataObject form.
    /// </summary>
    public interface IDragDataProvider
    {
        DataObject Create(System.Collections.IList items);
    }

    public interface IScrollAnimation
    {
        /// <summary>
        /// Gets or sets a value that indicates whether the scroll animation is enabled.
        /// </summary>
        bool IsScrollAnimationEnabled { get; set; }
    }

    public interface ISelectionRectangleSupport
    {
        double VisibleHeight { get; }
        FrameworkElement Content { get; }

        void StartScrolling(Vector direction);
        void StopScrolling();
        /// <summary>
        /// Returns whether the selection changed for the moved rectangle.
        /// </summary>
        bool UpdateSelection(Rect newRectangle, Rect oldRectangle);
        void ClearSelection();
    }

    public interface IVirtualizingAware
    {
        /// <summary>
        /// Called as a container starts or stops being realized by virtualization.
        /// </summary>
        void RenderingStarted(FrameworkElement itemContainer);
        void RenderingStopped(FrameworkElement itemContainer);
    }

    public interface IVirtualizingScroll
    {
        FrameworkElement ScrollablePanel { get; }
    }

    /// <summary>
    /// Allows to control whether a panel should support grouping.
    /// </summary>
    public interface IGroupHost
    {
        FrameworkElement Panel { get; }
    }
}
