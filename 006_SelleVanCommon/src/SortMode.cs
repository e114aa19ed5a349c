namespace SelleVan.Common
{
    /// <summary>
    /// How a media library group is sorted.
    /// </summary>
    public enum SortMode
    {
        Name,
        MyAudio
    }
}
