/*
 * Code-behind for a list of image and video place items that passes list interaction to the
 * ImageVideoPlacesViewModel held in DataContext. On load it hands the view model's selection
 * collection to contentView, and selection changes flow back through SetSelectedItems.
 * Double-click and Return run DefaultAction, and large size changes of contentRoot ask the view
 * model for a new clipped map. currentWidth and currentHeight keep the size of the last map
 * request.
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
    /// Interaction logic for ImageVideoPlacesDetailListView.xaml
    /// </summary>
    public partial class ImageVideoPlacesDetailListView : UserControl
    {
        /// <summary>
        /// A resize must exceed this fraction of a dimension before a new map is requested.
        /// </summary>
        private const double THRESHHOLD_RATIO = 0.2;

        /// <summary>
        /// Zero until the first request, so the first non-zero width always triggers one.
        /// </summary>
        private double currentWidth;
        private double currentHeight;

        public ImageVideoPlacesDetailListView()
        {
            InitializeComponent();

            Loaded += Self_Loaded;
            Unloaded += Self_Unloaded;

            contentRoot.SizeChanged += contentRoot_SizeChanged;
        }

        /// <summary>
        /// Detaches the handlers attached in the constructor, including Loaded itself, so the
        /// selection collection is not handed over again if the control is loaded a second time.
        /// </summary>
        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            Loaded -= Self_Loaded;
            Unloaded -= Self_Unloaded;

            contentRoot.SizeChanged -= contentRoot_SizeChanged;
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

            // Width is compared against the old width. From 500, a change to 580 is ignored
            // because 80 is not above 100, while 620 requests a map because 120 is. Both sizes are
            // stored so the next comparison starts from this size.
            if ((currentWidth != newWidth) && (Math.Abs(newWidth - currentWidth) > (currentWidth * THRESHHOLD_RATIO)))
            {
                currentWidth = newWidth;
                currentHeight = newHeight;

                ViewModel.RetrieveClippedMap(newWidth, newHeight);
                return;
            }

            // Height is measured against the new height: going from 400 to 480, the change of 80
            // is not above 96, so nothing is requested.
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
            // Double-clicks outside any list item, such as on empty space, are ignored.
            if (fElement == null || fElement.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>() == null)
                return;

            // With Ctrl or Shift held, the event stays unhandled, so the click remains a selection
            // gesture and does not run the default action.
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
                // OfType drops any selected entry that is not an IUIMediaItem.
                ViewModel.SetSelectedItems(contentView.SelectedItems.OfType<IUIMediaItem>().ToList());
            }
        }



    }
}
