using System.Globalization;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Sidebar entry of a photo or video album or smart album; selecting it opens the manager's
    /// screen with the album as item context.
    /// </summary>
    public class AlbumSidebarItem : SidebarItem
    {
        public const string AutomationIdString = "Sidebar.Album";

        public AlbumSidebarItem(string title, string viewMode, object album)
            : base(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_album_16.png", viewMode, album)
        {
            SidebarTitle = title;
        }

        public override string AutomationId
        {
            get { return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", AutomationIdString, SidebarTitle); }
        }
    }
}
