namespace SelleVan.Common
{
    public enum MediaSortDirection
    {
        Ascending,
        Descending,
    }
}
