// Stand-in for the burn engine's disc information dialog (Ellemex.Framework.Burn.UI): the
// recorders with the type and capacity of the disc in each.
using System.Windows;
using System.Windows.Controls;
using Ellemex.Framework.Burn.ViewModel;

namespace Ellemex.Framework.Burn.UI
{
    public class DiscInfoDialogWindow : Window
    {
        public DiscInfoDialogWindow(BurnEngine engine, BurnContext context)
        {
            var list = new ListBox();
            foreach (OpticalDevice device in engine.OpticalDevicesViewFactory(BurnEngine.DevicesFilterMode.All, false))
            {
                OpticalMedia disc = device.CurrentDiscInDrive;
                list.Items.Add(disc == null
                    ? device.UniqueMountID
                    : string.Format("{0} {1} {2}/{3}", device.UniqueMountID, disc.MediaType, disc.Capacity.freeCapacity.Bytes, disc.Capacity.totalCapacity.Bytes));
            }
            Content = list;
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
