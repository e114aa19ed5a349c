/*
 * Shows recently added music and links the contentView list control to the view model it casts
 * from DataContext. The load and unload event handlers are subscribed before InitializeComponent,
 * which still works because those events are raised only later. On load the stored selection is
 * applied and three list handlers are subscribed, and on unload they are removed. A double-click
 * on an item, or Return, runs DefaultAction, and selection changes are copied back into the view
 * model.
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
    /// Interaction logic for BackItUpRecentlyAddedMusicBrowsingView.xaml
    /// </summary>
    [ExportView("MainViewMode.BackItUpRecentlyAddedMusicBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpRecentlyAddedMusicBrowsingView : UserControl
    {
        public BackItUpRecentlyAddedMusicBrowsingView()
        {
            Loaded += Self_Loaded;
            Unloaded += Self_Unloaded;
            InitializeComponent();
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
        /// Without this removal, each reload would stack another subscription and one Return press
        /// would call DefaultAction several times.
        /// </summary>
        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            this.contentView.MouseDoubleClick -= this.contentView_MouseDoubleClick;
            this.contentView.KeyDown -= this.contentView_KeyDown;
            this.contentView.SelectionChanged -= this.contentView_SelectionChanged;
        }

        /// <summary>
        /// The cast throws if DataContext is of another type and yields null when it is null.
        /// </summary>
        private BackItUpRecentlyAddedMusicBrowsingViewModel ViewModel
        {
            get
            {
                return (BackItUpRecentlyAddedMusicBrowsingViewModel)this.DataContext;
            }
        }

        /// <summary>
        /// Double-clicks outside a list item are ignored; with Ctrl or Shift held the event keeps
        /// routing and no action runs.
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

        private void contentView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ViewModel.DefaultAction();
            }
        }

        /// <summary>
        /// Non-media entries are filtered out by OfType before the array reaches the view model.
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
