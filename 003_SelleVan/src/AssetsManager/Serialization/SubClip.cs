namespace SelleVan.AssetsManager.Serialization
{
    /// <summary>
    /// A marked range of a library file as the project file stores it.
    /// </summary>
    public class SubClip
    {
        public long Start;

        public long Stop;

        public bool IsFavorite;
    }
}
