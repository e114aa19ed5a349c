/*
 * A compact list form of the recently added music playback view. It mirrors selection between the
 * list and a BackItUpRecentlyAddedMusicPlaybackViewModel, and runs the view model's DefaultAction
 * on Enter or on a left double-click over an item.
 */
using System.Windows; using System.Windows.Controls; using System.Windows.Input; using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary; using Elnolin.Sdk.List; using Elnolin.ViewModels; using System.Collections; using System.Linq;
namespace Elnolin.Views { public partial class BackItUpMusicPlaybackListView : UserControl { public BackItUpMusicPlaybackListView() { InitializeComponent(); Loaded += Self_Loaded; }
        private BackItUpRecentlyAddedMusicPlaybackViewModel ViewModel { get { return DataContext as BackItUpRecentlyAddedMusicPlaybackViewModel; } }
        private void Self_Loaded(object sender, RoutedEventArgs e) { if (ViewModel != null) { contentView.SetSelectedItemCollection(ViewModel.SelectedItems); } }
        /// <summary>
        /// Skipped before the control loads, and entries that are not IUIMediaItem are filtered out
        /// of the array sent to the view model.
        /// </summary>
        private void contentView_SelectionChanged(object sender, System.EventArgs e) { if (IsLoaded == true && ViewModel != null) { IList selectedItems = this.contentView.SelectedItems; ViewModel.SetSelectedItems(selectedItems.OfType<IUIMediaItem>().ToArray()); } }
        private void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e) { if (e.ChangedButton != MouseButton.Left) { return; } var originalSource = e.OriginalSource as FrameworkElement; if (originalSource == null) { return; } var item = originalSource.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>(); if (item == null) { return; } DefaultAction(); e.Handled = true; }
        /// <summary>
        /// Unlike the double-click path, Enter runs the action without marking the event handled.
        /// </summary>
        private void contentView_KeyDown(object sender, KeyEventArgs e) { if (e.Key == Key.Return) { DefaultAction(); } }
        private void DefaultAction() { if (ViewModel != null) { ViewModel.DefaultAction(); } } } }
