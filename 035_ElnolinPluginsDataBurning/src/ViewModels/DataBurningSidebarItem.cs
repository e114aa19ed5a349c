using Elnolin.Plugins.DataBurning.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.DataBurning.ViewModels
{
    /// <summary>
    /// The data-burning page's entry at the sidebar's root, as the app store plug-in adds its own; it joins the sidebar only
    /// once the licensed plug-in entry (009) has loaded this assembly.
    /// </summary>
    [ExportSidebarItem(SidebarValues.RootId, SidebarValues.OpticalDiscPriority)]
    public class DataBurningSidebarItem : SidebarItem
    {
        public DataBurningSidebarItem()
            : base(null, ViewModes.Default)
        {
            SidebarTitle = Strings.IDS_DATABURNINGPLUGIN_TITLE;
        }

        public override string AutomationId
        {
            get { return SidebarValues.OpticalDiscSidebarCategory; }
        }
    }
}
