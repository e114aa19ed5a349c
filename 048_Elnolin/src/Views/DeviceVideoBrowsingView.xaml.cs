/*
 * Registers a non-shared video browsing view under its export key and binds it to the view model
 * stored under the same key.
 */
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using System.ComponentModel.Composition;

namespace Elnolin.Views
{
    [ExportView("Moveit.DeviceVideoBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceVideoBrowsingView : DeviceImageVideoBrowsingView
    {
        public DeviceVideoBrowsingView()
        {
            DataContext = Locator.Instance.ViewModels["Moveit.DeviceVideoBrowsing"];
        }
    }
}
