/*
 * Shows either the stack of places or the opened place's items. Both sit in the same Grid cell,
 * with one visible and the other collapsed according to the view model's PlaceViewMode. The view
 * follows whichever PlacesBrowsingViewModel is the DataContext. When the DataContext changes, it
 * unhooks the old one's PropertyChanged, hooks the new one and shows its current mode.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Elnolin.Sdk.Helper;
using MiniHub.ViewModels;

namespace MiniHub.Views
{
    /// <summary>
    /// Base of the places views: the stack of places (PlacesStackView) and, once a place is
    /// opened, its items; each of the two has its saved view setting.
    /// </summary>
    public class PlacesBrowsingView : UserControl
    {
        private readonly PlacesStackView stackView = new PlacesStackView();
        private readonly ListBox detailView = new ListBox();

        public PlacesBrowsingView()
        {
            // The detail list shows the items of the view model's CurrentGroup.
            detailView.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("CurrentGroup.Items"));
            var panel = new Grid();
            panel.Children.Add(stackView);
            panel.Children.Add(detailView);
            Content = panel;
            // The stack is shown until a view model arrives.
            ShowMode(PlaceViewMode.Stack);
            DataContextChanged += (sender, e) =>
            {
                var oldViewModel = e.OldValue as PlacesBrowsingViewModel;
                if (oldViewModel != null)
                {
                    // Unhooking stops a replaced view model from driving this view and from
                    // holding a reference to it.
                    oldViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                }

                var newViewModel = e.NewValue as PlacesBrowsingViewModel;
                if (newViewModel != null)
                {
                    newViewModel.PropertyChanged += ViewModel_PropertyChanged;
                    ShowMode(newViewModel.PlaceViewMode);
                }
            };
        }

        public ViewSetting StackSetting { get; protected set; }

        public ViewSetting DetailSetting { get; protected set; }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PlaceViewMode")
            {
                // The cast holds because the handler is attached only to PlacesBrowsingViewModel
                // instances.
                ShowMode(((PlacesBrowsingViewModel)sender).PlaceViewMode);
            }
        }

        private void ShowMode(PlaceViewMode mode)
        {
            // A mode other than Stack or Detail collapses both views.
            stackView.Visibility = mode == PlaceViewMode.Stack ? Visibility.Visible : Visibility.Collapsed;
            detailView.Visibility = mode == PlaceViewMode.Detail ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
