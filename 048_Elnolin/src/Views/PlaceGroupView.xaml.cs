/*
 * Grid of media items inside a place group, with image and video variants exported under view-mode
 * keys and bound to the matching view model from Locator. Handlers are attached in Loaded and
 * removed in Unloaded, so each load and unload pair leaves one subscription. On load it shares the
 * view model's selection collection with contentView and sends an analytics event. After that,
 * selection changes and newly bound item sources push the list's selection into the view model,
 * and double-click or Return runs the view model's default action.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.ViewModels;
using System.Windows.Input;
using Elnolin.Sdk.List;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for PlaceGroupView.xaml
    /// </summary>
    public partial class PlaceGroupView : UserControl
    {
        public PlaceGroupView()
        {
            InitializeComponent();

            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            contentView.SelectionChanged += contentView_SelectionChanged;
            contentView.TargetUpdated += contentView_TargetUpdated;

            // If DataContext is not this view model type, selection sharing and analytics are
            // skipped.
            var viewModel = DataContext as ImageVideoPlaceGroupViewModel;

            if (viewModel != null)
            {
                contentView.SetSelectedItemCollection(viewModel.SelectedItems);

                string action = "Manage Photo";
                string label = "Browsing photos in Group";

                // Any content type other than image or video keeps the photo defaults set above.
                switch (viewModel.CurrentContentType)
                {
                    case "ContentType.Image":
                        action = "Manage Photo";
                        label = "Browsing photos in Group";
                        break;
                    case "ContentType.Video":
                        action = "Manage Video";
                        label = "Browsing videos in Group";
                        break;
                }

                GAnalyticsHelper.TrackEvent("Group View", "General", action, label);
            }
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            contentView.TargetUpdated -= contentView_TargetUpdated;
            contentView.SelectionChanged -= contentView_SelectionChanged;
        }

        private void contentView_SelectionChanged(object sender, System.EventArgs e)
        {
            SelectItems();
        }

        private void contentView_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            // Only updates of ItemsSource count, so binding a new item set refreshes the view
            // model's selection from the list.
            if (e.Property == ItemsControl.ItemsSourceProperty)
            {
                SelectItems();
            }
        }

        private void SelectItems()
        {
            var viewModel = DataContext as ImageVideoPlaceGroupViewModel;

            if (viewModel != null)
            {
                // The typed range variable casts each element, so every selected item must be an
                // IUIMediaItem; otherwise ToList throws InvalidCastException.
                IEnumerable<IUIMediaItem> selectedItems =
                (from IUIMediaItem mediaItem in contentView.SelectedItems
                 select mediaItem);

                if (selectedItems != null)
                    viewModel.SetSelectedItems(selectedItems.ToList());
            }
        }

        private void ContentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var oFElement = e.OriginalSource as FrameworkElement;

            //Handle Check box
            var checkbox = oFElement.TryFindAncestor<CheckBox>();
            // Double-clicking a check box inside an item does not run the default action.
            if (checkbox != null)
                return;

            //Handle non-item
            var listboxItem = oFElement.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>();
            if (listboxItem == null)
                return;

            // Unlike the detail views, modifier keys are not checked and the event is not marked
            // handled.
            DefaultAction();
        }

        private void ContentView_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                DefaultAction();
            }
        }

        /// <summary>
        /// Looks up the view model on every call, so it does nothing while DataContext holds
        /// another type.
        /// </summary>
        private void DefaultAction() 
        {
            var viewModel = DataContext as ImageVideoPlaceGroupViewModel;
            if (viewModel != null)
                viewModel.DefaultAction();
        }
    }

    [ExportView("MainViewMode.ImagePlaceGroupBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImagePlaceGroupView : PlaceGroupView
    {
        public ImagePlaceGroupView()
        {
            // Runs after the base constructor has built the XAML, and picks the image place-group
            // view model by the export key.
            DataContext = Locator.Instance.ViewModels["MainViewMode.ImagePlaceGroupBrowsing"];
        }
    }

    [ExportView("MainViewMode.VideoPlaceGroupBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoPlaceGroupView : PlaceGroupView
    {
        public VideoPlaceGroupView()
        {
            // Picks the video place-group view model by its export key.
            DataContext = Locator.Instance.ViewModels["MainViewMode.VideoPlaceGroupBrowsing"];
        }
    }
}
