using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The sidebar's devices category (at the root): an entry for each connected device, which opens the device's view.
    /// </summary>
    [ExportSidebarItem(SidebarValues.RootId, SidebarValues.DevicePriority)]
    public class DeviceSidebarCategory : CommonDeviceSidebarCategory
    {
        public DeviceSidebarCategory()
            : base(Resources.Strings.IDS_MAIN_VIEW_TITLE_DEVICES, null, "MainViewMode.Undefined")
        {
        }

        public override string AutomationId
        {
            get { return SidebarValues.DevicesSidebarCategory; }
        }

        protected override SidebarItem CreateSidebarItem(DeviceItemViewModel deviceItemViewModel)
        {
            return new NonKwikDeviceSidebarItem(deviceItemViewModel);
        }
    }
}
