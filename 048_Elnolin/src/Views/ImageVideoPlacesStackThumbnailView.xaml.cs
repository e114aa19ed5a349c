/*
 * Code-behind for the thumbnail places view, which keeps the group list and the item list mutually
 * exclusive and forwards each selection to the ImageVideoPlacesViewModel. Here a handler sets its
 * skip flag and clears the other list only when its own list still has a selection, so deselecting
 * everything in one list leaves the other list untouched. Double-click or Return on items runs
 * DefaultAction; on groups, it opens the detail view.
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
  /// Interaction logic for ImageVideoPlacesStackThumbnailView.xaml
  /// </summary>
  public partial class ImageVideoPlacesStackThumbnailView : UserControl
  {
    /// <summary>
    /// Each of the two skip flags is consumed by exactly one call of the opposite selection
    /// handler, which resets it and returns.
    /// </summary>
    private bool isGroupSelectChanged;
    private bool isItemsSelectChanged;
    private bool setSelectedItems;

    public ImageVideoPlacesStackThumbnailView()
    {
      InitializeComponent();
      Loaded += Self_Loaded;
    }

    /// <summary>
    /// Group selection wins over item selection when both are stored; the handler is removed and
    /// re-added so that repeated Loaded events do not subscribe it twice.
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
    /// Pushes a single externally selected item into contentView when that item is among its items;
    /// multi-selections, the detail view and this view's own writes are ignored.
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

    /// <summary>
    /// Only height changes reach the view model; a width-only resize is ignored.
    /// </summary>
    private void placeGroupGrid_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (e.HeightChanged)
      {
        ViewModel.SetPlaceGroupHeight(e.NewSize.Height);
      }
    }

    /// <summary>
    /// Hard cast: a null DataContext gives null, and another type throws InvalidCastException.
    /// </summary>
    private ImageVideoPlacesViewModel ViewModel
    {
      get
      {
        return (ImageVideoPlacesViewModel)this.DataContext;
      }
    }

    /// <summary>
    /// Runs the default action only when the click is inside a list item and neither Ctrl nor Shift
    /// is held; only then is the event marked handled.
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
    /// Writes the item selection to the view model first, with setSelectedItems raised for the
    /// duration of that call.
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

        this.setSelectedItems = true;
        ViewModel.SetSelectedItems(contentView.SelectedItems.OfType<Ellemex.MediaLibrary.IUIMediaItem>().ToList());
        this.setSelectedItems = false;

        // Example: deselecting the last item leaves the groups alone and sets no flag, so the next
        // group event is not skipped.
        if (!contentView.SelectedItems.IsNullOrEmpty())
        {
          this.isItemsSelectChanged = true;
          groupContentView.SetSelectedItemCollection(new System.Collections.Generic.List<Ellemex.MediaLibrary.IUIMediaItem>());
        }
      }
    }

    /// <summary>
    /// Same sequence for groups: write to the view model, then clear the item list only if some
    /// group is selected.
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

        this.setSelectedItems = true;
        ViewModel.SetSelectedGroups(groupContentView.SelectedItems.OfType<object>().ToList());
        this.setSelectedItems = false;

        if (!groupContentView.SelectedItems.IsNullOrEmpty())
        {
          this.isGroupSelectChanged = true;
          contentView.SetSelectedItemCollection(new System.Collections.Generic.List<Ellemex.MediaLibrary.IUIMediaItem>());
        }
      }
    }

    /// <summary>
    /// Passes the first selected group, or null if none is selected, rather than the clicked
    /// element.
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
    /// Return does the same as a double click, without the modifier checks.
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
