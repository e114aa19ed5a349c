/*
 * A WPF user control base that connects a list box, supplied by a derived class, to the music view
 * model held in DataContext. On Loaded it hooks the list box's events, binds two dependency
 * properties to view-model paths, copies the view model's selection into the list and listens for
 * selection changes coming back from the view model; Unloaded undoes this. Selection flows both
 * ways, list to view model and view model to list, with a shared flag so that one direction does
 * not echo back into the other. Double-click and Enter run the view model's default action, and a
 * button named "link" inside an item is handled by capturing the mouse between press and release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

using Ellemex.Library.Diagnostics;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

using Elnolin.Controls;
using Elnolin.Helper;
using Elnolin.ViewModels;
using Ellemex.Core.UI.Model;

using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.List;

using Elnolin.ApplicationServices;

using ListBox = Elnolin.Sdk.List.ListBox;
using ListBoxItem = Elnolin.Sdk.List.ListBoxItem;

namespace Elnolin.Views
{
    public abstract class MediaItemMusicViewBase2 : UserControl
    {
        #region Protected Properties

        /// <summary>
        /// Read on every Loaded and Unloaded, so it must return the same non-null list box at both
        /// times for each subscription to be removed.
        /// </summary>
        protected abstract ListBox ContentView { get; }

        #endregion

        #region Constructors

        protected MediaItemMusicViewBase2()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            // Loaded and Unloaded can fire more than once, so each hookup in Loaded is paired with
            // a removal in Unloaded.
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        #endregion

        #region Event Handlers

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            ContentView.SelectionChanged += ContentView_SelectionChanged;
            ContentView.MouseDoubleClick += ContentView_MouseDoubleClick;
            ContentView.KeyDown += ContentView_KeyDown;
            ContentView.MouseLeftButtonDown += ContentView_MouseLeftButtonDown;

            var viewModel = DataContext as IMusicViewModel;
            // Whenever the view model's ItemContext changes, the property callback below scrolls
            // the list back to its first row.
            BindingOperations.SetBinding(this, ItemContextProperty, new Binding("ItemContext") { Source = viewModel, Mode = BindingMode.OneWay });
            // PlayingItem is bound only when DataContext also implements IPlaybackViewModel; the
            // source is still the IMusicViewModel reference.
            if (DataContext is IPlaybackViewModel)
                BindingOperations.SetBinding(this, PlayingItemProperty, new Binding("Controller.CurrentItem") { Source = viewModel, Mode = BindingMode.OneWay });

            var selectedItems = viewModel?.SelectedItems;
            // A null or empty view-model selection is not applied, so the list keeps whatever
            // selection it already has.
            if (!selectedItems.IsNullOrEmpty())
            {
                ContentView.SetSelectedItemCollection(selectedItems);
            }

            if (DataContext is ISelectionProvider selectionProvider)
            {
                selectionProvider.SelectionChanged += ISelectionProvider_SelectionChanged;
            }
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clearing the bindings stops the control from scrolling in response to view-model
            // changes while it is not loaded; Loaded sets them again.
            BindingOperations.ClearBinding(this, PlayingItemProperty);
            BindingOperations.ClearBinding(this, ItemContextProperty);

            ContentView.SelectionChanged -= ContentView_SelectionChanged;
            ContentView.MouseDoubleClick -= ContentView_MouseDoubleClick;
            ContentView.KeyDown -= ContentView_KeyDown;
            ContentView.MouseLeftButtonDown -= ContentView_MouseLeftButtonDown;

            if (DataContext is ISelectionProvider selectionProvider)
            {
                selectionProvider.SelectionChanged -= ISelectionProvider_SelectionChanged;
            }
        }

        private void ContentView_SelectionChanged(object sender, EventArgs e)
        {
            SetSelectedItems();
        }

        private void ContentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // When a device browsing view model reports that the music exists in the cloud,
            // double-clicks do nothing.
            if (CheckMusicIsInCloud())
            return;

            var element = e.OriginalSource as FrameworkElement;
            if (element == null)
                return;

            var buttonBase = element.TryFindAncestor<ButtonBase>();
            // Double-clicks on any button other than a CustomToggleButton are left to that button;
            // toggle buttons still run the default action.
            if (buttonBase != null && !(buttonBase is CustomToggleButton))
                return;

            var currentItem = element.TryFindAncestor<ListBoxItem>();
            // A double-click on empty space outside any item is ignored.
            if (currentItem == null)
                return;

            var viewModel = DataContext as IMusicViewModel;
            viewModel?.DefaultAction();
        }

        private void ContentView_KeyDown(object sender, KeyEventArgs e)
        {
            var viewModel = DataContext as IMusicViewModel;
            if (e.Key == Key.Return && viewModel != null)
            {
                viewModel.DefaultAction();
            }
        }

        private void ContentView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var element = e.OriginalSource as FrameworkElement;
            if (element == null)
                return;

            // Clicks inside an item are left to the list box's own selection handling; only clicks
            // on empty space clear the selection below.
            if (element.TryFindAncestor<ListBoxItem>() != null)
                return;

            // clicks on images are ignored as well
            if (element is Image)
                return;

            ContentView.SetSelectedItemCollection(new List<LibraryItemViewModel>());
        }

        private void ISelectionProvider_SelectionChanged(object sender, EventArgs e)
        {
            // The flag is shared with SetSelectedItems; if pushing the selection into the list
            // raises ContentView.SelectionChanged synchronously, SetSelectedItems sees the flag
            // and does not send the same selection back.
            if (isChangingSelection)
                return;

            isChangingSelection = true;

            var viewModel = DataContext as IMusicViewModel;
            var selectedItems = viewModel?.SelectedItems;
            if (!selectedItems.IsNullOrEmpty())
            {
                ContentView.SetSelectedItemCollection(selectedItems);
            }

            isChangingSelection = false;
        }

        protected void StartLinkCapture(object sender, MouseButtonEventArgs e)
        {
            if (e == null)
                return;

            var originalSource = e.OriginalSource as DependencyObject;
            if (originalSource == null)
                return;

            // Matches a Button named "link" at the clicked element or above it.
            var button = FindLinkItemByName(originalSource, "link");
            if (button != null)
            {
                // the link button captures the mouse; the click is completed in StopLinkCapture()
                button.CaptureMouse();
                // Marking the press handled keeps the list box from treating it as an item click.
                e.Handled = true;
            }
        }

        protected void StopLinkCapture(object sender, MouseButtonEventArgs e)
        {
            if (e == null)
                return;

            var originalSource = e.OriginalSource as DependencyObject;
            if (originalSource == null)
                return;

            var button = FindLinkItemByName(originalSource, "link");
            if (button != null)
            {
                // complete the link click started in StartLinkCapture()
                if (button.IsMouseCaptured)
                {
                    button.ReleaseMouseCapture();
                    // The click counts only when the mouse is released over the button; releasing
                    // elsewhere just drops the capture, as with an ordinary button click.
                    if (button.IsMouseOver)
                    {
                        var listBoxItem = originalSource.TryFindAncestor<ListBoxItem>();
                        if (listBoxItem != null)
                        {
                            if (listBoxItem.DataContext is IUIMediaItem item)
                            {
                                // Uses AlbumArtist, falling back to Artist when AlbumArtist is
                                // null or empty.
                                GracenoteMetadataProvider.GoToMusicShop(item.AlbumArtist.IsNullOrEmpty() ? item.Artist : item.AlbumArtist);
                            }
                        }
                    }
                }
                // Handled is set even when the button did not hold the capture, so the release
                // never reaches the list box.
                e.Handled = true;
            }
        }

        protected void SetSelectedItems()
        {
            if (isChangingSelection)
                return;

            isChangingSelection = true;

            // MediaView:
            var viewModel = DataContext as IMusicViewModel;
            // A music view model is updated only while the control is loaded. The shared-view
            // branch runs only when DataContext is not an IMusicViewModel at all, so an unloaded
            // music view is simply skipped.
            if (IsLoaded && viewModel != null)
            {
                viewModel.SetSelectedItems(ContentView.SelectedItems.OfType<IUIMediaItem>().ToList());
            }

            //Shared
            else if (viewModel == null && DataContext is BIUShareViewModelBase bIUShareViewModelBase)
            {
                bIUShareViewModelBase.SetSelectedItems(ContentView.SelectedItems.OfType<IUIMediaItem>().ToList());
            }

            isChangingSelection = false;
        }

        protected void ScrollIntoView(object currentItem)
        {
            if (currentItem != null)
            {
                // IndexOf returns -1 for an item that is not in the list, and scrolling is then
                // skipped.
                var index = ContentView.Items.IndexOf(currentItem);
                if (index >= 0)
                    ContentView.ScrollIndexIntoView(index);
            }
        }

        protected bool CheckMusicIsInCloud()
        {
            // True only for a DeviceMusicBrowsingViewModel whose IsMusicExistInCloud is set; every
            // other DataContext returns false.
            if (DataContext is IMusicViewModel viewModel && viewModel is DeviceMusicBrowsingViewModel device && device.IsMusicExistInCloud)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Protected Static Methods

        protected static Button FindLinkItemByName(DependencyObject originalSource, string name)
        {
            var button = originalSource as Button;
            // The clicked element itself is checked first, then its ancestors are searched for a
            // Button with the same name.
            if (button != null && button.Name == name)
                return button;

            return originalSource.TryFindAncestor<Button>(item => item.Name == name);
        }

        #endregion


        #region Dependency Properties

        /// <summary>
        /// Each change of the playing item scrolls it into view; a null value is ignored by
        /// ScrollIntoView.
        /// </summary>
        public static readonly DependencyProperty PlayingItemProperty = DependencyProperty.Register("PlayingItem", typeof(object), typeof(MediaItemMusicViewBase2), new UIPropertyMetadata((d, e) =>
        {
            var ctrl = (MediaItemMusicViewBase2)d;
            ctrl.ScrollIntoView(e.NewValue);
        }));


        /// <summary>
        /// Any change of ItemContext, whatever its new value, scrolls to index 0.
        /// </summary>
        public static readonly DependencyProperty ItemContextProperty = DependencyProperty.Register("ItemContext", typeof(object), typeof(MediaItemMusicViewBase2), new UIPropertyMetadata((d, e) =>
        {
            ((MediaItemMusicViewBase2)d).ContentView.ScrollIndexIntoView(0);
        }));

        #endregion

        #region Private member

        /// <summary>
        /// A re-entrancy guard set while a selection is being copied in either direction.
        /// </summary>
        bool isChangingSelection = false;

        #endregion
    }
}
