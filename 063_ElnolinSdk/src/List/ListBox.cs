/*
 * A WPF control that shows its items through a virtualizing panel held in its own scroll viewer,
 * and keeps the selection that the panel's containers display. Setting ItemsSource feeds Items.
 * Setting ItemsPanel makes the panel the scroll viewer's content and the list its ItemsOwner, and
 * the panel builds containers from the templates and styles held here. Every selection change
 * edits the selectedItems list, which may be a caller's collection. Each call that alters it
 * pushes IsSelected to the realized containers through UpdateContainers and then raises
 * SelectionChanged once. The scroll viewer is the list's only visual and logical child and fills
 * the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Elnolin.Sdk.List
{
    /// <summary>
    /// The SDK's list: its items (an <see cref="ItemCollection"/> over ItemsSource, grouped when the
    /// source view groups) are laid out and realized by a <see cref="VirtualizingListBoxItemsPanel"/>
    /// (ItemsPanel) inside a scroll viewer; the list keeps the selection, the focused item and the
    /// templates and styles the panel builds its containers from.
    /// </summary>
    public class ListBox : Control
    {
        /// <summary>
        /// Every new source, null included, goes straight into Items. The selection is not trimmed
        /// here; ResetSelectionInternal does that when it is called.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(ListBox),
            new FrameworkPropertyMetadata(null, (d, e) => ((ListBox)d).Items.SetItemsSource((IEnumerable)e.NewValue)));

        /// <summary>
        /// Both the old and the new panel go to OnItemsPanelChanged, which keeps at most one panel
        /// owned by this list.
        /// </summary>
        public static readonly DependencyProperty ItemsPanelProperty = DependencyProperty.Register(
            "ItemsPanel", typeof(VirtualizingListBoxItemsPanel), typeof(ListBox),
            new FrameworkPropertyMetadata(null, (d, e) => ((ListBox)d).OnItemsPanelChanged((VirtualizingListBoxItemsPanel)e.OldValue, (VirtualizingListBoxItemsPanel)e.NewValue)));

        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register(
            "ItemTemplate", typeof(DataTemplate), typeof(ListBox));

        public static readonly DependencyProperty ItemContainerStyleProperty = DependencyProperty.Register(
            "ItemContainerStyle", typeof(Style), typeof(ListBox));

        public static readonly DependencyProperty GroupStyleProperty = DependencyProperty.Register(
            "GroupStyle", typeof(Style), typeof(ListBox));

        public static readonly DependencyProperty GroupHeaderItemTemplateProperty = DependencyProperty.Register(
            "GroupHeaderItemTemplate", typeof(DataTemplate), typeof(ListBox));

        public static readonly DependencyProperty AlternationCountProperty = DependencyProperty.Register(
            "AlternationCount", typeof(int), typeof(ListBox), new FrameworkPropertyMetadata(0));

        /// <summary>
        /// Extended by default. In this class only Single is acted on, by SelectItemInternal and
        /// SelectAll.
        /// </summary>
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(
            "SelectionMode", typeof(SelectionMode), typeof(ListBox), new FrameworkPropertyMetadata(SelectionMode.Extended));

        /// <summary>
        /// The row index modulo AlternationCount, set on containers by the panels.
        /// </summary>
        public static readonly DependencyProperty AlternationIndexProperty = DependencyProperty.RegisterAttached(
            "AlternationIndex", typeof(int), typeof(ListBox), new FrameworkPropertyMetadata(0));

        /// <summary>
        /// CanContentScroll leaves scrolling to the panel it holds. Focusable false keeps keyboard
        /// focus on the list rather than the scroll viewer.
        /// </summary>
        private readonly ScrollViewer scrollViewer = new ScrollViewer { CanContentScroll = true, Focusable = false };
        /// <summary>
        /// Starts as the list's own list and is replaced by SetSelectedItemCollection. Every
        /// selection method edits whichever list is stored here, in place.
        /// </summary>
        private IList selectedItems = new List<object>();
        /// <summary>
        /// -1 means no focused item; only the FocusedItemIndex setter changes it here.
        /// </summary>
        private int focusedItemIndex = -1;

        public ListBox()
        {
            // Items must exist before any ItemsSource is set, because the ItemsSource callback
            // writes into it.
            Items = new ItemCollection();
            Focusable = true;
            // Registering the scroll viewer as both visual and logical child lets it render, take
            // input and inherit properties. VisualChildrenCount and GetVisualChild report the same
            // single child.
            AddVisualChild(scrollViewer);
            AddLogicalChild(scrollViewer);

            // The panel lets go of its owner when unloaded; it gets it back before its own Loaded
            // (the list is loaded first).
            Loaded += (sender, e) =>
            {
                var panel = ItemsPanel;
                // Only a panel with no owner is claimed, so a panel already owned is left alone.
                if (panel != null && panel.ItemsOwner == null)
                {
                    panel.ItemsOwner = this;
                }
            };
        }

        /// <summary>
        /// Raised after each call that changed the selection, once per call, with empty arguments;
        /// handlers read SelectedItems for the new state.
        /// </summary>
        public event EventHandler SelectionChanged;

        public ItemCollection Items { get; private set; }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public VirtualizingListBoxItemsPanel ItemsPanel
        {
            get { return (VirtualizingListBoxItemsPanel)GetValue(ItemsPanelProperty); }
            set { SetValue(ItemsPanelProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public Style ItemContainerStyle
        {
            get { return (Style)GetValue(ItemContainerStyleProperty); }
            set { SetValue(ItemContainerStyleProperty, value); }
        }

        public Style GroupStyle
        {
            get { return (Style)GetValue(GroupStyleProperty); }
            set { SetValue(GroupStyleProperty, value); }
        }

        public DataTemplate GroupHeaderItemTemplate
        {
            get { return (DataTemplate)GetValue(GroupHeaderItemTemplateProperty); }
            set { SetValue(GroupHeaderItemTemplateProperty, value); }
        }

        public int AlternationCount
        {
            get { return (int)GetValue(AlternationCountProperty); }
            set { SetValue(AlternationCountProperty, value); }
        }

        public SelectionMode SelectionMode
        {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        public static void SetAlternationIndex(DependencyObject element, int value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(AlternationIndexProperty, value);
        }

        /// <summary>
        /// The selected items; the collection handed to SetSelectedItemCollection, if any.
        /// </summary>
        public IList SelectedItems
        {
            get { return selectedItems; }
        }

        public object SelectedItem
        {
            // The first entry of the selection list; with the list's own list, that is the
            // earliest selected item still selected.
            get { return selectedItems.Count > 0 ? selectedItems[0] : null; }
            set
            {
                // Clearing happens first, so assigning a new item can raise SelectionChanged
                // twice, and assigning null only clears.
                ClearSelection();
                if (value != null)
                {
                    SelectItemInternal(value);
                }
            }
        }

        /// <summary>
        /// Index (in Items) of the item the keyboard is on; -1 when none.
        /// </summary>
        public int FocusedItemIndex
        {
            get { return focusedItemIndex; }
            // Stored as given, with no range check and no event.
            set { focusedItemIndex = value; }
        }

        /// <summary>
        /// Keeps the selection in <paramref name="collection"/> (e.g. a view model's list) from now
        /// on; the items it already holds count as selected.
        /// </summary>
        public void SetSelectedItemCollection(IList collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // From here on, the caller's list itself is edited by the selection calls, and its
            // items are not checked against Items.
            selectedItems = collection;
            UpdateContainers();
            // The event is raised even when the new collection holds the same items as the old
            // one.
            OnSelectionChanged();
        }

        /// <summary>
        /// Selects the items of any sequence: the caller's list itself when it is a list, else a
        /// copy.
        /// </summary>
        public void SetSelectedItemCollection(IEnumerable collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // A list is used as it is, so its owner sees every selection change. Any other
            // sequence is copied into an ArrayList that only this list holds.
            SetSelectedItemCollection(collection as IList ?? new ArrayList(collection.Cast<object>().ToList()));
        }

        /// <summary>
        /// Scrolls so that the row of the item at <paramref name="index"/> is in view (rows of
        /// ItemSize, as many items per row as the viewport's width holds).
        /// </summary>
        public void ScrollIndexIntoView(int index)
        {
            var panel = ItemsPanel;
            // A missing panel or an index outside Items does nothing.
            if (panel == null || index < 0 || index >= Items.Count)
            {
                return;
            }

            var itemSize = panel.ItemSize;
            // The row arithmetic needs a positive item size, otherwise nothing is scrolled.
            if (itemSize.Width <= 0 || itemSize.Height <= 0)
            {
                return;
            }

            // A viewport narrower than one item still counts as one item per row. Example: items
            // 100 wide and 80 high in a viewport 350 wide give 3 per row, so index 7 is in row 2
            // and its top is 160.
            var itemsPerRow = Math.Max(1, (int)(panel.ViewportWidth / itemSize.Width));
            var top = (index / itemsPerRow) * itemSize.Height;
            // The offset moves only as far as needed. A row above the view is brought to the top,
            // and a row below it is aligned with the bottom; a visible row leaves the offset
            // alone. With top 160, offset 0 and viewport height 200, 160 + 80 exceeds 200, so the
            // offset becomes 40.
            if (top < panel.VerticalOffset)
            {
                panel.SetVerticalOffset(top);
            }
            else if (top + itemSize.Height > panel.VerticalOffset + panel.ViewportHeight)
            {
                panel.SetVerticalOffset(top + itemSize.Height - panel.ViewportHeight);
            }
        }

        public bool IsItemSelected(object item)
        {
            // Membership uses the list's Contains, so items that compare equal count as the same
            // item.
            return selectedItems.Contains(item);
        }

        public void SelectItemInternal(object item)
        {
            // Null and already-selected items are ignored, and no event is raised for them.
            if (item == null || selectedItems.Contains(item))
            {
                return;
            }

            if (SelectionMode == SelectionMode.Single)
            {
                // In Single mode, the earlier selection is dropped in the same step, so the swap
                // raises only one SelectionChanged.
                selectedItems.Clear();
            }

            selectedItems.Add(item);
            UpdateContainers();
            OnSelectionChanged();
        }

        public void UnselectItemInternal(object item)
        {
            if (selectedItems.Contains(item))
            {
                selectedItems.Remove(item);
                UpdateContainers();
                OnSelectionChanged();
            }
        }

        public void AddSelectedItems(IEnumerable items)
        {
            if (items == null)
            {
                return;
            }

            bool changed = false;
            // The new items are filtered and copied before any is added, so the input may even
            // read the selection list itself. SelectionMode is not checked here; SelectAll checks
            // it before calling.
            foreach (var item in items.Cast<object>().Where(i => !selectedItems.Contains(i)).ToList())
            {
                selectedItems.Add(item);
                changed = true;
            }

            // Containers and listeners are updated once for the whole batch, and not at all when
            // nothing was new.
            if (changed)
            {
                UpdateContainers();
                OnSelectionChanged();
            }
        }

        public void RemoveSelectedItems(IEnumerable items)
        {
            if (items == null)
            {
                return;
            }

            bool changed = false;
            // Matches are collected before anything is removed, so a sequence that reads the
            // selection list is not changed while it is enumerated.
            foreach (var item in items.Cast<object>().Where(selectedItems.Contains).ToList())
            {
                selectedItems.Remove(item);
                changed = true;
            }

            if (changed)
            {
                UpdateContainers();
                OnSelectionChanged();
            }
        }

        /// <summary>
        /// Drops from the selection every item that <paramref name="items"/> no longer holds.
        /// </summary>
        public void ResetSelectionInternal(IEnumerable items)
        {
            // A null source means nothing is present, so the whole selection is dropped. With A
            // and B selected and items B and C, only A is removed, with one event.
            var present = new HashSet<object>(items == null ? Enumerable.Empty<object>() : items.Cast<object>());
            // The stale items are copied first because RemoveSelectedItems edits selectedItems.
            RemoveSelectedItems(selectedItems.Cast<object>().Where(i => !present.Contains(i)).ToList());
        }

        public void ClearSelection()
        {
            // Clearing an empty selection raises no event.
            if (selectedItems.Count > 0)
            {
                selectedItems.Clear();
                UpdateContainers();
                OnSelectionChanged();
            }
        }

        public void SelectAll()
        {
            // Single mode ignores SelectAll. Otherwise a copy of every item is added, and items
            // already selected are skipped.
            if (SelectionMode != SelectionMode.Single)
            {
                AddSelectedItems(Items.ToList());
            }
        }

        /// <summary>
        /// The realized container of the item; null when the item has none.
        /// </summary>
        public ListBoxItem ContainerFromItem(object item)
        {
            var panel = ItemsPanel;
            // Without a panel there are no containers, so the result is null.
            return panel == null ? null : panel.GetItemContainerFromItem(item);
        }

        protected virtual void OnSelectionChanged()
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot cause a null invocation.
            var handler = SelectionChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            return scrollViewer;
        }

        protected override IEnumerator LogicalChildren
        {
            get { return new object[] { scrollViewer }.GetEnumerator(); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // The list asks for exactly the size the scroll viewer wants, and arranging gives the
            // scroll viewer the whole area.
            scrollViewer.Measure(constraint);
            return scrollViewer.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            scrollViewer.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Base handling runs first and takes precedence. Any modifier set that includes Ctrl
            // counts, so Ctrl+Shift+A also selects all.
            if (!e.Handled && e.Key == Key.A && (Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                SelectAll();
                e.Handled = true;
            }
        }

        private void OnItemsPanelChanged(VirtualizingListBoxItemsPanel oldPanel, VirtualizingListBoxItemsPanel newPanel)
        {
            if (oldPanel != null)
            {
                // The old panel is released before the new one is claimed, so a panel never stays
                // owned by a list it no longer sits in.
                oldPanel.ItemsOwner = null;
            }

            // Making the panel the scroll viewer's content is what places it in the visual tree.
            scrollViewer.Content = newPanel;
            if (newPanel != null)
            {
                newPanel.ItemsOwner = this;
            }
        }

        private void UpdateContainers()
        {
            var panel = ItemsPanel;
            if (panel == null)
            {
                return;
            }

            // Only ListBoxItem containers the panel currently holds are touched. Each is matched
            // to its item by DataContext, and IsSelected is set both ways, so deselected items are
            // cleared too.
            foreach (var container in panel.ItemContainers.OfType<ListBoxItem>())
            {
                container.IsSelected = selectedItems.Contains(container.DataContext);
            }
        }
    }
}
