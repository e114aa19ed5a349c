namespace SelleVan.Common
{
    /// <summary>
    /// How a media library group is grouped.
    /// </summary>
    public enum GroupMode
    {
        None,
        MyAudio
    }
}
