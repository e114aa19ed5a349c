namespace MiniHub
{
    /// <summary>
    /// The order in which the media browser (MiniHub) lists the items by date.
    /// </summary>
    public enum SortingOrder
    {
        Descending,
        Ascending
    }
}
