/*
 * Shows recently added images and videos and links the contentView list control to the view model
 * it casts from DataContext. On load it first applies the view model's stored selection to the
 * list, then subscribes three list handlers, and on unload it removes them again. A double-click
 * on an item, or Return, runs the view model's DefaultAction, and every selection change is copied
 * back into the view model. NonShared creation gives each import its own instance.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.ViewModels;
using System.ComponentModel.Composition;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.List;
using System.Windows.Input;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for BackItUpRecentlyAddedImageAndVideoBrowsingView.xaml
    /// </summary>
    [ExportView("MainViewMode.BackItUpRecentlyAddedImageAndVideoBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpRecentlyAddedImageAndVideoBrowsingView : UserControl
    {
        public BackItUpRecentlyAddedImageAndVideoBrowsingView()
        {
            this.InitializeComponent();
            Loaded += Self_Loaded;
            Unloaded += Self_Unloaded;
        }

        /// <summary>
        /// The stored selection is applied while contentView_SelectionChanged is not yet
        /// subscribed, so this step is not written back through SetSelectedItems by that handler
        /// during this call.
        /// </summary>
        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel.SelectedItems != null)
            {
                this.contentView.SetSelectedItemCollection(ViewModel.SelectedItems);
            }

            this.contentView.MouseDoubleClick += this.contentView_MouseDoubleClick;
            this.contentView.KeyDown += this.contentView_KeyDown;
            this.contentView.SelectionChanged += this.contentView_SelectionChanged;
        }

        /// <summary>
        /// Loaded can fire again when the view is re-added to the tree, so without this removal
        /// each reload would add another subscription and one double-click would run DefaultAction
        /// several times.
        /// </summary>
        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            this.contentView.MouseDoubleClick -= this.contentView_MouseDoubleClick;
            this.contentView.KeyDown -= this.contentView_KeyDown;
            this.contentView.SelectionChanged -= this.contentView_SelectionChanged;
        }

        /// <summary>
        /// The cast throws InvalidCastException if DataContext holds another type, and yields null
        /// when DataContext is null.
        /// </summary>
        private BackItUpRecentlyAddedImageVideoBrowsingViewModel ViewModel
        {
            get
            {
                return (BackItUpRecentlyAddedImageVideoBrowsingViewModel)this.DataContext;
            }
        }

        /// <summary>
        /// Only double-clicks that start inside a list item count, so clicks on empty space are
        /// ignored; Ctrl or Shift double-clicks are left unhandled and keep routing.
        /// </summary>
        private void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if ((e.OriginalSource as FrameworkElement)?.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>() == null)
            {
                return;
            }

            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                e.Handled = true;

                ViewModel.DefaultAction();
            }
        }

        /// <summary>
        /// Return runs the same action as a double-click but does not mark the event handled.
        /// </summary>
        private void contentView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ViewModel.DefaultAction();
            }
        }

        /// <summary>
        /// OfType drops any selected entry that is not an IUIMediaItem, so the view model receives
        /// an array of media items only, possibly empty.
        /// </summary>
        private void contentView_SelectionChanged(object sender, EventArgs e)
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.SetSelectedItems(this.contentView.SelectedItems.OfType<Ellemex.MediaLibrary.IUIMediaItem>().ToArray());
            }
        }
    }
}
