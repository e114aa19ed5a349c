/*
 * Registers a non-shared image browsing view under its export key and binds it to the view model
 * stored under the same key.
 */
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using System.ComponentModel.Composition;

namespace Elnolin.Views
{
    [ExportView("Moveit.DeviceImageBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceImageBrowsingView : DeviceImageVideoBrowsingView
    {
        public DeviceImageBrowsingView()
        {
            DataContext = Locator.Instance.ViewModels["Moveit.DeviceImageBrowsing"];
        }
    }
}
