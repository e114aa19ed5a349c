using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using BackItUp.Infrastructure.Extensions;

namespace BackItUp.Infrastructure.DND
{
    public static class DragDropUtilities
    {
        /// <summary>
        /// Gets the item container based on given item.
        /// </summary>
        /// <param name="itemsControl">The items control.</param>
        /// <param name="item">The item.</param>
        /// <returns>Returns the item container for the given item.</returns>
        public static FrameworkElement GetItemContainer(ItemsControl itemsControl, DependencyObject item)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            ItemContainerGenerator generator = itemsControl.ItemContainerGenerator;
            // Climbs from the hit element to the first ContentControl the generator knows as an
            // item container, stopping at the items control.
            var itemContainer = item.TryFindAncestor<ContentControl>(
                itemsControl,
                container =>
                {
                    return generator.IndexFromContainer(container) >= 0;
                });
            #region Special cases
            //explorer Tree
            if (itemContainer is GroupItem)
            {
                return null;
            }
            #endregion

            return itemContainer;
        }

        /// <summary>
        /// Gets the nearest container.
        /// </summary>
        /// <param name="itemsControl">The items control.</param>
        /// <param name="e">The <see cref="System.Windows.DragEventArgs"/> instance containing the event data.</param>
        /// <returns>Returns the container near the current mouse position.</returns>
        /// <remarks>This method should be called in cases where <see cref="GetItemContainer(ItemsControl, DependencyObject)"/> cannot determine the target container (e.g. dragging on an empty area).</remarks> 
        public static FrameworkElement GetNearestContainer(ItemsControl itemsControl,DragEventArgs e)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }
            // An empty control has no containers, so null is returned before the generator is
            // walked.
            if (itemsControl.Items.Count <= 0)
            {
                return null;
            }
            IItemContainerGenerator generator = itemsControl.ItemContainerGenerator;
            GeneratorPosition position = new GeneratorPosition(0, 0);
            FrameworkElement nearestContainer = null;
            double minDistance = double.MaxValue;
            // Walks realised containers in generator order; IndexFromGeneratorPosition returns a
            // negative index once past the last one, which ends the loop.
            int itemIndex = generator.IndexFromGeneratorPosition(position);
            while (0 <= itemIndex)
            {
                FrameworkElement container = (FrameworkElement)itemsControl.ItemContainerGenerator.ContainerFromIndex(itemIndex);
                
                // Virtualised items may have no container and are skipped.
                if (container != null)
                {
                    if (e == null)
                    {
                        throw new ArgumentNullException("e");
                    }
                    // Distance from the pointer, in container coordinates, to the container centre
                    // offset by its margin; the smallest one wins.
                    double distance = (new Point(container.Margin.Left + (container.ActualWidth * 0.5), container.Margin.Top + (container.ActualHeight * 0.5)) - e.GetPosition(container)).Length;
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        nearestContainer = container;
                    }
                }
                ++position.Index;
                itemIndex = generator.IndexFromGeneratorPosition(position);
            }
            return nearestContainer;
        }

        /// <summary>
        /// Finds the top ancestor.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Returns an instance of the top ancestor.</returns>
        public static DependencyObject FindTopAncestor(DependencyObject item)
        {
            // Each pass re-reads the parent of the item just moved to, so the loop ends at the
            // visual root, which is returned.
            for (DependencyObject parent = VisualTreeHelper.GetParent(item); parent != null; parent = VisualTreeHelper.GetParent(item))
            {
                item = parent;
            }
            return item;
        }

        

        /// <summary>
        /// Determines whether the clicked point is in the first half of the target container.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="clickedPoint">The clicked point.</param>
        /// <param name="hasVerticalOrientation">if set to <c>true</c> if has vertical orientation.</param>
        /// <returns>
        /// 	<c>true</c> if the clicked point is in first half of the container; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>Mainly used to determine if new item is to be inserted above or below it.</remarks>
        public static bool IsInFirstHalf(FrameworkElement container, Point clickedPoint, bool hasVerticalOrientation)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            if (hasVerticalOrientation)
            {
                // The exact middle counts as the second half, so it means "insert after".
                return clickedPoint.Y < (container.ActualHeight / 2);
            }
            else
            {
                return clickedPoint.X < (container.ActualWidth / 2);
            }            
        }

        

        /// <summary>
        /// Gets a value indicating whether movement is allowed.
        /// </summary>
        /// <param name="initialMousePosition">The initial mouse position.</param>
        /// <param name="currentPosition">The current position.</param>
        /// <returns>
        /// 	<c>true</c> if a drag should take place; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsMovementBigEnough(Point initialMousePosition, Point currentPosition)
        {
            // Movement along either axis is enough, using the system drag thresholds.
            return Math.Abs(currentPosition.X - initialMousePosition.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(currentPosition.Y - initialMousePosition.Y) >= SystemParameters.MinimumVerticalDragDistance;
        }
    }
}
