/*
 * Handles the detail thumbnail list of the scene-tag view model, which it casts from DataContext.
 * On the first load it applies the view model's stored item selection to contentView. A
 * double-click on an item, or Return, runs DefaultAction. Selection changes are written back only
 * while the view model is in detail view, the reverse of the stack thumbnail view, which writes
 * groups only outside it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using System.ComponentModel.Composition;
using System.Windows;

using System.Linq;
using Elnolin.ViewModels;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.List;
using System.Windows.Input;
using Elnolin.Views.Taskbar;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for ImageSceneTagDetailThumbnailView.xaml
    /// </summary>
    public partial class ImageSceneTagDetailThumbnailView : UserControl
    {

        public ImageSceneTagDetailThumbnailView()
        {
            this.InitializeComponent();
            this.Loaded += this.Self_Loaded;
            this.Unloaded += this.Self_Unloaded;
        }

        /// <summary>
        /// This unsubscribes the load and unload handlers themselves, so after the first unload a
        /// later reload no longer applies the stored selection.
        /// </summary>
        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= this.Self_Loaded;
            this.Unloaded -= this.Self_Unloaded;
        }

        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel.SelectedItems != null)
            {
                this.contentView.SetSelectedItemCollection(this.ViewModel.SelectedItems);
            }
        }

        /// <summary>
        /// The cast yields null when DataContext is null and throws for any other type.
        /// </summary>
        private ImageSceneTagViewModel ViewModel
        {
            get
            {
                return (ImageSceneTagViewModel)this.DataContext;
            }
        }

        /// <summary>
        /// Clicks outside a list item, or with Ctrl or Shift held, run no action and keep routing.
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

                this.ViewModel.DefaultAction();
            }
        }

        private void contentView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.ViewModel.DefaultAction();
            }
        }

        /// <summary>
        /// The list's selection changes are not stored while the view model is outside detail view;
        /// the items are passed as a List rather than an array.
        /// </summary>
        private void contentView_SelectionChanged(object sender, EventArgs e)
        {
            if (this.ViewModel != null && this.ViewModel.IsDetailView)
            {
                this.ViewModel.SetSelectedItems(this.contentView.SelectedItems.OfType<Ellemex.MediaLibrary.IUIMediaItem>().ToList());
            }
        }
    }
}
