/*
 * Code-behind for a places view with two selectable lists: groupContentView holds place groups and
 * contentView holds media items. A selection in either list is written to the
 * ImageVideoPlacesViewModel, and then the other list is cleared, so only one kind of selection is
 * active at a time. The isGroupSelectChanged and isItemsSelectChanged flags let each handler skip
 * the one event that this clearing raises in the other list.
 */
using Ellemex.Library.Extensions;
using Elnolin.Helper;
using Elnolin.Sdk.List;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Elnolin.Views
{
  /// <summary>
  /// Interaction logic for ImageVideoPlacesStackListView.xaml
  /// </summary>
  public partial class ImageVideoPlacesStackListView : UserControl
  {
    private bool isGroupSelectChanged;
    private bool isItemsSelectChanged;
    /// <summary>
    /// True only while this view writes a selection to the view model, so ViewModel_PropertyChanged
    /// does not push that same selection back into contentView.
    /// </summary>
    private bool setSelectedItems;

    public ImageVideoPlacesStackListView()
    {
      InitializeComponent();
      Loaded += Self_Loaded;
    }

    /// <summary>
    /// Restores the stored selection on load, and groups take priority: stored items are restored
    /// only when SelectedGroups is null. Removing the PropertyChanged handler before adding it
    /// keeps a single subscription if Loaded fires again.
    /// </summary>
    private void Self_Loaded(object sender, RoutedEventArgs e)
    {
      if (ViewModel.SelectedGroups != null)
      {
        groupContentView.SetSelectedItemCollection(ViewModel.SelectedGroups);
      }
      else if (ViewModel.SelectedItems != null)
      {
        contentView.SetSelectedItemCollection(ViewModel.SelectedItems);
      }
      placeGroupGrid.SizeChanged += placeGroupGrid_SizeChanged;
      ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
      ViewModel.PropertyChanged += ViewModel_PropertyChanged;
    }

    /// <summary>
    /// Mirrors into contentView a selection made elsewhere. It acts only on the list page, outside
    /// this view's own writes, and only when exactly one item is selected and contentView shows
    /// that item; two selected items, or one item that is not in the list, leave the list
    /// unchanged.
    /// </summary>
    private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (this.IsLoaded && !this.setSelectedItems && this.DataContext is ImageVideoPlacesViewModel && !ViewModel.IsPlaceDetailView)
      {
        if (e.PropertyName.Equals("SelectedItems", StringComparison.OrdinalIgnoreCase) && contentView.ItemsSource != null && ViewModel.SelectedItems.Count == 1)
        {
          var content = contentView.ItemsSource.OfType<Ellemex.MediaLibrary.IUIMediaItem>();
          if (!content.IsNullOrEmpty() && content.Contains(ViewModel.SelectedItems.First()))
          {
            contentView.SetSelectedItemCollection(ViewModel.SelectedItems);
          }
        }
      }
    }

    private void placeGroupGrid_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (e.HeightChanged)
      {
        ViewModel.SetPlaceGroupHeight(e.NewSize.Height);
      }
    }

    private ImageVideoPlacesViewModel ViewModel
    {
      get
      {
        return (ImageVideoPlacesViewModel)this.DataContext;
      }
    }

    /// <summary>
    /// Acts only when the double click lands inside a list item, so clicks on empty space do
    /// nothing; with Ctrl or Shift held, the event stays unhandled.
    /// </summary>
    private void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      FrameworkElement fe = e.OriginalSource as FrameworkElement;
      if (fe == null)
      {
        return;
      }

      Elnolin.Sdk.List.ListBoxItem item = fe.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>();
      if (item == null)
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
    /// Sets isItemsSelectChanged before clearing the group list, so the group handler skips the
    /// event that the clearing raises.
    /// </summary>
    private void contentView_SelectionChanged(object sender, EventArgs e)
    {
      if (ViewModel != null)
      {
        if (this.isGroupSelectChanged)
        {
          this.isGroupSelectChanged = false;
          return;
        }

        this.isItemsSelectChanged = true;
        this.setSelectedItems = true;
        ViewModel.SetSelectedItems(contentView.SelectedItems.OfType<Ellemex.MediaLibrary.IUIMediaItem>().ToList());
        this.setSelectedItems = false;

        groupContentView.SetSelectedItemCollection(new System.Collections.Generic.List<Ellemex.MediaLibrary.IUIMediaItem>());
      }
    }

    /// <summary>
    /// Skips the event caused by the item handler; otherwise it stores the groups and clears the
    /// item list.
    /// </summary>
    private void groupContent_SelectionChanged(object sender, EventArgs e)
    {
      if (ViewModel != null)
      {
        if (this.isItemsSelectChanged)
        {
          this.isItemsSelectChanged = false;
          return;
        }

        this.isGroupSelectChanged = true;
        this.setSelectedItems = true;
        ViewModel.SetSelectedGroups(groupContentView.SelectedItems.OfType<object>().ToList());
        this.setSelectedItems = false;

        contentView.SetSelectedItemCollection(new System.Collections.Generic.List<Ellemex.MediaLibrary.IUIMediaItem>());
      }
    }

    /// <summary>
    /// Opens the first selected group, which is not necessarily the one under the pointer; with no
    /// selection, null is passed.
    /// </summary>
    private void groupContent_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      FrameworkElement fe = e.OriginalSource as FrameworkElement;
      if (fe == null)
      {
        return;
      }

      Elnolin.Sdk.List.ListBoxItem item = fe.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>();
      if (item == null)
      {
        return;
      }

      if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
      {
        e.Handled = true;
        ViewModel.GoToDetailView(groupContentView.SelectedItems.OfType<object>().FirstOrDefault());
      }
    }

    /// <summary>
    /// Return does the same as a double click, without the item or modifier checks.
    /// </summary>
    private void groupContent_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        ViewModel.GoToDetailView(groupContentView.SelectedItems.OfType<object>().FirstOrDefault());
      }
    }
  }
}
