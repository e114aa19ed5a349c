/*
 * Gives vertical, pixel-based scrolling, container bookkeeping, arrow-key selection and
 * rubber-band selection to list-box panels whose layout a subclass supplies. Every scroll request
 * (lines, pages, wheel, MakeVisible, auto-scroll timer) ends in SetVerticalOffset, which clamps
 * against the extent and viewport that subclasses set while measuring, then invalidates the
 * ScrollOwner and measure. The owner list box can be reached only once the panel hosts its items,
 * so Loaded wires the key handler and, outside single selection, the SelectionRectangle and mouse
 * handler; Unloaded removes them and stops the timer. The SelectionRectangle calls back through
 * ISelectionRectangleSupport, which moves its rectangles into content coordinates before the
 * subclass hit-tests them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Elnolin.Sdk.Panels
{
    /// <summary>
    /// Base of the virtualizing panels of a standard ListBox that scroll vertically by pixels and
    /// select items with a rubber band: the scroll data (IScrollInfo), realizing and cleaning up
    /// containers, keyboard navigation by target index and the selection rectangle. Subclasses lay
    /// out, tell the item size and hit-test the rectangle against their items.
    /// </summary>
    public abstract class VirtualizingSelectionRectPanel : VirtualizingPanel, IScrollInfo, Elnolin.Sdk.List.ISelectionRectangleSupport
    {
        /// <summary>
        /// A change only invalidates measure through OnIsZoomingChanged, which subclasses may
        /// override.
        /// </summary>
        public static readonly DependencyProperty IsZoomingProperty = DependencyProperty.Register(
            "IsZooming", typeof(bool), typeof(VirtualizingSelectionRectPanel),
            new FrameworkPropertyMetadata(false, (d, e) => ((VirtualizingSelectionRectPanel)d).OnIsZoomingChanged()));

        /// <summary>
        /// Read once, in OnLoaded, and only when the panel creates its own SelectionRectangle; a
        /// later change does not reach a rectangle already made.
        /// </summary>
        public static readonly DependencyProperty SelectionRectangleTemplateProperty = DependencyProperty.Register(
            "SelectionRectangleTemplate", typeof(DataTemplate), typeof(VirtualizingSelectionRectPanel));

        /// <summary>
        /// Scroll position in content pixels; only Y is ever written (SetVerticalOffset), so X
        /// stays 0.
        /// </summary>
        private Vector offset;
        /// <summary>
        /// Made on the first StartScrolling and reused after that.
        /// </summary>
        private DispatcherTimer autoScrollTimer;
        /// <summary>
        /// Signed pixels added on each tick; with an item height of 120, a downward drag gives +120
        /// and an upward one -120.
        /// </summary>
        private double autoScrollDelta;

        protected VirtualizingSelectionRectPanel()
        {
            // The owner list box is reachable only once the panel is its items host, so wiring
            // waits for Loaded and is undone on Unloaded.
            Loaded += (sender, e) => OnLoaded();
            Unloaded += (sender, e) => OnUnloaded();
        }

        /// <summary>
        /// True while the item size changes (zoom); subclasses keep an anchor item in view.
        /// </summary>
        public bool IsZooming
        {
            get { return (bool)GetValue(IsZoomingProperty); }
            set { SetValue(IsZoomingProperty, value); }
        }

        public DataTemplate SelectionRectangleTemplate
        {
            get { return (DataTemplate)GetValue(SelectionRectangleTemplateProperty); }
            set { SetValue(SelectionRectangleTemplateProperty, value); }
        }

        public Elnolin.Sdk.List.SelectionRectangle SelectionRectangle { get; set; }

        /// <summary>
        /// The list box whose items this panel hosts.
        /// </summary>
        protected ListBox ItemsOwner
        {
            // Null when the panel is not the items host of a ListBox; every caller in this class
            // checks for that.
            get { return ItemsControl.GetItemsOwner(this) as ListBox; }
        }

        /// <summary>
        /// The size of one item including its margin.
        /// </summary>
        protected abstract Size ItemSize { get; }

        /// <summary>
        /// Lines (item heights) scrolled per mouse-wheel step.
        /// </summary>
        protected virtual double MouseWheelLineFactor
        {
            // With the default factor of 1 and an item height of 120, each wheel step scrolls 120
            // pixels.
            get { return 1.0; }
        }

        /// <summary>
        /// The vertical offset as it is shown; the offset is applied at once, so it equals
        /// VerticalOffset.
        /// </summary>
        protected double AnimatedVerticalOffset
        {
            get { return offset.Y; }
        }

        /// <summary>
        /// Index of the item whose container has the keyboard focus; else of the selected item; -1
        /// when there is none.
        /// </summary>
        protected int FocusedItemIndex
        {
            get
            {
                var owner = ItemsOwner;
                if (owner == null)
                {
                    return -1;
                }

                // Walks up from the focused element to the nearest ListBoxItem; focus outside the
                // owner climbs to the root and yields null.
                var focused = Keyboard.FocusedElement as DependencyObject;
                while (focused != null && !(focused is ListBoxItem) && focused != owner)
                {
                    focused = VisualTreeHelper.GetParent(focused);
                }

                var container = focused as ListBoxItem;
                if (container != null)
                {
                    // A container from another generator gives UnsetValue, and the selected index
                    // is used instead.
                    var item = owner.ItemContainerGenerator.ItemFromContainer(container);
                    if (item != DependencyProperty.UnsetValue)
                    {
                        return owner.Items.IndexOf(item);
                    }
                }

                // SelectedIndex is -1 when nothing is selected, which gives the -1 of the summary.
                return owner.SelectedIndex;
            }
        }

        /// <summary>
        /// The result may fall outside the items; the key handler clamps it.
        /// </summary>
        protected abstract int GetTargetIndexForKeyNavigation(Key key);

        /// <summary>
        /// Selects the items in the new rectangle (content coordinates) and deselects those only
        /// in the old one; returns whether the selection changed.
        /// </summary>
        protected abstract bool UpdateSelection(Rect newRectangle, Rect oldRectangle);

        protected virtual void OnIsZoomingChanged()
        {
            InvalidateMeasure();
        }

        /// <summary>
        /// The group of the owner's grouped items that holds the item of the list index. Groups with
        /// fewer than <paramref name="minItemsInGroup"/> items are passed over.
        /// </summary>
        protected ItemGroupInfo GetItemGroupInfo(int itemIndex, int minItemsInGroup)
        {
            var owner = ItemsOwner;
            if (owner == null || owner.Items.Groups == null || itemIndex < 0)
            {
                // No owner, no grouping or a negative index: the -1 and 0 values mark an item in
                // no group.
                return new ItemGroupInfo(-1, -1, 0, -1);
            }

            // List index of the first item of the current group, counting only the groups not
            // passed over.
            int first = 0;
            for (int i = 0; i < owner.Items.Groups.Count; i++)
            {
                var group = owner.Items.Groups[i] as System.Windows.Data.CollectionViewGroup;
                int count = group == null ? 0 : group.ItemCount;
                // Skipped groups add nothing to first. Example: groups of 3, 1 and 4 items with
                // minItemsInGroup 2: index 4 fails 4 < 3, group 1 is skipped, then 4 < 3 + 4 gives
                // group 2, place 1, size 4, first 3.
                if (count < minItemsInGroup)
                {
                    continue;
                }

                if (itemIndex < first + count)
                {
                    return new ItemGroupInfo(i, itemIndex - first, count, first);
                }

                first += count;
            }

            // The index lies past every counted item.
            return new ItemGroupInfo(-1, -1, 0, -1);
        }

        protected void InsertNewContainer(int childIndex, UIElement container)
        {
            // A child index at or past the end appends; otherwise insertion keeps the children in
            // generator order, which CleanUpItems depends on.
            if (childIndex >= InternalChildren.Count)
            {
                AddInternalChild(container);
            }
            else
            {
                InsertInternalChild(childIndex, container);
            }

            // The container is prepared for its item after it joins the children, the same order
            // the grouping items panel's measure uses.
            ItemContainerGenerator.PrepareItemContainer(container);
        }

        /// <summary>
        /// Removes the realized containers of the items outside first..last.
        /// </summary>
        protected void CleanUpItems(int firstVisibleIndex, int lastVisibleIndex)
        {
            var generator = ItemContainerGenerator;
            // Runs backwards so removing child i leaves the positions of lower children valid.
            for (int i = InternalChildren.Count - 1; i >= 0; i--)
            {
                var position = new GeneratorPosition(i, 0);
                int itemIndex = generator.IndexFromGeneratorPosition(position);
                if (itemIndex < firstVisibleIndex || itemIndex > lastVisibleIndex)
                {
                    // Generator and children drop the container together, so the i-th child stays
                    // the i-th realized container.
                    generator.Remove(position, 1);
                    RemoveInternalChildRange(i, 1);
                }
            }
        }

        /// <summary>
        /// Shows the vertical scroll bar only while the content is higher than the viewport.
        /// </summary>
        protected void SetScrollBarVisibility(double viewportHeight)
        {
            if (ScrollOwner != null)
            {
                // Example: extent 900 with viewport 600 shows the bar; extent 600 hides it.
                ScrollOwner.VerticalScrollBarVisibility = ExtentHeight > viewportHeight
                    ? ScrollBarVisibility.Visible
                    : ScrollBarVisibility.Hidden;
            }
        }

        protected void InvalidateScrollInfo()
        {
            if (ScrollOwner != null)
            {
                ScrollOwner.InvalidateScrollInfo();
            }
        }

        /// <summary>
        /// After the children are cleared, a new measure realizes the visible containers again.
        /// </summary>
        protected override void OnClearChildren()
        {
            base.OnClearChildren();
            InvalidateMeasure();
        }

        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            base.OnItemsChanged(sender, args);
            switch (args.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    // For these actions the children at the event's position, ItemUICount of them,
                    // are removed to match the generator; Add and Reset are left to the next
                    // measure.
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;
            }

            InvalidateMeasure();
        }

        private void OnLoaded()
        {
            var owner = ItemsOwner;
            if (owner != null)
            {
                owner.PreviewKeyDown += ItemsOwner_PreviewKeyDown;
                // Only a multiple or extended selection gets the rubber band; a single-selection
                // list gets key navigation alone.
                if (owner.SelectionMode != SelectionMode.Single)
                {
                    if (SelectionRectangle == null)
                    {
                        // A rectangle set from outside is used as it is, without the template.
                        SelectionRectangle = new Elnolin.Sdk.List.SelectionRectangle();
                        SelectionRectangle.DataTemplate = SelectionRectangleTemplate;
                    }

                    // Runs on every load, also for a rectangle kept from an earlier one.
                    SelectionRectangle.Initialize(this);
                    PreviewMouseLeftButtonDown += Self_PreviewMouseLeftButtonDown;
                }
            }
        }

        private void OnUnloaded()
        {
            var owner = ItemsOwner;
            if (owner != null)
            {
                owner.PreviewKeyDown -= ItemsOwner_PreviewKeyDown;
            }

            PreviewMouseLeftButtonDown -= Self_PreviewMouseLeftButtonDown;
            StopScrolling();
        }

        private void Self_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press on empty space (not on an item) starts the rubber band.
            var hit = e.OriginalSource as DependencyObject;
            // A ListBoxItem between the hit element and the panel means the press belongs to an
            // item, which handles it.
            while (hit != null && hit != this)
            {
                if (hit is ListBoxItem)
                {
                    return;
                }

                hit = VisualTreeHelper.GetParent(hit);
            }

            // Without Ctrl or Shift a new band replaces the selection; with either it adds to it.
            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == 0)
            {
                ((Elnolin.Sdk.List.ISelectionRectangleSupport)this).ClearSelection();
            }

            if (SelectionRectangle != null)
            {
                // The press point in panel coordinates goes along with the scroll offset at that
                // moment.
                SelectionRectangle.BeginSelection(e.GetPosition(this), new Vector(0, AnimatedVerticalOffset));
            }
        }

        private void ItemsOwner_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var owner = ItemsOwner;
            // With no items the keys pass on unhandled.
            if (owner == null || owner.Items.Count == 0)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                case Key.PageUp:
                case Key.PageDown:
                    // Clamped to the items: with 10 items a target of 12 becomes 9 and -3 becomes
                    // 0.
                    int target = Math.Max(0, Math.Min(owner.Items.Count - 1, GetTargetIndexForKeyNavigation(e.Key)));
                    owner.SelectedIndex = target;
                    // The container is looked up right after; an item not yet realized has none,
                    // and focus is then not moved.
                    BringIndexIntoView(target);
                    var container = owner.ItemContainerGenerator.ContainerFromIndex(target) as UIElement;
                    if (container != null)
                    {
                        container.Focus();
                    }

                    // Marked handled so the ListBox does not move the selection again.
                    e.Handled = true;
                    break;
            }
        }

        #region IScrollInfo

        /// <summary>
        /// Stored for the ScrollViewer; nothing here reads these flags.
        /// </summary>
        public bool CanHorizontallyScroll { get; set; }

        public bool CanVerticallyScroll { get; set; }

        /// <summary>
        /// Extent and viewport are set by subclasses while measuring; SetVerticalOffset clamps
        /// against them.
        /// </summary>
        public double ExtentWidth { get; protected set; }

        public double ExtentHeight { get; protected set; }

        public double ViewportWidth { get; protected set; }

        public double ViewportHeight { get; protected set; }

        public double HorizontalOffset
        {
            get { return offset.X; }
        }

        public double VerticalOffset
        {
            get { return offset.Y; }
        }

        public ScrollViewer ScrollOwner { get; set; }

        public void LineUp()
        {
            SetVerticalOffset(VerticalOffset - ItemSize.Height);
        }

        public void LineDown()
        {
            SetVerticalOffset(VerticalOffset + ItemSize.Height);
        }

        /// <summary>
        /// Horizontal requests do nothing: the panel scrolls only vertically.
        /// </summary>
        public void LineLeft()
        {
        }

        public void LineRight()
        {
        }

        /// <summary>
        /// Example: at offset 1000 with a viewport of 600 this asks for 400.
        /// </summary>
        public void PageUp()
        {
            SetVerticalOffset(VerticalOffset - ViewportHeight);
        }

        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + ViewportHeight);
        }

        public void PageLeft()
        {
        }

        public void PageRight()
        {
        }

        public void MouseWheelUp()
        {
            SetVerticalOffset(VerticalOffset - ItemSize.Height * MouseWheelLineFactor);
        }

        public void MouseWheelDown()
        {
            SetVerticalOffset(VerticalOffset + ItemSize.Height * MouseWheelLineFactor);
        }

        public void MouseWheelLeft()
        {
        }

        public void MouseWheelRight()
        {
        }

        public void SetHorizontalOffset(double offset)
        {
        }

        /// <summary>
        /// Clamps the offset to the extent and lays out again when it changed.
        /// </summary>
        public void SetVerticalOffset(double offset)
        {
            // Example: extent 2000 and viewport 600 clamp 1500 to 1400 and -50 to 0; an extent
            // smaller than the viewport gives 0.
            double value = Math.Max(0, Math.Min(offset, ExtentHeight - ViewportHeight));
            // A NaN request passes through Min and Max as NaN and ends at 0.
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                value = 0;
            }

            // An unchanged value skips invalidation, so requests already clamped at an end cause
            // no new layout.
            if (value != this.offset.Y)
            {
                this.offset.Y = value;
                InvalidateScrollInfo();
                InvalidateMeasure();
            }
        }

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            var element = visual as UIElement;
            if (element != null && IsAncestorOf(visual))
            {
                // Child top in content coordinates: at offset 500, a child 50 pixels into the
                // panel gives 550.
                var top = visual.TransformToAncestor(this).Transform(new Point(0, 0)).Y + VerticalOffset;
                // A child above the view is scrolled to the top, one below it to the bottom; a
                // visible child leaves the offset as it is, and the rectangle is returned
                // unchanged.
                if (top < VerticalOffset)
                {
                    SetVerticalOffset(top);
                }
                else if (top + element.RenderSize.Height > VerticalOffset + ViewportHeight)
                {
                    SetVerticalOffset(top + element.RenderSize.Height - ViewportHeight);
                }
            }

            return rectangle;
        }

        #endregion

        #region Elnolin.Sdk.List.ISelectionRectangleSupport

        /// <summary>
        /// The rubber band sees the viewport height as its visible height and the panel itself as
        /// its content.
        /// </summary>
        double Elnolin.Sdk.List.ISelectionRectangleSupport.VisibleHeight
        {
            get { return ViewportHeight; }
        }

        FrameworkElement Elnolin.Sdk.List.ISelectionRectangleSupport.Content
        {
            get { return this; }
        }

        /// <summary>
        /// Rectangles come in viewport coordinates and are shifted by the scroll offset before the
        /// subclass hit-tests them; an empty old rectangle is a first update.
        /// </summary>
        bool Elnolin.Sdk.List.ISelectionRectangleSupport.UpdateSelection(Rect newRectangle, Rect oldRectangle)
        {
            // Example: at offset 300, a rectangle at y 20 in the viewport moves to y 320 in the
            // content.
            var delta = new Vector(0, AnimatedVerticalOffset);
            // Rect.Offset throws on an empty rectangle, so a first update leaves the old one
            // empty.
            if (!oldRectangle.IsEmpty)
            {
                oldRectangle.Offset(delta);
            }

            newRectangle.Offset(delta);
            if (UpdateSelection(newRectangle, oldRectangle))
            {
                // A changed selection triggers a new measure of the panel.
                InvalidateMeasure();
                return true;
            }

            return false;
        }

        void Elnolin.Sdk.List.ISelectionRectangleSupport.ClearSelection()
        {
            var owner = ItemsOwner;
            if (owner != null && owner.SelectionMode != SelectionMode.Single)
            {
                // ListBox.UnselectAll throws in single selection mode, hence the check.
                owner.UnselectAll();
            }
        }

        /// <summary>
        /// While the rubber band is dragged beyond the view, scrolls one item height per 100 ms in
        /// its vertical direction.
        /// </summary>
        public void StartScrolling(Vector direction)
        {
            // Example: direction.Y of 5 with item height 120 gives +120; a height below 1 gives 1
            // pixel; direction.Y of 0 gives 0 and stops.
            autoScrollDelta = Math.Sign(direction.Y) * Math.Max(1.0, ItemSize.Height);
            if (autoScrollDelta == 0)
            {
                StopScrolling();
                return;
            }

            if (autoScrollTimer == null)
            {
                // Each tick goes through SetVerticalOffset, so auto-scroll halts at either end of
                // the extent while the timer runs.
                autoScrollTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(100), DispatcherPriority.Input, (s, e) => SetVerticalOffset(VerticalOffset + autoScrollDelta), Dispatcher);
            }

            autoScrollTimer.Start();
        }

        public void StopScrolling()
        {
            // The timer is kept for the next StartScrolling.
            if (autoScrollTimer != null)
            {
                autoScrollTimer.Stop();
            }
        }

        #endregion
    }
}
