/*
 * Defines the sidebar category for Kwik media devices, with a fixed title, icon, view mode and
 * automation id. It turns each device view model into a KwikDeviceSidebarItem named after its
 * device.
 */
using Elnolin.Sdk.ViewModels;


namespace Elnolin.ViewModels
{
    public class KwikDeviceSidebarCategory : CommonDeviceSidebarCategory
    {
        public KwikDeviceSidebarCategory()
            :
            base("Kwik media devices", "pack://application:,,,/MediaHub.Core;Component/Resources/Icons/Android_Wifi_Device_16.png", "MainViewMode.Undefined")
        {
        }

        protected override SidebarItem CreateSidebarItem(DeviceItemViewModel deviceItemViewModel)
        {
            string name = "<unnamed device>";
            // The placeholder name applies only when the view model exists but its Device is null;
            // a null view model still reaches KwikDeviceSidebarItem, whose constructor throws
            // ArgumentNullException.
            if (deviceItemViewModel != null && deviceItemViewModel.Device != null)
            {
                name = deviceItemViewModel.Device.Name;
            }
            return new KwikDeviceSidebarItem(name, "pack://application:,,,/MediaHub.Core;Component/Resources/Icons/Android_Wifi_Device_16.png", "Moveit.DeviceBrowsing", deviceItemViewModel);
        }

        public override string AutomationId
        {
            get
            {
                return "Sidebar.KwikDevices";
            }
        }
    }
}
