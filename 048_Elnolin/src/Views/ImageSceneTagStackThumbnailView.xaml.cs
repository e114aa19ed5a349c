/*
 * Handles the group, or stack, list of the scene-tag view model. It builds a context menu from
 * ImageSceneTagContextMenu's items and attaches it through ContextMenuHelper as the menu for each
 * item. On load it applies the stored group selection. Selection changes are written back only
 * outside detail view, and a double-click or Return opens the detail view for the first selected
 * group.
 */
using System;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using Elnolin.Sdk.Commands;
using Elnolin.Sdk.Helper;

using System.Linq;
using Elnolin.ViewModels;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.List;
using System.Windows.Input;
using Elnolin.Misc.Reporting;
using Elnolin.Sdk.Interfaces;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for ImageSceneTagStackThumbnailView.xaml
    /// </summary>
    public partial class ImageSceneTagStackThumbnailView : UserControl
    {

        public ImageSceneTagStackThumbnailView()
        {
            this.InitializeComponent();
            this.Loaded += this.Self_Loaded;

            // A ContextMenu is not part of the visual tree and so does not inherit DataContext;
            // the one-way binding to groupContentView's DataContext gives the menu the same
            // context and follows it when it changes.
            var menu = new ContextMenu();
            menu.ItemsSource = new ImageSceneTagContextMenu().Items;

            System.Windows.Data.BindingOperations.SetBinding(menu, System.Windows.Controls.ContextMenu.DataContextProperty,
                new System.Windows.Data.Binding("DataContext") { Source = this.groupContentView, Mode = System.Windows.Data.BindingMode.OneWay });

            this.groupContentView.SetValue(ContextMenuHelper.ItemContextMenuProperty, menu);
        }

        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            // ViewModel is a cast of DataContext, so this line throws if DataContext is null when
            // the view loads.
            if(ViewModel.SelectedGroups != null)
            {
                this.groupContentView.SetSelectedItemCollection(this.ViewModel.SelectedGroups);
            }
        }

        private ImageSceneTagViewModel ViewModel
        {
            get
            {
                return (ImageSceneTagViewModel)this.DataContext;
            }
        }

        /// <summary>
        /// Group selection is stored only outside detail view, so the item selection made in the
        /// detail list is not overwritten by group changes.
        /// </summary>
        private void groupContent_SelectionChanged(object sender, EventArgs e)
        {
            if(this.ViewModel != null && !this.ViewModel.IsDetailView)
            {
                this.ViewModel.SetSelectedGroups(this.groupContentView.SelectedItems.OfType<object>().ToList());
            }
        }

        /// <summary>
        /// With several groups selected, only the first is opened; a Ctrl or Shift double-click
        /// opens nothing and keeps routing.
        /// </summary>
        void groupContent_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if ((e.OriginalSource as FrameworkElement)?.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>() == null)
            {
                return;
            }

            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                e.Handled = true;
                this.ViewModel.GoToDetailView(this.groupContentView.SelectedItems.OfType<object>().FirstOrDefault());
            }
        }

        /// <summary>
        /// With no group selected, FirstOrDefault passes null to GoToDetailView.
        /// </summary>
        private void groupContent_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.ViewModel.GoToDetailView(this.groupContentView.SelectedItems.OfType<object>().FirstOrDefault());
            }
        }
    }
}
