namespace SelleVan.AssetsManager.Serialization
{
    /// <summary>
    /// An audio file of the library as the project file stores it, with its tags (the album
    /// as the hex of its UTF-16 bytes).
    /// </summary>
    public class AudioFile : MediaFile
    {
        public string GroupName;

        public string Artist;

        public string Genre;

        public string Album;
    }
}
