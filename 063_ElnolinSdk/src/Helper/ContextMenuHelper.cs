using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ellemex.Library.Extensions;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Context menu helpers of the SDK: the menu items exported for a view mode, the ordering value of
    /// a menu item and its icons for the enabled and the disabled state.
    /// </summary>
    public static class ContextMenuHelper
    {
        public static readonly DependencyProperty PriorityProperty =
            DependencyProperty.RegisterAttached("Priority", typeof(int), typeof(ContextMenuHelper), new FrameworkPropertyMetadata(0));

        public static readonly DependencyProperty MenuItemIconDefaultProperty =
            DependencyProperty.RegisterAttached("MenuItemIconDefault", typeof(ImageSource), typeof(ContextMenuHelper), new FrameworkPropertyMetadata(null, OnMenuItemIconChanged));

        public static readonly DependencyProperty MenuItemIconDisabledProperty =
            DependencyProperty.RegisterAttached("MenuItemIconDisabled", typeof(ImageSource), typeof(ContextMenuHelper), new FrameworkPropertyMetadata(null, OnMenuItemIconChanged));

        /// <summary>
        /// A menu that a list shows over its items only (not over the empty space of the list): a
        /// right click on an item opens it at that item.
        /// </summary>
        public static readonly DependencyProperty ItemContextMenuProperty =
            DependencyProperty.RegisterAttached("ItemContextMenu", typeof(ContextMenu), typeof(ContextMenuHelper), new FrameworkPropertyMetadata(null, OnItemContextMenuChanged));

        public static ContextMenu GetItemContextMenu(DependencyObject target)
        {
            return (ContextMenu)target.GetValue(ItemContextMenuProperty);
        }

        public static void SetPriority(DependencyObject target, int value)
        {
            target.SetValue(PriorityProperty, value);
        }

        public static ImageSource GetMenuItemIconDefault(DependencyObject target)
        {
            return (ImageSource)target.GetValue(MenuItemIconDefaultProperty);
        }

        public static void SetMenuItemIconDefault(DependencyObject target, ImageSource value)
        {
            target.SetValue(MenuItemIconDefaultProperty, value);
        }

        public static ImageSource GetMenuItemIconDisabled(DependencyObject target)
        {
            return (ImageSource)target.GetValue(MenuItemIconDisabledProperty);
        }

        public static void SetMenuItemIconDisabled(DependencyObject target, ImageSource value)
        {
            target.SetValue(MenuItemIconDisabledProperty, value);
        }

        /// <summary>
        /// Creates the menu items exported for the view mode (ExportContextMenuItem), in the order of
        /// their priorities. The items take the data context of the menu that shows them.
        /// </summary>
        public static IEnumerable<Control> GetMenuItems(string viewMode)
        {
            return new ImportContextMenuHelper()
                .GetContextMenuItemFactory(viewMode)
                .Select(factory => factory.Create(null))
                .Where(item => item != null)
                .ToList();
        }

        /// <summary>
        /// The items of the menu containers exported for the view mode or menu button id
        /// (ExportMenuContainer); each call takes them from new containers.
        /// </summary>
        public static IEnumerable<FrameworkElement> GetContainerItems(string viewMode)
        {
            return CompositionHelper.Default.Container
                .GetExports<Composition.CompositionItemsContainer, Attributes.IMultipleExportViewModeMetadata>(Attributes.ExportMenuContainerAttribute.ContractName)
                .Where(lazy => lazy.Metadata.ViewMode != null && lazy.Metadata.ViewMode.Contains(viewMode))
                .SelectMany(lazy => lazy.Value.Items)
                .ToList();
        }

        private static void OnItemContextMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var list = d as UIElement;
            if (list == null)
            {
                return;
            }

            list.PreviewMouseRightButtonUp -= OnListPreviewMouseRightButtonUp;
            if (e.NewValue != null)
            {
                list.PreviewMouseRightButtonUp += OnListPreviewMouseRightButtonUp;
            }
        }

        private static void OnListPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var menu = GetItemContextMenu((DependencyObject)sender);
            var source = e.OriginalSource as DependencyObject;
            if (menu == null || source == null)
            {
                return;
            }

            // The item container under the mouse: the SDK's list item or a system one.
            var item = (UIElement)source.TryFindSelfOrAncestor<Elnolin.Sdk.List.ListBoxItem>() ?? source.TryFindSelfOrAncestor<ListBoxItem>();
            if (item == null)
            {
                return;
            }

            menu.PlacementTarget = item;
            menu.IsOpen = true;
            e.Handled = true;
        }

        private static void OnMenuItemIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var menuItem = d as MenuItem;
            if (menuItem == null)
            {
                return;
            }

            menuItem.IsEnabledChanged -= OnMenuItemIsEnabledChanged;
            menuItem.IsEnabledChanged += OnMenuItemIsEnabledChanged;
            UpdateIcon(menuItem);
        }

        private static void OnMenuItemIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateIcon((MenuItem)sender);
        }

        private static void UpdateIcon(MenuItem menuItem)
        {
            var source = menuItem.IsEnabled ? GetMenuItemIconDefault(menuItem) : (GetMenuItemIconDisabled(menuItem) ?? GetMenuItemIconDefault(menuItem));
            menuItem.Icon = source == null ? null : new Image { Source = source };
        }
    }
}
