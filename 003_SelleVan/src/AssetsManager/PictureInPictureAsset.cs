namespace SelleVan.AssetsManager
{
    /// <summary>
    /// A picture-in-picture template of the content packs, grouped by its category.
    /// </summary>
    public class PictureInPictureAsset : Asset
    {
        public PictureInPictureAsset(string name)
            : base(name, MediaTypes.PictureInPictureTemplate)
        {
        }

        public PictureInPictureAsset(PictureInPictureAsset asset)
            : base(asset)
        {
            Category = asset.Category;
        }

        public string Category { get; set; }

        public override object Clone()
        {
            return new PictureInPictureAsset(this);
        }
    }
}
