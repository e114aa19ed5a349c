/*
 * Handles input on the recent destination list in the same way as the full list. A press inside an
 * item selects it, and the release or Return copies SelectedItem into the view model's
 * SelectedTargetDevice. Each commit sets SelectedDeviceIndex to -1 and raises its change
 * notification, which clears the other list's selection so only one list shows a selected device.
 */
namespace Disc2Device.Controls.Destination
{
  #region Using directives
  using System;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Shapes;
  using System.Drawing;
  using Helper;
  using D2DCOM;
  using Disc2Device.Helper;
  #endregion

  public partial class RecentDestDevices : UserControl
  {
    public RecentDestDevices()
    {
      InitializeComponent();

    }

    private void RecentDestDeviceList_KeyDown(object sender, KeyEventArgs e)
    {
      // Return commits whatever item is highlighted; with no selection the target becomes null.
      if (e.Key == System.Windows.Input.Key.Return)
      {
        (this.DataContext as Disc2Device.Disc2DeviceVM).SelectedTargetDevice = RecentDestDeviceList.SelectedItem as D2DTarget;
        (this.DataContext as Disc2Device.Disc2DeviceVM).SelectedDeviceIndex = -1;
        (this.DataContext as Disc2Device.Disc2DeviceVM).ReportPropertyChanged("SelectedDeviceIndex");
      }
    }

    private void RecentDestDeviceList_Loaded(object sender, RoutedEventArgs e)
    {
      // Gives the list logical focus within this control's focus scope once it loads.
      System.Windows.Input.FocusManager.SetFocusedElement(this, RecentDestDeviceList);
    }

    private void RecentDestDeviceList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      // Releases outside any ListBoxItem are ignored, so clicks on empty space leave the target
      // unchanged.
      if (System.Windows.Controls.ItemsControl.ContainerFromElement(sender as ItemsControl, e.OriginalSource as DependencyObject) as ListBoxItem is ListBoxItem)
      {
        (this.DataContext as Disc2Device.Disc2DeviceVM).SelectedTargetDevice = RecentDestDeviceList.SelectedItem as D2DTarget;
        (this.DataContext as Disc2Device.Disc2DeviceVM).SelectedDeviceIndex = -1;
        (this.DataContext as Disc2Device.Disc2DeviceVM).ReportPropertyChanged("SelectedDeviceIndex");
      }
    }

    private void RecentDestDeviceList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      ListBoxItem item = System.Windows.Controls.ItemsControl.ContainerFromElement(sender as ItemsControl, e.OriginalSource as DependencyObject) as ListBoxItem;
      if (item != null)
      {
        // The press counts only inside the item's bounds, measured in item coordinates and
        // truncated to whole pixels.
        var mousePos = new System.Drawing.Point((int)Mouse.GetPosition(item).X, (int)Mouse.GetPosition(item).Y);
        var rect = new System.Drawing.Rectangle(0, 0, (int)item.ActualWidth, (int)item.ActualHeight);
        if (rect.Contains(mousePos))
        {
          this.RecentDestDeviceList.SelectedItem = item.Content;
          (this.DataContext as Disc2Device.Disc2DeviceVM).SelectedDeviceIndex = -1;
          (this.DataContext as Disc2Device.Disc2DeviceVM).ReportPropertyChanged("SelectedDeviceIndex");
        }
      }
    }
  }
}
