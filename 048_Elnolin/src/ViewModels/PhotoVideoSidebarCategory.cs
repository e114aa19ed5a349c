/*
 * Adds the photos-and-videos category to the library sidebar at the image/video priority,
 * identified by the same value it gives as its automation id.
 */
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The library's photos-and-videos category, which holds the place groups (PlaceGroupItemsProvider).
    /// </summary>
    [ExportSidebarItem(SidebarValues.LibrarySidebarCategory, SidebarValues.ImageVideoPriority)]
    public class PhotoVideoSidebarCategory : SidebarCategory
    {
        /// <summary>
        /// Passes the category id, the localized title, null and "MainViewMode.Undefined" to the
        /// base category.
        /// </summary>
        public PhotoVideoSidebarCategory()
            : base(SidebarValues.ImageVideoSidebarCategory, Resources.Strings.IDS_PHOTOS_AND_VIDEOS, null, "MainViewMode.Undefined")
        {
        }

        public override string AutomationId
        {
            get { return SidebarValues.ImageVideoSidebarCategory; }
        }
    }
}
