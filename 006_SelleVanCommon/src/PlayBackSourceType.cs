namespace SelleVan.Common
{
    /// <summary>
    /// What a player plays.
    /// </summary>
    public enum PlayBackSourceType
    {
        MediaFile,
        VideoFile,
        Timeline
    }
}
