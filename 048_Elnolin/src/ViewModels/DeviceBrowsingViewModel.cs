using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A connected device ("Moveit.DeviceBrowsing", which the device sidebar entries select with the device as item
    /// context): it shows the view model of its content view mode (the device's photos, videos, music or information,
    /// chosen by the device view mode selectors), handing it the device.
    /// </summary>
    [ExportViewModel("Moveit.DeviceBrowsing")]
    public class DeviceBrowsingViewModel : ContentHostViewModel
    {
        public DeviceBrowsingViewModel()
        {
            ContentViewMode = "Moveit.DeviceImageBrowsing";
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);
            if (ContentViewModel != null)
            {
                ContentViewModel.ItemContext = newValue;
            }
        }

        protected override void OnShowingContent(MainViewModelBase content)
        {
            content.ItemContext = ItemContext;
        }
    }
}
