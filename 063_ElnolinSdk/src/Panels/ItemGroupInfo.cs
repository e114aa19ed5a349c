namespace Elnolin.Sdk.Panels
{
    /// <summary>
    /// Where an item stands among the groups of a grouping list: its group (-1 when no group holds
    /// it), its place in the group, the size of the group and the list index of the group's first
    /// item.
    /// </summary>
    public struct ItemGroupInfo
    {
        public ItemGroupInfo(int groupIndex, int itemIndexInGroup, int itemsInGroup, int firstItemIndexInGroup)
        {
            GroupIndex = groupIndex;
            ItemIndexInGroup = itemIndexInGroup;
            ItemsInGroup = itemsInGroup;
            FirstItemIndexInGroup = firstItemIndexInGroup;
        }

        public int GroupIndex { get; private set; }

        public int ItemIndexInGroup { get; private set; }

        public int ItemsInGroup { get; private set; }

        public int FirstItemIndexInGroup { get; private set; }
    }
}
