/*
 * Base class for music list views. A subclass supplies the list through ContentView, and this
 * class connects it to the BackItUp view model that is the data context. Loaded subscribes to the
 * list's selection, double-click and key events and restores the view model's selected items.
 * Unloaded removes the subscriptions. Selection changes go back through SetSelectedItems. A
 * double-click on a list item, or Return, starts playback: a browsing view model runs
 * PlayFilesCommand, and a playback view model calls Play. StartLinkCapture and StopLinkCapture
 * handle mouse button events on a button named "link", and a press and release both on it opens
 * the music shop for the item's artist.
 */
namespace Elnolin.Views
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using Ellemex.Library.Diagnostics;
    using Ellemex.Library.Extensions;
    using Ellemex.MediaLibrary;

    using Elnolin.Sdk.List;
    using Elnolin.ViewModels;

    using Button = System.Windows.Controls.Button;
    using UserControl = System.Windows.Controls.UserControl;

    public abstract class BackItUpMusicViewBase : UserControl
    {
        protected BackItUpMusicViewBase()
        {
            Trace.SetMark(this.GetType().FullName + " (.ctor)");

            this.Loaded += this.self_Loaded;
            this.Unloaded += this.self_Unloaded;
        }

        /// <summary>
        /// Must return the list by the time Loaded fires, because the handlers subscribe to it with
        /// no null check.
        /// </summary>
        protected abstract ListBox ContentView { get; }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            this.ContentView.SelectionChanged += this.ContentView_SelectionChanged;
            this.ContentView.MouseDoubleClick += this.ContentView_MouseDoubleClick;
            this.ContentView.KeyDown += this.ContentView_KeyDown;

            // Only the playback and browsing music view models supply a selection to restore. Any
            // other data context leaves this null.
            System.Collections.IEnumerable selectedItems = null;
            if (this.DataContext is BackItUpMusicPlaybackViewModel)
            {
                var viewModel = this.DataContext as BackItUpMusicPlaybackViewModel;
                selectedItems = viewModel.SelectedItems;
            }
            else if (this.DataContext is BackItUpMusicBrowsingViewModel)
            {
                var viewModel = this.DataContext as BackItUpMusicBrowsingViewModel;
                selectedItems = viewModel.SelectedItems;
            }

            if (selectedItems.IsNullOrEmpty() == false)
            {
                this.ContentView.SetSelectedItemCollection(selectedItems);
            }
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            this.ContentView.SelectionChanged -= this.ContentView_SelectionChanged;
            this.ContentView.MouseDoubleClick -= this.ContentView_MouseDoubleClick;
            this.ContentView.KeyDown -= this.ContentView_KeyDown;
        }

        private void ContentView_SelectionChanged(object sender, System.EventArgs e)
        {
            this.SetSelectedItems();
        }

        private void ContentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var originalSource = e.OriginalSource as FrameworkElement;

            if (originalSource == null)
            {
                return;
            }

            // Double-clicks on empty space or anything outside a list item are ignored.
            var listItem = originalSource.TryFindAncestor<ListBoxItem>();

            if (listItem == null)
            {
                return;
            }

            ICommand command = null;
            // The browsing base is checked first. The playback view model is used only when the
            // data context is not a BackItUpBrowsingViewModelBase.
            if (this.DataContext is BackItUpBrowsingViewModelBase)
            {
                var viewModel = this.DataContext as BackItUpBrowsingViewModelBase;
                command = viewModel.PlayFilesCommand;
                // The command runs with a null parameter, and only when it exists and reports that
                // it can run.
                if ((command != null) && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
            else
            {
                if (this.DataContext is BackItUpMusicPlaybackViewModel)
                {
                    var viewModel = this.DataContext as BackItUpMusicPlaybackViewModel;
                    viewModel.Play();
                }
            }
        }

        private void ContentView_KeyDown(object sender, KeyEventArgs e)
        {
            // Return starts playback the same way as a double-click, but the key event is not
            // marked handled.
            if (e.Key == Key.Return)
            {
                ICommand command = null;
                if (this.DataContext is BackItUpBrowsingViewModelBase)
                {
                    var viewModel = this.DataContext as BackItUpBrowsingViewModelBase;
                    command = viewModel.PlayFilesCommand;
                    if ((command != null) && command.CanExecute(null))
                    {
                        command.Execute(null);
                    }
                }
                else
                {
                    if (this.DataContext is BackItUpMusicPlaybackViewModel)
                    {
                        var viewModel = this.DataContext as BackItUpMusicPlaybackViewModel;
                        viewModel.Play();
                    }
                }
            }
        }

        /// <summary>
        /// Taking the mouse capture on the link keeps the matching button-up event coming to it
        /// even if the pointer moves off. Marking the press handled keeps it from being treated as
        /// unhandled further up.
        /// </summary>
        protected void StartLinkCapture(object sender, MouseButtonEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            var dependencyObject = e.OriginalSource as DependencyObject;
            if (dependencyObject == null)
            {
                return;
            }

            var button = FindLinkItemByName(dependencyObject, "link");
            if (button != null)
            {
                button.CaptureMouse();

                e.Handled = true;
            }
        }

        protected void StopLinkCapture(object sender, MouseButtonEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            var dependencyObject = e.OriginalSource as DependencyObject;
            if (dependencyObject == null)
            {
                return;
            }

            var button = FindLinkItemByName(dependencyObject, "link");
            if (button != null)
            {
                // Acts only if StartLinkCapture took the capture. Releasing it and then checking
                // IsMouseOver means the shop opens only when the press and the release both land
                // on the link.
                if (button.IsMouseCaptured)
                {
                    button.ReleaseMouseCapture();

                    if (button.IsMouseOver)
                    {
                        var listItem = dependencyObject.TryFindAncestor<ListBoxItem>();
                        if (listItem != null)
                        {
                            var item = listItem.DataContext as IUIMediaItem;
                            if (item != null)
                            {
                                // The album artist is preferred. For example, an empty AlbumArtist
                                // with Artist "X" searches for "X".
                                var searchArtist = item.AlbumArtist;
                                if (searchArtist.IsNullOrEmpty())
                                {
                                    searchArtist = item.Artist;
                                }

                                Helper.GracenoteMetadataProvider.GoToMusicShop(searchArtist);
                            }
                        }
                    }
                }

                // The release is marked handled whenever the link is hit, even when no capture was
                // held.
                e.Handled = true;
            }
        }

        protected void SetSelectedItems()
        {
            // Skipped when the view is not loaded or the data context is not an
            // IBrowsingViewModel. OfType drops selected items that are not IUIMediaItem, and
            // ToList hands over a separate list.
            var viewModel = this.DataContext as Sdk.ViewModels.IBrowsingViewModel;
            if (this.IsLoaded && (viewModel != null))
            {
                viewModel.SetSelectedItems(this.ContentView.SelectedItems.OfType<IUIMediaItem>().ToList());
            }
        }

        /// <summary>
        /// Checks the element itself first, then looks through its ancestors for a Button with the
        /// given name. The result is null when neither matches.
        /// </summary>
        protected static Button FindLinkItemByName(DependencyObject originalSource, string name)
        {
            var button = originalSource as Button;
            if ((button != null) && (button.Name == name))
            {
                return button;
            }

            return originalSource.TryFindAncestor<Button>(item => item.Name == name);
        }
    }
}
