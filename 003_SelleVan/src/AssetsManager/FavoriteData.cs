namespace SelleVan.AssetsManager
{
    /// <summary>
    /// What is kept of a favorite: the file (or effect) it names, its kind and, for a clip, the
    /// marked range.
    /// </summary>
    public class FavoriteData
    {
        public string ID { get; set; }

        public FavoriteType Type { get; set; }

        public bool IsSubClip { get; set; }

        public long MarkIn { get; set; }

        public long MarkOut { get; set; }
    }
}
