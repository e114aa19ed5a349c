/*
 * Code-behind for a thumbnail grid of image and video place items, wired to
 * ImageVideoPlacesViewModel the same way as the list view. Selection is shared both ways with the
 * view model, double-click and Return run DefaultAction, and large resizes of contentRoot request
 * a clipped map of the new size. It keeps working after being unloaded and loaded again, because
 * Self_Unloaded swaps its handlers for a one-shot Self_Reloaded that re-attaches them on the next
 * Loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Library.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Elnolin.Locators;
using Elnolin.Models;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Controls;
using Elnolin.Sdk.Indexers;
using Elnolin.Sdk.Models.Options;
using Elnolin.Sdk.Providers;
using Elnolin.ViewModels;
using Elnolin.Sdk.List;
using Ellemex.MediaLibrary;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for ImageVideoPlacesDetailThumbnailView.xaml
    /// </summary>
    public partial class ImageVideoPlacesDetailThumbnailView : UserControl
    {
        /// <summary>
        /// A resize must exceed this fraction of a dimension before a new map is requested.
        /// </summary>
        private const double THRESHHOLD_RATIO = 0.2;

        /// <summary>
        /// Sizes at the last map request. They start at zero, so the first non-zero width triggers
        /// a request, and they are kept across reloads.
        /// </summary>
        private double currentWidth;
        private double currentHeight;

        public ImageVideoPlacesDetailThumbnailView()
        {
            InitializeComponent();

            Loaded += Self_Loaded;
            Unloaded += Self_Unloaded;

            contentRoot.SizeChanged += contentRoot_SizeChanged;
        }

        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            Loaded -= Self_Loaded;
            Unloaded -= Self_Unloaded;

            contentRoot.SizeChanged -= contentRoot_SizeChanged;

            // Removing before adding keeps Self_Reloaded subscribed only once, even if Unloaded
            // fires several times.
            Loaded -= Self_Reloaded;
            Loaded += Self_Reloaded;
        }

        /// <summary>
        /// Re-attaches Unloaded and SizeChanged but not Self_Loaded, so the view model's selection
        /// collection is handed to contentView only on the first load.
        /// </summary>
        private void Self_Reloaded(object sender, RoutedEventArgs e)
        {
            Loaded -= Self_Reloaded;
            Unloaded += Self_Unloaded;

            contentRoot.SizeChanged += contentRoot_SizeChanged;
        }

        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel.SelectedItems != null)
            {
                contentView.SetSelectedItemCollection(ViewModel.SelectedItems);
            }
        }

        private void contentRoot_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ViewModel == null)
                return;

            double newWidth = e.NewSize.Width;
            double newHeight = e.NewSize.Height;

            // From a width of 500, a change to 580 (80, not above 100) is ignored, while 620 (120)
            // requests a map.
            if ((currentWidth != newWidth) && (Math.Abs(newWidth - currentWidth) > (currentWidth * THRESHHOLD_RATIO)))
            {
                currentWidth = newWidth;
                currentHeight = newHeight;

                ViewModel.RetrieveClippedMap(newWidth, newHeight);
                return;
            }

            // Height uses the new height as its base: from 400 to 480, the change of 80 is not
            // above 96.
            if ((currentHeight != newHeight) && (Math.Abs(newHeight - currentHeight) > (newHeight * THRESHHOLD_RATIO)))
            {
                currentWidth = newWidth;
                currentHeight = newHeight;

                ViewModel.RetrieveClippedMap(newWidth, newHeight);
            }
        }

        ImageVideoPlacesViewModel ViewModel { get { return (ImageVideoPlacesViewModel)DataContext; } }

        private void contentView_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var fElement = e.OriginalSource as FrameworkElement;            
            // Only double-clicks on a list item go on.
            if (fElement == null ||  fElement.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>() == null)                
                return;

            // Ctrl or Shift double-clicks stay selection gestures and are not marked handled.
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control) &&
                !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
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

        private void contentView_SelectionChanged(object sender, System.EventArgs e)
        {
            if (ViewModel != null)
            {
                // Entries that are not IUIMediaItem are filtered out before the view model
                // receives the selection.
                ViewModel.SetSelectedItems(contentView.SelectedItems.OfType<IUIMediaItem>().ToList());
            }
        }
    }
}
