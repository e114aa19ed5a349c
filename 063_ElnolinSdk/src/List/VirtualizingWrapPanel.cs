/*
 * Lays out the owner's items in equal-size cells that wrap into rows, and creates, reuses and
 * hides ListBoxItem containers so only rows inside the viewport hold bound containers.
 * MeasureOverride works out the items per row from the available width and updates the extent and
 * viewport. It applies any pending top position or zoom target, then places containers through
 * Canvas.Left and Canvas.Top, which ArrangeOverride reads back. The top item, the focus and the
 * range-selection anchor are each kept as an index plus the item object, so
 * OnItemsCollectionChanged can remap them. The MoveFocus methods change only focusedIndex, and
 * DidNavigationFinished then selects the item and scrolls to it. Selection also follows clicks,
 * Space, modifier keys and a dragged rectangle in UpdateSelection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Library.Extensions;
using Ellemex.MediaHub.Enums;
using Ellemex.MediaHub.Ex;
using Ellemex.MediaHub.Sdk;
using Elnolin.Sdk.List.Events;

namespace Elnolin.Sdk.List
{
    public class VirtualizingWrapPanel : VirtualizingListBoxItemsPanel
    {
        #region Private Field

        /// <summary>
        /// Column count. MeasureOverride recomputes it as the floor of the available width over the
        /// item width, with a minimum of 1. Every row calculation divides by it, so it must never
        /// be 0.
        /// </summary>
        private int _itemsPreRow = 1;

        #endregion Private Field

        /// <summary>
        /// Number of containers placed during the last measure. IndexFromGeneratorPosition clamps
        /// to it.
        /// </summary>
        private int _visibleItemsCount;
        /// <summary>
        /// The focused item as an index for grid arithmetic. -1 or any out-of-range value means no
        /// usable focus.
        /// </summary>
        private int focusedIndex;
        /// <summary>
        /// The focused item object. After a Reset its new index is found by looking this object up.
        /// </summary>
        private object focusedObject;
        /// <summary>
        /// Item that was at the top-left when last measured. After a Reset it is used to find the
        /// new top index.
        /// </summary>
        private object topObject;
        /// <summary>
        /// Start of a Shift range selection, kept as an object and an index like the focus. -1
        /// means no anchor.
        /// </summary>
        private object extendedSelectionAnchorObject;
        private int extendedSelectionAnchor = -1;

        /// <summary>
        /// Index that should appear in the top row. When it differs from _topPostion, the next
        /// MeasureOverride scrolls to bring that row to the top and then sets both to the same
        /// value.
        /// </summary>
        private int _lastTopPosition = -1;
        private int _topPostion = -1;

        #region Public Properties

        /// <summary>
        /// With no owner an empty list is returned, so callers need no null check.
        /// </summary>
        public override IList Items
        {
            get
            {
                if (ItemsOwner == null)
                    return new List<object>();
                return ItemsOwner.Items.ToList();
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Maps a stored index through one collection change and returns the new index, or -1 when
        /// a Reset loses the item. Add shifts indexes at or after the insertion point. Remove goes
        /// through the base helper CalcCurrentPos. Replace requires equal old and new start
        /// indexes. Reset cannot map by position, so it searches for the tracked object. Move
        /// throws.
        /// </summary>
        private int AdjustItemIndex(object sender, NotifyCollectionChangedEventArgs e, int index, object itemAtIndex)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Example: index 5 with 2 items added at 3 becomes 7. An index before the
                    // insertion point is unchanged.
                    if (e.NewStartingIndex <= index)
                    {
                        index += e.NewItems.Count;
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    // Any Move notification therefore throws out of OnItemsCollectionChanged.
                    throw new InvalidOperationException("not support at this time!!!!!");
                case NotifyCollectionChangedAction.Remove:
                    index = CalcCurrentPos(sender, index, e.OldStartingIndex, e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldStartingIndex != e.NewStartingIndex)
                        throw new InvalidOperationException("OldStartingIndex should be equals to NewStartingIndex!!!!!");
                    if (e.OldStartingIndex <= index)
                    {
                        // When the new items are at least as many as the old, the index moves by
                        // the difference. Example: 1 item replaced by 3 at index 2 turns index 6
                        // into 8. An equal count leaves the index as it is.
                        if (e.NewItems.Count >= e.OldItems.Count)
                        {
                            index += e.NewItems.Count - e.OldItems.Count;
                        }
                        else
                        {
                            // When fewer items come back, the change is handled as a removal of
                            // the old items followed by an insertion of the new ones at the same
                            // start.
                            index = CalcCurrentPos(sender, index, e.OldStartingIndex, e.OldItems);
                            if (e.NewStartingIndex <= index)
                            {
                                index += e.NewItems.Count;
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    
                    // With no object to search for, -1 is returned so the caller clears its
                    // tracking.
                    if (itemAtIndex == null)
                    {
                        index = -1;
                        break;
                    }
                    index = ItemsOwner.Items.IndexOf(itemAtIndex);
                    break;
            }
            return index;
        }
        

        /// <summary>
        /// Remaps the top, anchor and focus positions in that order, then removes selection for
        /// items that left the collection. A lost top position becomes 0 for both the target and
        /// the applied value, so the next measure does not treat it as a pending jump.
        /// </summary>
        protected override void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            base.OnItemsCollectionChanged(sender, e);
            _lastTopPosition = AdjustItemIndex(sender, e, _lastTopPosition, topObject);
            if(_lastTopPosition < 0)
            {
                _lastTopPosition = 0;
                _topPostion = 0;
                topObject = null;
            }

            extendedSelectionAnchor = AdjustItemIndex(sender, e, extendedSelectionAnchor, extendedSelectionAnchorObject);
            if (extendedSelectionAnchor < 0)
            {
                extendedSelectionAnchorObject = null;
            }

            focusedIndex = AdjustItemIndex(sender, e, focusedIndex, focusedObject);
            if (focusedIndex < 0)
            {
                focusedObject = null;
            }
            if (ItemsOwner != null)
            {
                // Only Remove and Reset affect selection. A Remove unselects the removed items,
                // and a Reset rebuilds selection against the new item set.
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Remove:
                        ItemsOwner.RemoveSelectedItems(e.OldItems);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        ItemsOwner.ResetSelectionInternal(ItemsOwner.Items);
                        break;
                }
            }
        }

        protected override void OnUnloaded()
        {
            // Unhooks and clears every container, keeping only FocusProxy.
            StopItemsRendering();
            base.OnUnloaded();
        }

        /// <summary>
        /// Scroll info is invalidated only when the extent really changes, which avoids extra
        /// scroll-owner updates during every measure.
        /// </summary>
        protected override Size UpdateExtentSize(Size size)
        {
            var extendSize = this.GetExtentSize(size);
            if (extendSize.Width != this.ExtentWidth || extendSize.Height != this.ExtentHeight)
            {
                this.ExtentWidth = extendSize.Width;
                this.ExtentHeight = extendSize.Height;
                this.InvalidateScrollInfo();
            }
            return extendSize;
        }

        /// <summary>
        /// Example: a 100x80 cell, 3 per row and 10 items give a width of 300 and a height of 80 *
        /// ceil(10/3) = 320. With no owner the count defaults to 1, giving one row.
        /// </summary>
        private Size GetExtentSize(Size itemSize)
        {
            var itemsControl = ItemsOwner;
            var itemCount = 1;
            if (itemsControl != null)
            {
                var items = itemsControl.Items;
                if (items != null) itemCount = items.Count;
            }

            return new Size
            {
                Width = _itemsPreRow * itemSize.Width,
                Height = itemSize.Height * Math.Ceiling((double)itemCount / _itemsPreRow)
            };
        }

        /// <summary>
        /// Handlers are removed before the children are cleared so discarded containers no longer
        /// call back into the panel. FocusProxy is added again because Clear removes it too, and it
        /// is the focus target when no container exists.
        /// </summary>
        private void StopItemsRendering()
        {
            foreach (var child in InternalChildren.OfType<ListBoxItem>())
            {
                child.MouseDown -= listItem_MouseDown;
                child.KeyDown -= listItem_KeyDown;
                child.GotFocus -= listItem_GotFocus;
                child.DataContext = null;
            }

            InternalChildren.Clear();
            InternalChildren.Add(FocusProxy);
        }
        /// <summary>
        /// Holds the size returned by the base measure in the latest MeasureOverride.
        /// </summary>
        Size AvailableSize;
        /// <summary>
        /// The order matters: the column count must be known before the extent, the extent before
        /// the viewport, and the scroll offset must be set before the first visible index is read
        /// from VerticalOffset.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            availableSize = base.MeasureOverride(availableSize);
            AvailableSize = availableSize;
            var itemsControl = ItemsOwner;
            var size = ItemSize;
            // An unbounded item width is replaced by the available width so the cell width used
            // for the extent and placement is finite.
            if (Double.IsInfinity(size.Width))
            {
                size.Width = Math.Min(size.Width, availableSize.Width);
            }
            // Example: an available width of 530 with 100-wide items gives floor(5.3) = 5 per row.
            this._itemsPreRow = (int)Math.Max(1, Math.Floor(availableSize.Width / size.Width));

            var extendSize = UpdateExtentSize(size);
            // The viewport is the smaller of the content extent and the available space in each
            // direction.
            var viewWidth = Math.Min(this.ExtentWidth, availableSize.Width);
            var viewHeight = Math.Min(this.ExtentHeight, availableSize.Height);
            if (viewWidth != this.ViewportWidth || viewHeight != this.ViewportHeight)
            {
                this.BeginInvalidateScroll();
                this.ViewportWidth = viewWidth;
                this.ViewportHeight = viewHeight;
                this.InvalidateScrollInfo();
            }


            ItemCollection items = ItemsOwner.Items;
            var itemsCount = items.Count;

            // While zooming, the row holding zoomingIndex is kept at the top. Integer division
            // gives the row: index 7 with 3 per row and height 80 is row 2, so the offset is 160.
            if (zoomingIndex >= 0)
            {
                double zoomY = zoomingIndex / _itemsPreRow * size.Height;
                this.SetVerticalOffset(zoomY);
            }
            else if (_topPostion != _lastTopPosition)
            {
                // A pending top index is clamped to a valid item and applied without animation.
                // The part-row remainder of the current offset is kept. Example: offset 250 and
                // height 80 give rest 10, and pos 9 with 3 per row is row 3, so the new offset is
                // 240 + 10 = 250.
                int pos = Math.Max(0, Math.Min(_lastTopPosition, itemsCount - 1));
                bool jump = this.UseScrollAnimation;
                this.UseScrollAnimation = false;

                double rest = (this.VerticalOffset % size.Height);
                double vo = (pos / _itemsPreRow) * size.Height + rest;
                this.SetVerticalOffset(vo);
                this.SetHorizontalOffset(this.HorizontalOffset);
                // Restores the animation setting that was in place before the jump.
                this.UseScrollAnimation = jump;
            }


            // 如果元素一个都没有，就把panel里的子控件回收
            if (itemsCount == 0)
            {
                // With no items all tracking is cleared and a zero size is returned.
                topObject = null;
                _lastTopPosition = -1;
                _topPostion = -1;
                focusedIndex = -1;
                _visibleItemsCount = 0;

                // Read before StopItemsRendering, because removing the focused child takes
                // keyboard focus out of the panel.
                bool isKeyboardFocus = IsKeyboardFocusWithin;
                StopItemsRendering();

                // 如果焦点原来在某个子元素里面，那么当子元素都抛弃了，焦点就不见了，需要把焦点设到panel上
                if (isKeyboardFocus)
                {
                    FocusProxy.Focus();
                }
                SetScrollBarVisibility(availableSize.Height);
                return new Size();
            }

            // 计算显示范围的起始index，里面会考虑到item的大小
            var offset = this.VerticalOffset;
            // First index of the row at the current offset. Example: offset 250, height 80 and 3
            // per row give floor(3.125) = 3, so index 9. Setting _topPostion to the same value
            // clears any pending jump.
            _lastTopPosition = ((int)Math.Floor(offset / size.Height)) * _itemsPreRow;
            // Min keeps the lookup in range when the offset lies past the last row.
            topObject = items[Math.Min(_lastTopPosition, itemsCount - 1)];
            _topPostion = _lastTopPosition;

            // Containers from the previous pass. Each reused container is removed from this list,
            // and whatever remains after the loop is hidden.
            List<ListBoxItem> recycleList = InternalChildren.OfType<ListBoxItem>().ToList();
            var alternationCount = itemsControl.AlternationCount;

            // The container that holds keyboard focus, or FocusProxy. The loop skips refocusing
            // it.
            DependencyObject parentItem = null;
            if (IsKeyboardFocusWithin)
            {
                var focused = Keyboard.FocusedElement as DependencyObject;
                if (focused == FocusProxy)
                {
                    parentItem = focused;
                }
                else
                {
                    parentItem = (Keyboard.FocusedElement as DependencyObject).TryFindAncestor<ListBoxItem>();
                }
            }

            _visibleItemsCount = 0;
            var left = -this.AnimatedHorizontalOffset;

            // 初始化寄存变量
            double targetOffset = Math.Floor(AnimatedVerticalOffset / size.Height) * _itemsPreRow;
            // Placement follows AnimatedVerticalOffset, the in-flight scroll value, so drawing
            // tracks the animation. top is the negative shift of a partly hidden first row.
            // Example: an animated offset of 250 with height 80 and 3 per row starts at index 9
            // with top = 240 - 250 = -10.
            var top = (targetOffset / _itemsPreRow) * size.Height - AnimatedVerticalOffset;

            foreach (var item in items.OfType<object>().Skip((int)targetOffset))
            {
                // 显示满了就停止
                if (top >= ViewportHeight)
                {
                    break;
                }

                // 遍历所有item开始
                // 计算item的top, left

                // 找最近回收的item使用
                var element = recycleList.Recycle(item);
                // A container already bound to this item is reused first, so its DataContext stays
                // unchanged. Otherwise an unbound container is taken. Only when none exists is a
                // new one created and its handlers hooked.
                if (element == null)
                {
                    // 找不到的话尝试创建
                    element = recycleList.Recycle(null);
                    if (element == null)
                    {
                        element = new ListBoxItem { Style = itemsControl.ItemContainerStyle, Content = itemsControl.ItemTemplate.LoadContent() };
                        InternalChildren.Add(element);
                        element.MouseDown += listItem_MouseDown;
                        element.KeyDown += listItem_KeyDown;
                        element.GotFocus += listItem_GotFocus;
                    }
                    
                    element.DataContext = item;
                }
                element.Visibility = Visibility.Visible;

                element.SetValue(Canvas.LeftProperty, left);
                element.SetValue(Canvas.TopProperty, top);
                element.Width = size.Width;
                element.Height = size.Height;
                // Selection state is copied onto the container on every measure, which is how
                // selection changes reach the screen after BeginInvalidateMeasure.
                element.IsSelected = itemsControl.IsItemSelected(item);
                if (alternationCount > 0)
                {
                    // The alternation index comes from the item's absolute index, so the striping
                    // does not shift as rows scroll.
                    ListBox.SetAlternationIndex(element, (int)targetOffset % alternationCount);
                }
                element.Measure(size);

                // GotFocus is detached around Focus() so listItem_GotFocus does not run
                // ScrollIntoView and change the offset in the middle of a measure.
                if (targetOffset == focusedIndex && !element.IsFocused && IsKeyboardFocusWithin && parentItem != element)
                {
                    element.GotFocus -= listItem_GotFocus;
                    element.Focus();
                    element.GotFocus += listItem_GotFocus;
                }
                left += size.Width;
                // Wrapping is decided by the viewport width, and left restarts at the horizontal
                // scroll shift.
                if (left >= this.ViewportWidth)
                {
                    left = -this.AnimatedHorizontalOffset;
                    top += size.Height;
                }
                _visibleItemsCount++;

                targetOffset++;
            }

            // 没有用的itme回收，一般数据user滚动屏幕
            foreach (ListBoxItem recycleElement in recycleList)
            {
                // Leftover containers are hidden and unbound so a later pass can take them through
                // Recycle(null). If one holds focus, focus moves to FocusProxy first so it is not
                // lost on a collapsed element.
                if (recycleElement.IsFocused && IsKeyboardFocusWithin)
                {
                    FocusProxy.Focus();
                }
                recycleElement.Visibility = Visibility.Collapsed;
                recycleElement.DataContext = null;
            }
            SetScrollBarVisibility(availableSize.Height);
            return extendSize;
        }

        /// <summary>
        /// Each container is arranged at the Canvas.Left and Canvas.Top values written during
        /// measure, at its desired size. Collapsed containers are included.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            base.ArrangeOverride(finalSize);
            foreach (ListBoxItem element in InternalChildren.OfType<ListBoxItem>())
            {
                var elementRect = new Rect(Canvas.GetLeft(element), Canvas.GetTop(element), element.DesiredSize.Width, element.DesiredSize.Height);
                element.Arrange(elementRect);
            }
            return finalSize;
        }

        private void listItem_KeyDown(object sender, KeyEventArgs e)
        {
            // Space selects with the current modifier keys and stops further handling of the key.
            if (e.Key == Key.Space)
            {
                SelectItem((ListBoxItem)sender);
                e.Handled = true;
            }
        }

        private void listItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A left click always selects. A right click on an already selected item leaves the
            // selection unchanged; on any other item it selects.
            if (e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right)
            {
                var listItem = (ListBoxItem)sender;
                if (e.ChangedButton != MouseButton.Right || !listItem.IsSelected)
                {
                    SelectItem(listItem);
                }
                e.Handled = true;
            }
        }

        private void listItem_GotFocus(object sender, RoutedEventArgs e)
        {
            // Keeps the focus pair in step with the container that received focus. If its item is
            // no longer in the collection, the index becomes -1.
            var itemSource = this.ItemsOwner.Items;
            var item = (ListBoxItem)sender;
            this.focusedIndex = itemSource.IndexOf(item.DataContext);
            this.focusedObject = item.DataContext;
            this.ScrollIntoView(this.focusedIndex);
        }
        #endregion Private Methods
        #region QuickDragSelect Support

        /// <summary>
        /// Turns a position counted from the top visible item into an item index, clamped to the
        /// last placed container. Example: top 9, 12 visible, 100 items and position 20 give
        /// min(29, 20, 108) = 20.
        /// </summary>
        public override int IndexFromGeneratorPosition(int position)
        {
            if (ItemsOwner == null) return -1;
            var startItemIndex = Math.Max(0, _lastTopPosition);
            return Math.Min(Math.Min(startItemIndex + position, startItemIndex + this._visibleItemsCount - 1), startItemIndex + ItemsOwner.Items.Count - 1);
        }

        #endregion QuickDragSelect Support

        /// <summary>
        /// Item to hold at the top while zooming. -1 when not zooming.
        /// </summary>
        private int zoomingIndex = -1;

        public override void OnIsZoomingChanged()
        {
            base.OnIsZoomingChanged();
            // Picked once when zooming starts, from the offset and ItemSize at that moment.
            zoomingIndex = this.IsZooming ? this.GetZoomItemIndex(this.ItemSize) : -1;
        }

        /// <summary>
        /// Returns the first selected item among the rows in view, or else the first item of the
        /// first row in view. Ceiling on the top edge skips a partly hidden row. Example: offset
        /// 100, height 80, viewport 400 and 3 per row give rows 2 to 7, so indexes 6 to 20, each
        /// clamped to the last item.
        /// </summary>
        private int GetZoomItemIndex(Size itemSize)
        {
            var itemsControl = this.ItemsOwner;
            if (itemsControl == null)
            {
                return -1;
            }

            var itemSource = itemsControl.Items;
            if (itemSource == null)
            {
                return -1;
            }

            var totalCount = itemsControl.Items.Count;
            if (totalCount == 0)
            {
                return -1;
            }

            var height = itemSize.Height;

            var startPos = Math.Max(0, (int)Math.Ceiling(this.VerticalOffset / height));
            int startIndex, endIndex;
            var endPos = Math.Max(0, (int)Math.Ceiling((this.ViewportHeight + this.VerticalOffset) / height));

            int itemsPerRow = _itemsPreRow;

            // Prefer selected item
            startIndex = Math.Min(startPos * itemsPerRow, totalCount - 1);
            endIndex = Math.Min(endPos * itemsPerRow - 1, totalCount - 1);
            for (int i = startIndex; i <= endIndex; i++)
            {
                if (itemsControl.SelectedItems.Contains(itemSource[i]))
                {
                    return i;
                }
            }

            return startIndex;
        }

        #region Scroll/Focus

        /// <summary>
        /// Returns true when the view scrolled, or when only the focus changed and a measure was
        /// queued so the container gets focused. An index at or past the count returns false. The
        /// owner's FocusedItemIndex is always set on the other paths.
        /// </summary>
        public override bool ScrollFocusToIndex(int index)
        {
            var itemsControl = ItemsOwner;
            var itemSource = itemsControl.Items;

            if (index >= itemSource.Count)
            {
                return false;
            }

            var scrolled = ScrollIntoView(index);
            if (focusedIndex != index)
            {
                this.focusedObject = itemsControl.Items[index];
                this.focusedIndex = index;
                if (!scrolled)
                {
                    scrolled = true;
                    BeginInvalidateMeasure();
                }
            }
            itemsControl.FocusedItemIndex = index;
            return scrolled;
        }

        /// <summary>
        /// Works like ScrollFocusToIndex but starts from an item. It returns false for an empty
        /// collection or an item that is not found.
        /// </summary>
        public override bool ScrollFocusToItem(Object item)
        {
            var itemsControl = ItemsOwner;
            if(itemsControl?.Items == null || itemsControl.Items.Count == 0)
            {
                return false;
            }
            var index = itemsControl.Items.IndexOf(item);

            if (index < 0)
            {
                return false;
            }

            var scrolled = ScrollIntoView(index);
            if (focusedIndex != index)
            {
                this.focusedObject = item;
                this.focusedIndex = index;
                if (!scrolled)
                {
                    scrolled = true;
                    BeginInvalidateMeasure();
                }
            }
            itemsControl.FocusedItemIndex = index;
            return scrolled;
        }

        /// <summary>
        /// Before any layout, with ViewportHeight 0, the index is stored as the pending top and
        /// _topPostion is set to -1 so the next measure jumps there. Otherwise the row's top y is
        /// computed and the view scrolls only when the row lies outside it. Example: index 10, 3
        /// per row, height 80 gives y = 240; with viewport 200 at offset 0 the offset becomes 120.
        /// </summary>
        public override bool ScrollIntoView(int index)
        {
            var itemsControl = ItemsOwner;
            if (itemsControl != null)
            {
                var itemSource = itemsControl.Items;
                if (itemSource != null && itemSource.Count == 0)
                {
                    return false;
                }
            }
            
            if (ViewportHeight == 0)
            {
                _lastTopPosition = index;
                _topPostion = -1;
                return true;
            }
            var size = new Size(this.ViewportWidth, this.ViewportHeight);

            var iSize = this.ItemSize;

            var y = index / _itemsPreRow * iSize.Height;
            if (y < this.VerticalOffset)
            {
                // Clears any pending jump so the next MeasureOverride keeps the offset set here.
                _lastTopPosition = _topPostion;
                return SetVerticalOffset(y);
            }

            if (y + iSize.Height > this.VerticalOffset + size.Height)
            {
                _lastTopPosition = _topPostion;
                return SetVerticalOffset(y + iSize.Height - size.Height);
            }

            return false;
        }

        /// <summary>
        /// Moves up one row, and only from below the first row.
        /// </summary>
        protected override bool MoveFocusUp()
        {
            if (focusedIndex >= _itemsPreRow)
            {
                this.focusedIndex -= _itemsPreRow;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unset focus counts as 0. A full row below moves the focus straight down. Otherwise, from
        /// any row above the last, focus moves to the last item. Example: 10 items, 3 per row,
        /// index 8: 11 is past the end, row 2 is before the last row 3, so focus moves to 9.
        /// </summary>
        protected override bool MoveFocusDown()
        {
            var itemCount = ItemsOwner.Items.Count;
            var index = Math.Max(focusedIndex, 0);
            if (index + _itemsPreRow < itemCount)
            {
                this.focusedIndex = index + _itemsPreRow;
                return true;
            }

            var row = (itemCount + _itemsPreRow - 1) / _itemsPreRow;
            if (index / _itemsPreRow < row - 1)
            {
                this.focusedIndex = itemCount - 1;
                return true;
            }

            return false;
        }

        /// <summary>
        /// No move from index 0 or from an unset focus.
        /// </summary>
        protected override bool MoveFocusLeft()
        {
            if (focusedIndex > 0)
            {
                this.focusedIndex--;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unset focus counts as index 0 before stepping right.
        /// </summary>
        protected override bool MoveFocusRight()
        {
            var index = Math.Max(0, focusedIndex);
            if (index < ItemsOwner.Items.Count - 1)
            {
                this.focusedIndex = index + 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// No move from the last item or the last row. A page is the number of rows in the
        /// viewport, capped at 2. Example: viewport 400 and height 80 give ceil(5) = 5, capped to
        /// 2, so 6 items with 3 per row, clamped to the last item.
        /// </summary>
        protected override bool MoveFocusPageDown()
        {
            var itemCount = ItemsOwner.Items.Count;
            if (this.focusedIndex == itemCount - 1)
            {
                return false;
            }

            var row = (itemCount + _itemsPreRow - 1) / _itemsPreRow;
            if (this.focusedIndex / _itemsPreRow == row - 1)
            {
                return false;
            }

            var iSize = this.ItemSize;
            var paging = Math.Min(2, (int)Math.Ceiling(this.ViewportHeight / iSize.Height));

            this.focusedIndex = Math.Min(itemCount - 1, this.focusedIndex + paging * _itemsPreRow);

            return true;
        }

        /// <summary>
        /// Moves up by the same capped page and stops at 0.
        /// </summary>
        protected override bool MoveFocusPageUp()
        {
            if (this.focusedIndex <= 0)
            {
                return false;
            }
            var iSize = this.ItemSize;
            var paging = Math.Min(2, (int)Math.Ceiling(this.ViewportHeight / iSize.Height));

            this.focusedIndex = Math.Max(0, this.focusedIndex - paging * _itemsPreRow);
            return true;
        }
        protected override bool MoveFocusHome()
        {
            if (this.focusedIndex <= 0)
            {
                return false;
            }
            this.focusedIndex = 0;
            return true;
        }
        protected override bool MoveFocusEnd()
        {
            var itemCount = ItemsOwner.Items.Count;
            
            if (this.focusedIndex == itemCount - 1)
            {
                return false;
            }
            this.focusedIndex = itemCount - 1;
            return true;
        }

        /// <summary>
        /// Runs after a MoveFocus step. An out-of-range index clears focusedObject. Otherwise the
        /// owner's focused index is set, the item is selected with the current modifiers, and it is
        /// scrolled into view.
        /// </summary>
        protected override void DidNavigationFinished()
        {

            var itemsControl = ItemsOwner;
            var itemSource = itemsControl.Items;

            if (this.focusedIndex < 0 || this.focusedIndex >= itemSource.Count)
            {
                this.focusedObject = null;
                return;
            }
            itemsControl.FocusedItemIndex = focusedIndex;
            this.focusedObject = itemSource[this.focusedIndex];
            this.SelectItem(this.focusedObject);
            this.ScrollIntoView(this.focusedIndex);
        }

        #endregion Scroll/Focus

        #region Selection

        /// <summary>
        /// Focusing first raises listItem_GotFocus, which updates focusedIndex before the selection
        /// logic reads it for Shift ranges. The measure request refreshes IsSelected on every
        /// container.
        /// </summary>
        private void SelectItem(ListBoxItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            item.Focus();
            SelectItem(item.DataContext);
            this.BeginInvalidateMeasure();
        }

        private void SelectItem(object item)
        {
            var itemsControl = ItemsOwner;
            if (itemsControl == null)
            {
                return;
            }

            // Matches exact modifier sets, so a combination such as Alt falls to the default
            // branch.
            switch (Keyboard.Modifiers)
            {
                case ModifierKeys.Shift:
                    // We don't want Shift + Click Selection.
                    // Hence, Clear Selection & Do Shift+(Mouse LeftButton)+Click/Ctrl logic.
                    itemsControl.ClearSelection();
                    ExtendSelectionToFocusedItem();
                    break;
                // Ctrl alone without a pressed left button or Space leaves the selection
                // untouched, so Ctrl with navigation keys only moves the focus.
                case ModifierKeys.Control:
                    // CTRL Pressed?
                    if (Mouse.LeftButton == MouseButtonState.Pressed || Keyboard.IsKeyDown(Key.Space))
                    {
                        // Mouse button pressed or space bar, is CTRL is to be considered
                        this.UpdateExtendedSelectionAnchor();
                        // A Ctrl click toggles the item, and the anchor moves to the focused item
                        // either way.
                        if (itemsControl.IsItemSelected(item))
                        {
                            itemsControl.UnselectItemInternal(item);
                            return;
                        }

                        itemsControl.SelectItemInternal(item);
                    }

                    break;
                case (ModifierKeys.Control | ModifierKeys.Shift):
                    // Control+Shift should be treated just like Shift--extend from anchor, clearing all selection
                    // The only difference is that we don't clear the selection
                    ExtendSelectionToFocusedItem();
                    break;
                // Plain selection replaces the whole selection and starts a new anchor.
                default:
                    itemsControl.ClearSelection();
                    this.UpdateExtendedSelectionAnchor();
                    itemsControl.SelectItemInternal(item);
                    break;
            }
        }

        private void UpdateExtendedSelectionAnchor()
        {
            this.extendedSelectionAnchor = this.focusedIndex;
            this.extendedSelectionAnchorObject = this.focusedObject;
        }

        /// <summary>
        /// Selects every item from the anchor to the focus, both included, in collection order,
        /// without unselecting anything. With no anchor, the focus becomes the anchor and a single
        /// item is selected. Example: anchor 2 and focus 6 select items 2 to 6.
        /// </summary>
        private void ExtendSelectionToFocusedItem()
        {
            var itemsControl = ItemsOwner;
            var itemSource = itemsControl.Items;

            if (this.focusedIndex < 0 || this.focusedIndex >= itemSource.Count)
            {
                return;
            }

            if (this.extendedSelectionAnchor < 0)
            {
                this.UpdateExtendedSelectionAnchor();
            }
            var min = Math.Min(this.focusedIndex, this.extendedSelectionAnchor);
            var max = Math.Max(this.focusedIndex, this.extendedSelectionAnchor);
            foreach (var item in itemSource.OfType<object>().Skip(min).Take(max - min + 1).ToList())
            {
                itemsControl.SelectItemInternal(item);
            }
        }

        /// <summary>
        /// Rubber-band selection. Items are walked in grid order, each cell offset by the panel
        /// margin and shrunk by the first child's margin. Only items whose overlap differs between
        /// the old and new rectangles change: entering selects, leaving unselects. Returns whether
        /// anything changed, and does nothing when neither rectangle touches the content area.
        /// </summary>
        protected override bool UpdateSelection(Rect newRectangle, Rect oldRectangle)
        {
            var selectionChanged = false;
            var itemsControl = ItemsOwner;
            if (itemsControl.Items.Count == 0)
            {
                return selectionChanged;
            }
            var margin = new Thickness();
            if (Children.Count > 0)
            {
                if (Children[0] is FrameworkElement element)
                {
                    margin = element.Margin;
                }
            }

            var contentSize = ItemSize;

            var extentSize = this.GetExtentSize(contentSize);
            var contentArea = new Rect(0, 0, extentSize.Width, extentSize.Height);
            contentArea.Offset(this.Margin.Left, this.Margin.Top);

            if (contentArea.IntersectsWith(newRectangle) || contentArea.IntersectsWith(oldRectangle))
            {
                using (var enumerator = itemsControl.Items.GetEnumerator())
                {
                    int i = 0;
                    var rectangle = new Rect((new Point(this.Margin.Left, this.Margin.Top)), contentSize);
                    while (enumerator.MoveNext())
                    {
                        var itemArea = new Rect(new Point(rectangle.X + margin.Left, rectangle.Y + margin.Top), new Size(rectangle.Width - (margin.Left + margin.Right), rectangle.Height - (margin.Top + margin.Bottom)));
                        var isInNewRect = itemArea.IntersectsWith(newRectangle);
                        var isInOldRect = itemArea.IntersectsWith(oldRectangle);
                        if (isInNewRect != isInOldRect)
                        {
                            var item = enumerator.Current;
                            if (isInNewRect)
                            {
                                if (!itemsControl.IsItemSelected(item))
                                {
                                    itemsControl.SelectItemInternal(item);
                                    selectionChanged = true;
                                }
                            }
                            else
                            {
                                if (itemsControl.IsItemSelected(item))
                                {
                                    itemsControl.UnselectItemInternal(item);
                                    selectionChanged = true;
                                }
                            }
                        }
                        rectangle.X += contentSize.Width;
                        // The next row starts once X reaches the extent width, matching the column
                        // count used for layout.
                        if (rectangle.X >= extentSize.Width)
                        {
                            rectangle.Y += contentSize.Height;
                            rectangle.X = this.Margin.Left;
                        }
                        i++;
                    }
                }
            }
            return selectionChanged;
        }

        #endregion Selection
    }

    /// <summary>
    /// Finds the first element whose DataContext is the same object by reference and removes it
    /// from the list, so it is neither reused twice nor hidden afterwards. Passing null matches
    /// unbound elements.
    /// </summary>
    internal static class LocalExtensions
    {
        public static T Recycle<T>(this IList<T> collection, Object item) where T : FrameworkElement
        {
            T itemToReturn = collection.FirstOrDefault(i => i.DataContext == item);
            if (itemToReturn != null)
            {
                collection.Remove(itemToReturn);
            }
            return itemToReturn;
        }
    }
}
