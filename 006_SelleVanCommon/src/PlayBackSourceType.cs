namespace SelleVan.Common
{
    /// <summary>
    /// What a player plays. The sources are made as MediaFile; the players test the same kind
    /// under the name VideoFile.
    /// </summary>
    public enum PlayBackSourceType
    {
        MediaFile,
        VideoFile = MediaFile,
        Timeline
    }
}
