namespace Ellemex.Framework.MediaHome
{
    /// <summary>
    /// The media kind names that the library stores in <c>File.MediaKindString</c>, as AlbumUpgradeTask
    /// compares them.
    /// </summary>
    public static class MediaKind
    {
        public static readonly string Picture = Ellemex.Framework.MediaLibrary.MediaLibrary.MediaKindPictureString;

        public static readonly string Video = Ellemex.Framework.MediaLibrary.MediaLibrary.MediaKindVideoString;
    }
}
