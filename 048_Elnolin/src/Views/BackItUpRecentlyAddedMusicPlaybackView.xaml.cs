/*
 * The recently added music playback screen, exported for its view mode with a new instance per
 * request. Its list handlers are attached on Loaded and removed on Unloaded, so they act only
 * while the view is loaded. Selection flows in both directions through the view model's
 * SelectedItems and SetSelectedItems. Double-click and Enter both end in the view model's
 * DefaultAction.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.List;
using Elnolin.ViewModels;
using System.Linq;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for BackItUpRecentlyAddedMusicPlaybackView.xaml
    /// </summary>
    [ExportView("MainViewMode.BackItUpRecentlyAddedMusicPlayback")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpRecentlyAddedMusicPlaybackView : UserControl
    {
        public BackItUpRecentlyAddedMusicPlaybackView()
        {
            InitializeComponent();
            // Pairing Loaded with Unloaded means a view that is loaded repeatedly never holds
            // duplicate subscriptions.
            Loaded += Self_Loaded;
            Unloaded += Self_Unloaded;
        }

        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            // Expects DataContext to already be the playback view model at load time. A null
            // SelectedItems leaves the list's own selection collection in place.
            if (this.ViewModel.SelectedItems != null)
            {
                this.contentView.SetSelectedItemCollection(this.ViewModel.SelectedItems);
            }

            this.contentView.MouseDoubleClick += this.contentView_MouseDoubleClick;
            this.contentView.KeyDown += this.contentView_KeyDown;
            this.contentView.SelectionChanged += this.contentView_SelectionChanged;
        }

        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            this.contentView.MouseDoubleClick -= this.contentView_MouseDoubleClick;
            this.contentView.KeyDown -= this.contentView_KeyDown;
            this.contentView.SelectionChanged -= this.contentView_SelectionChanged;
        }

        private void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var originalSource = e.OriginalSource as FrameworkElement;
            if (originalSource == null || originalSource.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>() == null)
            {
                return;
            }

            // With Ctrl or Shift held, the double-click is left unhandled so the list can treat it
            // as a selection gesture.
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

        private void contentView_SelectionChanged(object sender, System.EventArgs e)
        {
            // No IsLoaded check is needed here because this handler is subscribed only while the
            // view is loaded.
            if (this.ViewModel != null)
            {
                this.ViewModel.SetSelectedItems(this.contentView.SelectedItems.OfType<IUIMediaItem>().ToArray());
            }
        }

        private BackItUpRecentlyAddedMusicPlaybackViewModel ViewModel
        {
            // Hard cast: a DataContext of another type throws InvalidCastException, while a null
            // DataContext yields null.
            get { return (BackItUpRecentlyAddedMusicPlaybackViewModel)DataContext; }
        }
    }
}
