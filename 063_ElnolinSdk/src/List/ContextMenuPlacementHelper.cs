/*
 * Lets a ListBox choose where its context menu opens, through two attached properties. Setting
 * UseExplorerLikePlacement to true subscribes preview mouse and key handlers on the list box, and
 * setting it to false unsubscribes them. A mouse press makes the menu open at the pointer.
 * Shift+F10 or the Apps key places the menu relative to the focused or selected item.
 * IsHorizontallyCenteredOnItemForKeyboard is read only by the keyboard path, where it picks the
 * item's horizontal center over a fixed 8-pixel inset. Both handlers only write ContextMenuService
 * offsets and placement on the list box itself.
 */
#pragma warning disable SA1633
#pragma warning disable CA1707
#pragma warning disable CA1716
#pragma warning disable CA1720
#pragma warning disable CA1707
#pragma warning disable SA1649
#pragma warning disable SA1602
#pragma warning disable CA1010
#pragma warning disable SA1201
namespace Elnolin.Sdk.List
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// Helper for contextmenu placement.
    /// </summary>
    public static class ContextMenuPlacementHelper
    {
        /// <summary>
        /// Defines the property, if true enabled horizontally centered context menu on the item by keyboard.
        /// </summary>
        public static readonly DependencyProperty IsHorizontallyCenteredOnItemForKeyboardProperty = DependencyProperty.RegisterAttached(
            "IsHorizontallyCenteredOnItemForKeyboard",
            typeof(bool),
            typeof(ContextMenuPlacementHelper),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Defines the property, if true enabled Explorer like contextmenu placement.
        /// </summary>
        public static readonly DependencyProperty UseExplorerLikePlacementProperty = DependencyProperty.RegisterAttached(
            "UseExplorerLikePlacement",
            typeof(bool),
            typeof(ContextMenuPlacementHelper),
            new UIPropertyMetadata(false, UseExplorerLikePlacement_Changed));

        /// <summary>
        /// Gets the value of <see cref="IsHorizontallyCenteredOnItemForKeyboardProperty"/>.
        /// </summary>
        [System.Windows.AttachedPropertyBrowsableForType(typeof(ListBox))]
        public static bool GetIsHorizontallyCenteredOnItemForKeyboard(ListBox element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(IsHorizontallyCenteredOnItemForKeyboardProperty);
        }

        /// <summary>
        /// Sets <see cref="IsHorizontallyCenteredOnItemForKeyboardProperty"/>.
        /// </summary>
        public static void SetIsHorizontallyCenteredOnItemForKeyboard(ListBox element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(IsHorizontallyCenteredOnItemForKeyboardProperty, value);
        }

        /// <summary>
        /// Gets the value of <see cref="UseExplorerLikePlacementProperty"/>.
        /// </summary>
        [System.Windows.AttachedPropertyBrowsableForType(typeof(ListBox))]
        public static bool GetUseExplorerLikePlacement(ListBox element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(UseExplorerLikePlacementProperty);
        }

        /// <summary>
        /// Sets <see cref="UseExplorerLikePlacementProperty"/>.
        /// </summary>
        public static void SetUseExplorerLikePlacement(ListBox element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(UseExplorerLikePlacementProperty, value);
        }

        // Proc. UseExplorerLikePlacement propery changed handler.
        private static void UseExplorerLikePlacement_Changed(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            // The property can be set on any element, but only a ListBox gets handlers; on
            // anything else the value is stored and has no effect.
            ListBox target = element as ListBox;
            if (target == null)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                // The handlers are static methods, so a freshly built delegate equals the one
                // added earlier, which is what lets the -= lines below remove it. The change
                // callback runs only when the value actually changes, so setting true twice does
                // not subscribe twice.
                target.PreviewMouseDown += new MouseButtonEventHandler(target_PreviewMouseDown);
                target.PreviewKeyDown += new KeyEventHandler(target_PreviewKeyDown);
            }
            else
            {
                target.PreviewMouseDown -= new MouseButtonEventHandler(target_PreviewMouseDown);
                target.PreviewKeyDown -= new KeyEventHandler(target_PreviewKeyDown);
            }
        }

        // Catch keydown operations.
        private static void target_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool condition = false;
            // With Shift held, F10 arrives as Key.System and the real key is in SystemKey; either
            // Shift key counts.
            if (e.Key == Key.System && e.SystemKey == Key.F10 &&
                ((Keyboard.GetKeyStates(Key.LeftShift) & KeyStates.Down) == KeyStates.Down ||
                (Keyboard.GetKeyStates(Key.RightShift) & KeyStates.Down) == KeyStates.Down))
            {
                condition = true;
            }

            if (e.Key == Key.Apps)
            {
                condition = true;
            }

            if (condition == true)
            {
                ListBox listBoxParent = sender as ListBox;
                ListBoxItem listBoxItem = null;
                // The primary SelectedItem's container is the first candidate; ContainerFromItem
                // yields null when no container exists, for example for a virtualized item.
                object targetListBoxElement = listBoxParent.SelectedItem;
                if (targetListBoxElement != null)
                {
                    listBoxItem = listBoxParent.ContainerFromItem(targetListBoxElement) as ListBoxItem;
                }

                foreach (object element in listBoxParent.SelectedItems)
                {
                    ListBoxItem item = listBoxParent.ContainerFromItem(element) as ListBoxItem;
                    // A selected item whose container holds keyboard focus replaces the first
                    // candidate.
                    if (item != null && item.IsFocused == true)
                    {
                        listBoxItem = item;
                    }
                }

                bool isPlacementApplied = false;
                if (listBoxItem != null)
                {
                    // The item's top-left corner expressed in the list box's own coordinates, the
                    // same frame that Relative placement uses below.
                    Point itemPosition = listBoxItem.TranslatePoint(new Point(0, 0), listBoxParent);
                    Rect itemBounds = new Rect(itemPosition, new Vector(listBoxItem.ActualWidth, listBoxItem.ActualHeight));
                    Rect listBoxBounds = new Rect(0, 0, listBoxParent.ActualWidth, listBoxParent.ActualHeight);

                    // Only an item lying wholly inside the list box is used; an item at Y = -5
                    // that is partly scrolled out fails this test and falls back to the origin.
                    if (listBoxBounds.Contains(itemBounds) == true)
                    {
                        if (GetIsHorizontallyCenteredOnItemForKeyboard(listBoxParent) == true)
                        {
                            // Example: an item at X = 0 with width 200 gives an offset of 100;
                            // without centering the offset would be 8.
                            ContextMenuService.SetHorizontalOffset(listBoxParent, itemPosition.X + listBoxItem.ActualWidth / 2.0);
                        }
                        else
                        {
                            ContextMenuService.SetHorizontalOffset(listBoxParent, itemPosition.X + 8.0);
                        }

                        // Vertically the menu always starts at the item's middle, so Y = 40 with
                        // height 20 gives 50.
                        ContextMenuService.SetVerticalOffset(listBoxParent, itemPosition.Y + listBoxItem.ActualHeight / 2.0);
                        isPlacementApplied = true;
                    }
                }

                // With no usable item the menu opens at the list box's top-left corner.
                if (isPlacementApplied == false)
                {
                    ContextMenuService.SetHorizontalOffset(listBoxParent, 0);
                    ContextMenuService.SetVerticalOffset(listBoxParent, 0);
                }

                ContextMenuService.SetPlacement(listBoxParent, PlacementMode.Relative);
            }
        }

        // Catch mouse down event on ListBoxItem.
        private static void target_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clears any offsets left by a keyboard opening, so that a later mouse-opened menu
            // appears exactly at the pointer.
            ListBox listBoxParent = sender as ListBox;
            if (listBoxParent != null)
            {
                ContextMenuService.SetHorizontalOffset(listBoxParent, 0);
                ContextMenuService.SetVerticalOffset(listBoxParent, 0);
                ContextMenuService.SetPlacement(listBoxParent, PlacementMode.MousePoint);
            }
        }
    }
}
