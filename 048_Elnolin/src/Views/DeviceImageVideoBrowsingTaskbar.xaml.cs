/*
 * One taskbar layout is exported under a combined key, and two subclasses export it under separate
 * image and video keys. Each subclass reuses the base layout and sets its data context to the
 * matching view model, looked up by key in the shared locator.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for DeviceImageVideoBrowsingTaskbar.xaml
    /// </summary>
    [ExportTaskbar( "Moveit.DeviceImageVideoBrowsing" )]
    [PartCreationPolicy( CreationPolicy.NonShared )]
    public partial class DeviceImageVideoBrowsingTaskbar : UserControl
    {
        public DeviceImageVideoBrowsingTaskbar()
        {
            InitializeComponent();
        }
    }

    [ExportTaskbar( "Moveit.DeviceImageBrowsing" )]
    [PartCreationPolicy( CreationPolicy.NonShared )]
    public class DeviceImageBrowsingTaskbar : DeviceImageVideoBrowsingTaskbar
    {
        public DeviceImageBrowsingTaskbar()
        {
            // The base constructor runs first, so the layout is already loaded when its bindings
            // get this view model.
            DataContext = Locator.Instance.ViewModels[ "Moveit.DeviceImageBrowsing" ];
        }
    }

    [ExportTaskbar( "Moveit.DeviceVideoBrowsing" )]
    [PartCreationPolicy( CreationPolicy.NonShared )]
    public class DeviceVideoBrowsingTaskbar : DeviceImageVideoBrowsingTaskbar
    {
        public DeviceVideoBrowsingTaskbar()
        {
            // This mirrors the image taskbar but binds the same layout to the video browsing view
            // model.
            DataContext = Locator.Instance.ViewModels[ "Moveit.DeviceVideoBrowsing" ];
        }
    }
}
