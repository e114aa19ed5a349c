namespace SelleVan.MediaAsset
{
    /// <summary>
    /// A favorite as the favorites store holds it.
    /// </summary>
    public class FavoriteItem
    {
        public string DisplayName { get; set; }

        public SelleVan.AssetsManager.FavoriteType CategoryType { get; set; }

        public bool IsSubClip { get; set; }

        public long MarkIn { get; set; }

        public long MarkOut { get; set; }
    }
}
