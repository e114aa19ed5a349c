/*
 * Keeps context menus current. With OpenUpdate set to true on a ContextMenu, every Loaded after
 * the first refreshes its ItemsSource binding. Every opening walks the items, whether MenuItem or
 * MenuItemSource, and raises CanExecuteChanged on their CompositeCommand or
 * DelegateCommand<Object> commands so their enabled state is queried again. A separate public
 * path, UpdateContextMenuEnabled, sets IsEnabled directly on the generated MenuItem containers,
 * including those of nested submenus once their containers exist.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SelleVan.Common
{
    /// <summary>
    /// MenuItem更新Helper
    /// </summary>
    public static class ContextMenuHelper
    {
        public static DependencyProperty OpenUpdateProperty =
            DependencyProperty.RegisterAttached("OpenUpdate", typeof(bool), typeof(ContextMenuHelper), new FrameworkPropertyMetadata(false, OpenUpdate));
        public static bool GetOpenUpdate(DependencyObject obj)
        {
            return (bool)obj.GetValue(OpenUpdateProperty);
        }
        public static void SetOpenUpdate(DependencyObject obj, bool value)
        {
            obj.SetValue(OpenUpdateProperty, value);
        }

        private static void OpenUpdate(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ContextMenu menu = target as ContextMenu;
            // Only a change to true on a ContextMenu does anything. Other values and other targets
            // are ignored.
            if (menu != null && e.NewValue != null && (bool)e.NewValue)
            {
                menu.Loaded += element_Loaded;
                menu.Opened += element_Opened;
            }
        }

        private static void element_Loaded(object sender, RoutedEventArgs e)
        {
            ContextMenu menu = sender as ContextMenu;
            // Tag serves as a "loaded before" marker. On the first Loaded it is normally not a
            // bool, so the refresh is skipped. Setting it to true afterwards makes every later
            // Loaded re-read ItemsSource from its binding. Any bool already in Tag, even false,
            // counts as loaded.
            if (menu.Tag is Boolean == true)
            {
                var result = menu.GetBindingExpression(ContextMenu.ItemsSourceProperty);
                if (result != null)
                {
                    result.UpdateTarget();
                }
            }
            menu.Tag = true;
        }

        private static void element_Opened(object sender, RoutedEventArgs e)
        {
            UpdateContextMenu(sender as ContextMenu);
        }

        public static void UpdateContextMenu(ContextMenu menu)
        {
            // A null menu is ignored, and null entries are skipped before the recursion.
            if (menu == null)
                return;
            foreach (var m in menu.Items)
            {
                if (m != null)
                    UpdateContextMenuState(m);
            }
        }

        private static void UpdateContextMenuState(object menuEntry)
        {
            // Raising CanExecuteChanged makes a bound MenuItem call CanExecute again and update
            // IsEnabled. Children are visited recursively, so nested submenus are refreshed too.
            // Only CompositeCommand and DelegateCommand<Object> are handled; other ICommand types
            // are left as they are.
            if (menuEntry != null && menuEntry is MenuItem)
            {
                MenuItem item = menuEntry as MenuItem;
                CompositeCommand cmd = item.Command as CompositeCommand;
                if (cmd != null)
                {
                    cmd.RaiseCanExecuteChanged();
                }
                DelegateCommand<Object> delegateCmd = item.Command as DelegateCommand<Object>;
                if (delegateCmd != null)
                {
                    delegateCmd.RaiseCanExecuteChanged();
                }
                if (item.Items != null)
                {
                    foreach (var i in item.Items)
                    {
                        UpdateContextMenuState(i);
                    }
                }
            }

            if (menuEntry != null && menuEntry is MenuItemSource)
            {
                MenuItemSource item = menuEntry as MenuItemSource;
                CompositeCommand cmd = item.Command as CompositeCommand;
                if (cmd != null)
                {
                    cmd.RaiseCanExecuteChanged();
                }
                DelegateCommand<Object> delegateCmd = item.Command as DelegateCommand<Object>;
                if (delegateCmd != null)
                {
                    delegateCmd.RaiseCanExecuteChanged();
                }
                if (item.Items != null)
                {
                    // Every child of a MenuItemSource must itself be a MenuItemSource, because the
                    // foreach casts each element and an element of another type throws
                    // InvalidCastException.
                    foreach (MenuItemSource i in item.Items)
                    {
                        UpdateContextMenuState(i);
                    }
                }
            }
        }

        public static void UpdateContextMenuEnabled(ContextMenu menu)
        {
            // The menu's own items must also be MenuItemSource. ContainerFromItem returns null for
            // items whose MenuItem has not been generated yet, and those items are skipped.
            foreach (MenuItemSource m in menu.Items)
            {
                MenuItem menuItem = menu.ItemContainerGenerator.ContainerFromItem(m) as MenuItem;
                if (menuItem != null)
                    UpdateMenuItemEnabled(menuItem);
            }
        }

        private static void UpdateMenuItemEnabled(MenuItem menu)
        {
            if (menu != null)
            {
                if (menu.Items.Count > 0)
                {
                    // Submenu containers may not exist yet. This handler reruns the update for the
                    // children once generation reports ContainersGenerated, while the loop below
                    // covers containers that already exist.
                    menu.ItemContainerGenerator.StatusChanged += (sd, e) =>
                    {
                        if ((sd as ItemContainerGenerator).Status == GeneratorStatus.ContainersGenerated)
                        {
                            foreach (MenuItemSource m in menu.Items)
                            {
                                MenuItem menuItem = menu.ItemContainerGenerator.ContainerFromItem(m) as MenuItem;
                                if (menuItem != null)
                                    UpdateMenuItemEnabled(menuItem);
                            }
                        }
                    };
                    foreach (MenuItemSource m in menu.Items)
                    {
                        MenuItem menuItem = menu.ItemContainerGenerator.ContainerFromItem(m) as MenuItem;
                        if (menuItem != null)
                            UpdateMenuItemEnabled(menuItem);
                    }
                }
                // With a command, CanExecute is called with the item's CommandParameter. Without
                // one, the item is enabled only when it has children, so a header with an empty
                // submenu is greyed out.
                if (menu.Command != null)
                {
                    menu.IsEnabled = menu.Command.CanExecute(menu.CommandParameter);
                }
                else
                {
                    if (menu.Items.Count > 0)
                    {
                        menu.IsEnabled = true;
                    }
                    else
                        menu.IsEnabled = false;
                }
            }
        }
    }
}
