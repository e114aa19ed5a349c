/*
 * Sidebar category ids and int priorities. Top-level categories are 1000 apart, from 1000 to 4000,
 * and library entries are LibraryPriority plus an offset, so they fall between 4100 and 4420.
 * These pairs fit the parentId and priority arguments of ExportSidebarItemAttribute and
 * ExportSidebarItemsProviderAttribute.
 */
namespace Elnolin.Sdk
{
    /// <summary>
    /// Static values related to the sidebar including ids and priorities for reuse by external developers.
    /// </summary>
    public static class SidebarValues
    {
        /// <summary>
        /// The root parent id is null, and a null const string is still a valid attribute argument.
        /// </summary>
        public const string RootId = null;

        public const string EllemexStoreSidebarCategory = "Sidebar.EllemexStore";
        public const int EllemexStorePriority = 1000;

        public const string OpticalDiscSidebarCategory = "Sidebar.Disc";
        public const int OpticalDiscPriority = 2000;

        public const string DeviceSidebarCategory = "Sidebar.Device";
        /// <summary>
        /// Both device ids share DevicePriority, 3000.
        /// </summary>
        public const string DevicesSidebarCategory = "Sidebar.Devices";
        public const int DevicePriority = 3000;

        public const string LibrarySidebarCategory = "Sidebar.Library";
        public const int LibraryPriority = 4000;

        public const string ImageVideoSidebarCategory = "SidebarCategory.PhotoVideo";
        /// <summary>
        /// ImageVideoPriority is 4100; the IV entries follow at 4101 to 4107, then
        /// WatchedFoldersPriority at 4110 and IVFolderPriority at 4111.
        /// </summary>
        public const int ImageVideoPriority = LibraryPriority + 100;
        public const int ImageVideoAllPriority = LibraryPriority + 101;
        public const int IVMarkedPriority = LibraryPriority + 102;
        public const int IVSmartAlbumPriority = LibraryPriority + 103;
        public const int IVPlacesPriority = LibraryPriority + 104;
        public const int IVCustomAlbumPriority = LibraryPriority + 105;
        public const int IVPersonGroupPriority = LibraryPriority + 106;
        public const int IVPersonPlacePriority = LibraryPriority + 107;
        public const int WatchedFoldersPriority = LibraryPriority + 110;
        public const int IVFolderPriority = LibraryPriority + 111;

        public const string ImageSidebarCategory = "SidebarCategory.Photo";
        public const int ImagePriority = LibraryPriority + 130;

        public const string VideoSidebarCategory = "SidebarCategory.Video";
        public const int VideoPriority = LibraryPriority + 160;

        public const string ProjectsSidebarCategory = "SidebarCategory.Projects";
        public const int ProjectsPriority = LibraryPriority + 170;
        public const int ProjectsAllPriority = LibraryPriority + 180;

        public const string MusicCategory = "SidebarCategory.Music";
        /// <summary>
        /// MusicPriority is 4200, and its entries step by 10 from 4210 to 4260.
        /// </summary>
        public const int MusicPriority = LibraryPriority + 200;
        public const int MusicAllPriority = LibraryPriority + 210;
        public const int MusicMarkedPriority = LibraryPriority + 220;
        public const int MusicSmartPlaylistPriority = LibraryPriority + 230;
        public const int MusicPlaylistPriority = LibraryPriority + 240;
        public const int ITunesPlaylistPriority = LibraryPriority + 250;
        public const int WMPPlaylistPriority = LibraryPriority + 260;

        public const string MovieSidebarCategory = "SidebarCategory.Movie";
        public const int MoviePriority = LibraryPriority + 310;
        public const int MovieAllPriority = LibraryPriority + 320;

        public const string TVShowSidebarCategory = "SidebarCategory.TVShow";
        public const int TVShowPriority = LibraryPriority + 410;
        /// <summary>
        /// TVShowAllPriority, 4420, is the largest priority in this class.
        /// </summary>
        public const int TVShowAllPriority = LibraryPriority + 420;

        /// <summary>
        /// These two ids have no priority constant in this class.
        /// </summary>
        public const string OnlineStorageCategoryId = "SidebarCategory.OnlineStorageCategory";
        public const string BackItUpCategoryId = "SidebarCategory.BackItUp";
    }
}
