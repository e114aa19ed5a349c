using System.Windows;
using System.Windows.Controls;

namespace Disc2Device.Controls
{
  /// <summary>
  /// The destination lists over the main view model (its DataContext), and the start of the
  /// transfer to the chosen device.
  /// </summary>
  public partial class SpecialControl : UserControl
  {
    public SpecialControl()
    {
      InitializeComponent();
    }

    private void startButton_Click(object sender, RoutedEventArgs e)
    {
      var vm = DataContext as Disc2DeviceVM;
      if (vm != null)
        vm.StartTransfer();
    }
  }
}
