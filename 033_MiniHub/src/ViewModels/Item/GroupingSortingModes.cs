namespace MiniHub.ViewModels.Item
{
    /// <summary>
    /// Stored sorting modes (FaceGroup.SortingMode) of the folder and timeline groups that the
    /// album lists show. The folder modes lie below the day modes (the album query tells them
    /// apart by comparing with ByDayByMonth); they follow the library's FaceGroupSortingMode
    /// numbers (0-5), which no file shows for these groups.
    /// </summary>
    public static class GroupingSortingModes
    {
        public const int ByFolderRootFolder = 6;
        public const int ByFolderSubFolder = 7;
        public const int ByDayByMonth = 8;
        public const int ByDayByEventYear = 9;
    }
}
