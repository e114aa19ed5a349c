/*
 * A context menu exported as a menu container for both device image and device video browsing,
 * with a new instance created for each import.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using System.ComponentModel.Composition;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for DeviceImageVideoBrowsingContextMenu.xaml
    /// </summary>
    [ExportMenuContainer( "Moveit.DeviceImageBrowsing" )]
    [ExportMenuContainer( "Moveit.DeviceVideoBrowsing" )]
    [PartCreationPolicy( CreationPolicy.NonShared )]
    public partial class DeviceImageVideoBrowsingContextMenu : CompositionItemsContainer
    {
        public DeviceImageVideoBrowsingContextMenu()
        {
            // Loads the menu content defined in the paired XAML.
            InitializeComponent();
        }
    }
}
