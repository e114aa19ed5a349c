/*
 * Movie category under the library whose visibility is decided once, at construction, by a license
 * limitation check. It offers a create-new context menu and returns a fixed automation id, with no
 * position index appended.
 */
using System.ComponentModel.Composition;
using Ellemex.License;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.Views;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportSidebarItem("Sidebar.Library", 4310)]
    public class MovieLibrarySidebarCategory : SidebarCategory
    {
        public const string AutomationIdString = "Sidebar.Movies";

        public MovieLibrarySidebarCategory()
            : base("SidebarCategory.Movie", Elnolin.Sdk.Resources.Strings.IDS_MOVIES, null, "MainViewMode.Undefined")
        {
            // Read once here and never re-evaluated in this class.
            IsVisible = LicenseHelper.GetLimitation(LicenseLimitationId.MediaHubBREnabled);
            ContextMenu = new ImageVideoSidebarContextMenu("SidebarContextMenuId.MovieCreateNew");
        }

        public override string AutomationId
        {
            get { return AutomationIdString;  }
        }
    }
}
