namespace MiniHub.ViewModels.Item
{
    /// <summary>
    /// Stored kinds of groups (FaceGroup.GroupType): the library's GroupTypeValue numbers.
    /// </summary>
    public static class GroupingTypes
    {
        public const long Image = 0;
        public const long Video = 1;
    }
}
