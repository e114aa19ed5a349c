using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Elnolin.Sdk.Panels
{
    /// <summary>
    /// The items panel inside one group of a grouping list: the items in rows of equal cells
    /// (<see cref="ItemSizeProperty"/>, inherited from the list), and only the rows that the outer
    /// panel's viewport shows are realized. The outer panel tells it where the group stands
    /// (<see cref="VerticalOffset"/> of the group's top from the viewport top, the height of the
    /// group header above the items and of the viewport).
    /// </summary>
    public class VirtualizingGroupingItemsPanel : VirtualizingPanel
    {
        public static readonly DependencyProperty ItemSizeProperty = DependencyProperty.RegisterAttached(
            "ItemSize", typeof(Size), typeof(VirtualizingGroupingItemsPanel),
            new FrameworkPropertyMetadata(new Size(100, 100), FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty ItemMarginProperty = DependencyProperty.RegisterAttached(
            "ItemMargin", typeof(Thickness), typeof(VirtualizingGroupingItemsPanel),
            new FrameworkPropertyMetadata(new Thickness(0), FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static Size GetItemSize(DependencyObject element)
        {
            return (Size)element.GetValue(ItemSizeProperty);
        }

        public static Thickness GetItemMargin(DependencyObject element)
        {
            return (Thickness)element.GetValue(ItemMarginProperty);
        }

        /// <summary>
        /// The height of the viewport of the outer panel.
        /// </summary>
        public double ViewportHeight { get; set; }

        /// <summary>
        /// The top of the group from the top of the viewport (negative once the group is scrolled up).
        /// </summary>
        public double VerticalOffset { get; set; }

        /// <summary>
        /// The height of the group header above the items.
        /// </summary>
        public double HeaderPanelHeight { get; set; }

        /// <summary>
        /// The items panel in the visual tree of a group container, or null.
        /// </summary>
        public static VirtualizingGroupingItemsPanel GetGroupingItemsPanel(DependencyObject container)
        {
            if (container == null)
            {
                return null;
            }

            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(container); i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(container, i);
                var panel = child as VirtualizingGroupingItemsPanel ?? GetGroupingItemsPanel(child);
                if (panel != null)
                {
                    return panel;
                }
            }

            return null;
        }

        /// <summary>
        /// How many cells fit in a row of the width; at least one.
        /// </summary>
        public static int CalculateItemsPerRow(double width, Size itemSize)
        {
            if (double.IsNaN(width) || double.IsInfinity(width) || double.IsNaN(itemSize.Width) || double.IsInfinity(itemSize.Width) || itemSize.Width <= 0)
            {
                return 1;
            }

            return Math.Max(1, (int)Math.Floor(width / itemSize.Width));
        }

        /// <summary>
        /// The size that the items take in rows of the width: full rows wide, as many rows high as
        /// the items need.
        /// </summary>
        public static Size CalculateExtent(double width, Size itemSize, int itemCount)
        {
            int itemsPerRow = CalculateItemsPerRow(width, itemSize);
            int rows = itemCount <= 0 ? 0 : (itemCount + itemsPerRow - 1) / itemsPerRow;
            double cellWidth = double.IsInfinity(itemSize.Width) || double.IsNaN(itemSize.Width) ? Math.Max(0, width) : itemSize.Width;
            return new Size(itemsPerRow * cellWidth, rows * itemSize.Height);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            int itemCount = GetItemCount();
            Size itemSize = GetItemSize(this);
            Size extent = CalculateExtent(availableSize.Width, itemSize, itemCount);
            int itemsPerRow = CalculateItemsPerRow(availableSize.Width, itemSize);

            int firstIndex = 0;
            int lastIndex = itemCount - 1;
            if (ViewportHeight > 0 && itemSize.Height > 0)
            {
                double top = VerticalOffset + HeaderPanelHeight;
                int firstRow = Math.Max(0, (int)Math.Floor(-top / itemSize.Height));
                int lastRow = (int)Math.Ceiling((ViewportHeight - top) / itemSize.Height);
                firstIndex = Math.Min(itemCount, firstRow * itemsPerRow);
                lastIndex = Math.Min(itemCount - 1, (Math.Max(lastRow, 0) + 1) * itemsPerRow - 1);
            }

            // The children are read before the generator: reading them makes the generator of an
            // items host.
            var children = InternalChildren;
            var generator = ItemContainerGenerator;
            if (generator != null && firstIndex <= lastIndex)
            {
                var start = generator.GeneratorPositionFromIndex(firstIndex);
                int childIndex = start.Offset == 0 ? start.Index : start.Index + 1;
                using (generator.StartAt(start, GeneratorDirection.Forward, true))
                {
                    for (int index = firstIndex; index <= lastIndex; index++, childIndex++)
                    {
                        bool isNew;
                        var child = generator.GenerateNext(out isNew) as UIElement;
                        if (child == null)
                        {
                            break;
                        }

                        if (isNew)
                        {
                            if (childIndex >= children.Count)
                            {
                                AddInternalChild(child);
                            }
                            else
                            {
                                InsertInternalChild(childIndex, child);
                            }

                            generator.PrepareItemContainer(child);
                        }

                        child.Measure(itemSize);
                    }
                }
            }

            CleanUp(firstIndex, lastIndex);
            return extent;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            Size itemSize = GetItemSize(this);
            int itemsPerRow = CalculateItemsPerRow(finalSize.Width, itemSize);
            var generator = ItemContainerGenerator;
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                var child = InternalChildren[i];
                int index = generator == null ? i : generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                double width = double.IsInfinity(itemSize.Width) || double.IsNaN(itemSize.Width) ? finalSize.Width : itemSize.Width;
                child.Arrange(new Rect((index % itemsPerRow) * width, (index / itemsPerRow) * itemSize.Height, width, itemSize.Height));
            }

            return finalSize;
        }

        /// <summary>
        /// The items of the group this panel shows (its GroupItem's group), or of the whole list
        /// where it stands in no group.
        /// </summary>
        private int GetItemCount()
        {
            DependencyObject element = this;
            while (element != null && !(element is GroupItem))
            {
                element = VisualTreeHelper.GetParent(element);
            }

            var group = element == null ? null : ((GroupItem)element).Content as System.Windows.Data.CollectionViewGroup;
            if (group != null)
            {
                return group.ItemCount;
            }

            var owner = ItemsControl.GetItemsOwner(this);
            return owner == null ? 0 : owner.Items.Count;
        }

        private void CleanUp(int firstIndex, int lastIndex)
        {
            var generator = ItemContainerGenerator;
            if (generator == null)
            {
                return;
            }

            for (int i = InternalChildren.Count - 1; i >= 0; i--)
            {
                var position = new GeneratorPosition(i, 0);
                int index = generator.IndexFromGeneratorPosition(position);
                if (index < firstIndex || index > lastIndex)
                {
                    generator.Remove(position, 1);
                    RemoveInternalChildRange(i, 1);
                }
            }
        }
    }
}
