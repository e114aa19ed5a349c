using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Elnolin.Panels
{
    /// <summary>
    /// Lays out a row of items on the sine profile of LayoutHelper: the item at ScrolledIndex sits at
    /// the peak at full size, its neighbours shrink toward both edges. Items are square, as high as the
    /// panel. As the items host of a selector the panel follows its selection; the mouse wheel moves
    /// ScrolledIndex by one item.
    /// </summary>
    public class FisheyePanel : Panel
    {
        public static readonly DependencyProperty ScrolledIndexProperty = DependencyProperty.Register(
            "ScrolledIndex", typeof(int), typeof(FisheyePanel),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsArrange, null, CoerceScrolledIndex));

        public static readonly DependencyProperty ItemSpacingProperty = DependencyProperty.Register(
            "ItemSpacing", typeof(double), typeof(FisheyePanel),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        private Selector owner;

        public FisheyePanel()
        {
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        /// <summary>
        /// Gets or sets the index of the item at the centre of the row.
        /// </summary>
        public int ScrolledIndex
        {
            get { return (int)GetValue(ScrolledIndexProperty); }
            set { SetValue(ScrolledIndexProperty, value); }
        }

        /// <summary>
        /// Gets or sets the space between two full-size items (negative values overlap them).
        /// </summary>
        public double ItemSpacing
        {
            get { return (double)GetValue(ItemSpacingProperty); }
            set { SetValue(ItemSpacingProperty, value); }
        }

        private static object CoerceScrolledIndex(DependencyObject d, object value)
        {
            var panel = (FisheyePanel)d;
            int index = (int)value;
            int count = panel.InternalChildren.Count;
            return count == 0 ? 0 : Math.Max(0, Math.Min(index, count - 1));
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            owner = IsItemsHost ? ItemsControl.GetItemsOwner(this) as Selector : null;
            if (owner != null)
            {
                owner.SelectionChanged += owner_SelectionChanged;
                if (owner.SelectedIndex >= 0)
                {
                    ScrolledIndex = owner.SelectedIndex;
                }
            }
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            if (owner != null)
            {
                owner.SelectionChanged -= owner_SelectionChanged;
                owner = null;
            }
        }

        private void owner_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (owner.SelectedIndex >= 0)
            {
                ScrolledIndex = owner.SelectedIndex;
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            ScrolledIndex += e.Delta > 0 ? -1 : 1;
            e.Handled = true;
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            CoerceValue(ScrolledIndexProperty);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            double height = double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height;
            double desiredHeight = 0;
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(new Size(height > 0 ? height : double.PositiveInfinity, availableSize.Height));
                desiredHeight = Math.Max(desiredHeight, child.DesiredSize.Height);
            }

            double width = double.IsInfinity(availableSize.Width) ? desiredHeight * InternalChildren.Count : availableSize.Width;
            return new Size(width, height > 0 ? height : desiredHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            int count = InternalChildren.Count;
            double itemSize = finalSize.Height;
            if (count == 0 || itemSize <= 0)
            {
                return finalSize;
            }

            int index = (int)CoerceScrolledIndex(this, ScrolledIndex);
            var layout = LayoutHelper.ComputeLayout(finalSize.Width, itemSize, ItemSpacing, index, count);
            double left = Math.Max((finalSize.Width - layout.TotalWidth) / 2, 0);

            for (int i = 0; i < count; i++)
            {
                UIElement child = InternalChildren[i];
                if (layout.IsVisible(i))
                {
                    Rect rect = layout.GetRectangle(i, itemSize);
                    rect.X += left;
                    child.Arrange(rect);
                    Panel.SetZIndex(child, layout.GetZIndex(i));
                }
                else
                {
                    child.Arrange(new Rect(0, 0, 0, 0));
                }
            }

            return finalSize;
        }
    }
}
