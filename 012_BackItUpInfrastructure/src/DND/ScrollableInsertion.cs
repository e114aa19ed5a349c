/*
 * Works out, on each drag-over, which item container the pointer targets, at which index a drop
 * would insert, and how far the list should auto-scroll. PrepareAutoScrolling stores the
 * container, orientation and first-half flag in protected fields that AdornedInsertion reads. The
 * index is exposed through InsertionIndex. When no item is hit, the nearest container is used, and
 * an empty list inserts at 0.
 */
using System.Windows;

namespace BackItUp.Infrastructure.DND
{
    using System.Diagnostics;
    using System.Windows.Controls;

    /// <summary>
    /// Extends SimpleInsertion with insertion index calculation and auto scrolling support.
    /// </summary>
    internal class ScrollableInsertion : SimpleInsertion
    {
        /// <summary>
        /// Stays -1 until PrepareAutoScrolling runs, and InsertionIndex reports that -1 rather than
        /// null.
        /// </summary>
        private int insertionIndex = -1;
        protected ItemsControl targetItemsControl = null;
        protected FrameworkElement targetItemContainer = null;
        private Point autoScrollVelocity = new Point(1.0, 1.0);
        protected DragDropOrientations orientation;
        protected bool isInFirstHalf;

        /// <summary>
        /// A no-op, so this class shows no feedback; AdornedInsertion supplies the real removal.
        /// </summary>
        public override void RemoveAdorner()
        {
      
        }

        public override int? InsertionIndex
        {
            get{return this.insertionIndex;}
        }

        public override Vector PrepareAutoScrolling(DragEventArgs e, ItemsControl targetControl)
        {
            Vector movementOfContent = new Vector(0, 0);
            this.targetItemsControl = targetControl;
            this.autoScrollVelocity = (Point)targetControl.GetValue(DragDropHelper.AutoScrollVelocityProperty);
            Trace.Assert(this.targetItemsControl != null, "no target control");
            int count = this.targetItemsControl.Items.Count;

            if (count > 0)
            {
                // check for current position and get a target item container
                this.targetItemContainer = DragDropUtilities.GetItemContainer(this.targetItemsControl, e.OriginalSource as DependencyObject);
                // GetItemContainer returns null for a GroupItem or when no item container is found
                // above the hit element, so those cases fall back to the nearest container.
                if (this.targetItemContainer == null)
                {
                    // find nearest container if no item hit
                    this.targetItemContainer = DragDropUtilities.GetNearestContainer(this.targetItemsControl, e);
                }
                this.orientation = DragDropHelper.GetOrientation(targetControl, this.targetItemContainer);
              
                // if a target item found calculate autoscroll vector and insertion index
                if (this.targetItemContainer != null)
                {
                    // get relative position in target item (to determin insert position later)
                    Point clickedPoint = e.GetPosition(this.targetItemContainer);
                    // The half the pointer is in decides between inserting before or after the
                    // target. With VerticalInsert, Y is compared with half the height; otherwise X
                    // is compared with half the width.
                    this.isInFirstHalf = DragDropUtilities.IsInFirstHalf(
                        this.targetItemContainer,
                        clickedPoint,
                        this.orientation.IsOrientationSet(DragDropOrientations.VerticalInsert));
                    // Example: a pointer over the item at index 3, in its second half, gives 4, so
                    // the drop lands after that item.
                    this.insertionIndex = this.targetItemsControl.ItemContainerGenerator.IndexFromContainer(this.targetItemContainer);
                    if (!this.isInFirstHalf)
                    {
                        this.insertionIndex++;
                    }

                    #region Scrolling
                    double mousePosition;
                    double areaThreshold, containerLength;

                    // get values according to used orientation
                    if (this.orientation.IsOrientationSet(DragDropOrientations.VerticalScroll))
                    {
                        mousePosition = e.GetPosition(this.targetItemsControl).Y;
                        containerLength = this.targetItemsControl.ActualHeight;
                        areaThreshold = this.targetItemContainer.ActualHeight - 1; // -1 as WPF has bug with DragOver for @ ActualHeight
                    }
                    else
                    {
                        mousePosition = e.GetPosition(this.targetItemsControl).X;
                        containerLength = this.targetItemsControl.ActualWidth;
                        areaThreshold = this.targetItemContainer.ActualWidth - 1;
                    }

                    // Speed comes from the velocity's X when HorizontalScroll is set and from its
                    // Y otherwise, then is scaled by five.
                    double directedVelocity = this.orientation.IsOrientationSet(DragDropOrientations.HorizontalScroll) ? this.autoScrollVelocity.X : this.autoScrollVelocity.Y;
                    directedVelocity = directedVelocity * 5;
                    // calculate autoscroll vector
                    // check for backward autoscrolling
                    if (mousePosition < areaThreshold)
                    {
                        // Backward scrolling grows with how deep the pointer sits inside the first
                        // item-length of the control. With height 300 and item height 21 the
                        // threshold is 20; pointer 5 and velocity 1 give 5 × (20 − 5) = 75, so the
                        // movement is −75.
                        if (this.orientation.IsOrientationSet(DragDropOrientations.HorizontalScroll))
                        {
                            movementOfContent.X = -directedVelocity * (areaThreshold - mousePosition);
                        }
                        else
                        {
                            movementOfContent.Y = -directedVelocity * (areaThreshold - mousePosition);
                        }
                    }
                    else if (containerLength - areaThreshold < mousePosition)
                    {
                        // check for forward autoscrolling
                        if (this.orientation.IsOrientationSet(DragDropOrientations.HorizontalScroll))
                        {
                            // Forward scrolling mirrors this at the far edge. With the same
                            // numbers, a pointer at 290 passes 300 − 20 = 280 and gets 5 × 10 =
                            // 50.
                            movementOfContent.X = directedVelocity * (mousePosition - (containerLength - areaThreshold));
                        }
                        else
                        {
                            movementOfContent.Y = directedVelocity * (mousePosition - (containerLength - areaThreshold));
                        }
                    }
                    #endregion
                }
                else
                {
                    // if no target item is found insert after last item
                    this.targetItemContainer = this.targetItemsControl.ItemContainerGenerator.ContainerFromIndex(count - 1) as FrameworkElement;
                    // With no container found, the drop goes after the last item. That item's
                    // container may be null if it hasn't been generated.
                    this.isInFirstHalf = false;
                    this.insertionIndex = count;
                }
            }
            else
            {
                // add first item to empty ItemsControl
                this.targetItemContainer = null;
                // An empty control always inserts at 0 and clears the target container, so
                // AdornedInsertion shows no adorner.
                this.insertionIndex = 0;
            }

            // Stays zero when the pointer sits between the two edge zones or when there is no
            // target container.
            return movementOfContent;
        }
    }
}
