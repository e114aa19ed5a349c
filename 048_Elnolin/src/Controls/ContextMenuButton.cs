/*
 * A toggle button with a ContextMenu that is built in code when the button loads. A bound
 * ItemsSource is copied into DataSource only if it is an IList. DataSource turns the button on or
 * off according to its item count and supplies the menu's items through a binding. While the menu
 * is closed, the button's Command refreshes the ItemsSource binding whenever it is queried. The
 * menu sits above the button, centered horizontally whenever either of them changes size.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ellemex.Library;
using System.Windows.Data;

namespace Elnolin.Controls
{
    public class ContextMenuButton : ToggleButton
    {
        /// <summary>
        /// Read only once, when self_Loaded creates the menu. No callback is registered, so a later
        /// change does not reach an existing menu.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Use inline notation for style in XAML")]
        public static readonly DependencyProperty ContextMenuStyleProperty = DependencyProperty.Register("ContextMenuStyle", typeof(Style), typeof(ContextMenuButton), new UIPropertyMetadata(null, null));

        /// <summary>
        /// Applied once at load as the menu's ItemContainerStyle; later changes are not passed on.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Use inline notation for style in XAML")]
        public static readonly DependencyProperty MenuItemStyleProperty = DependencyProperty.Register("MenuItemStyle", typeof(Style), typeof(ContextMenuButton), new UIPropertyMetadata(null, null));

        public Style ContextMenuStyle
        {
            get { return (Style)GetValue(ContextMenuStyleProperty); }
            set { SetValue(ContextMenuStyleProperty, value); }
        }

        public Style MenuItemStyle
        {
            get { return (Style)GetValue(MenuItemStyleProperty); }
            set { SetValue(MenuItemStyleProperty, value); }
        }

        /// <summary>
        /// Values that are not an IList, including null and a plain IEnumerable, are ignored, so
        /// DataSource keeps its previous list. For example, setting ItemsSource to null leaves the
        /// old items in the menu.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ContextMenuButton), new UIPropertyMetadata((sender, e) =>
            {
                var me = (ContextMenuButton)sender;
                var list = e.NewValue as IList;
                if (list == null)
                {
                    return;
                }
                me.DataSource = list;
            }));

        /// <summary>
        /// An empty IList disables the button and a non-empty one enables it. Null or a non-list
        /// value leaves IsEnabled unchanged. The callback runs only when the reference changes, so
        /// adding items to the same list does not run it again.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource", typeof(IEnumerable), typeof(ContextMenuButton), new UIPropertyMetadata((sender, e) =>
        {
            var me = (ContextMenuButton)sender;
            var list = e.NewValue as IList;
            if (list == null)
            {
                return;
            }
            me.IsEnabled = list.Count > 0;
        }));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public ContextMenuButton()
        {
            Loaded += self_Loaded;
        }

        private void self_Loaded(object sender, EventArgs args)
        {
            // When the button is not Visible at load, nothing is set up: no Command, no
            // ContextMenu and no size handlers.
            if (Visibility != Visibility.Visible)
            {
                return;
            }
            // Starts disabled unless the current list already has items.
            IsEnabled = DataSource is IList && ((IList)DataSource).Count > 0;

            // Replaces any Command assigned before load.
            Command = new GenericCommand
            {
                CanExecuteCallback = a =>
                {
                    if (ContextMenu == null || !ContextMenu.IsOpen)
                    {
                        // Re-reads ItemsSource each time the command is queried while the menu is
                        // closed, so the menu shows fresh items; skipped if ItemsSource has no
                        // binding.
                        var itemsBinding = GetBindingExpression(ItemsSourceProperty);
                        if (itemsBinding != null)
                        {
                            itemsBinding.UpdateTarget();
                        }
                    }
                    return true;
                }
            };

            ContextMenu = new ContextMenu();
            ContextMenu.Style = ContextMenuStyle;
            ContextMenu.ItemContainerStyle = MenuItemStyle;
            // The menu takes its items from DataSource, not ItemsSource, through a binding whose
            // source is this button.
            ContextMenu.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DataSource") { Source = this });
            ContextMenu.Placement = PlacementMode.Top;
            ContextMenu.PlacementTarget = this;
            // The offset depends on both widths, so a size change in either one recalculates it.
            SizeChanged += OnSizeChanged;
            ContextMenu.SizeChanged += OnSizeChanged;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // For example, a button 100 wide and a menu 160 wide give (100-160)/2 = -30. The menu
            // moves 30 to the left and overhangs both sides of the button equally.
            ContextMenu.HorizontalOffset = (ActualWidth - ContextMenu.ActualWidth) / 2;
        }
    }
}
