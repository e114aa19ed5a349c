using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// A connected device: the device view mode selectors (photos, videos, music, information) over the view of the one
    /// chosen, which gets its view model as DataContext where it sets none.
    /// </summary>
    [ExportView("Moveit.DeviceBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DeviceBrowsingView : UserControl
    {
        public DeviceBrowsingView()
        {
            InitializeComponent();
            DataContext = Locator.Instance.ViewModels["Moveit.DeviceBrowsing"];
        }
    }
}
