using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The library's music category, which holds the playlist entry (PlaylistSidebarItem); it opens the music browsing
    /// screen.
    /// </summary>
    [ExportSidebarItem(SidebarValues.LibrarySidebarCategory, SidebarValues.MusicPriority)]
    public class MusicSidebarCategory : SidebarCategory
    {
        public MusicSidebarCategory()
            : base(SidebarValues.MusicCategory, Resources.Strings.IDS_MUSIC, null, MainViewMode.MusicBrowsing)
        {
        }

        public override string AutomationId
        {
            get { return SidebarValues.MusicCategory; }
        }
    }
}
