/*
 * Describes one graphic by its path, thumbnail path, size and format fields, plus the group names
 * it is listed under. It copies itself field by field through the copy constructor used by Clone
 * and saves as a ClipArt favorite keyed by its path.
 */
using SelleVan.Assets.Interface;
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// A graphic (clip art, background, frame) of the content packs, or a PNG picture used as one.
    /// </summary>
    public class GraphicsAsset : Asset
    {
        /// <summary>
        /// The asset name is the file name without its extension; a null path gives a null name,
        /// and every graphic starts usable.
        /// </summary>
        public GraphicsAsset(string fullName)
            : base(fullName == null ? null : System.IO.Path.GetFileNameWithoutExtension(fullName), MediaTypes.Graphics)
        {
            AbsolutePath = fullName;
            CanUse = true;
        }

        public GraphicsAsset(string fullName, FrameSource thumbnailSource)
            : this(fullName)
        {
            // Sets the base class thumbnail field to the given source.
            _thumbnailSource = thumbnailSource;
        }

        public GraphicsAsset(GraphicsAsset asset)
            : base(asset)
        {
            AbsolutePath = asset.AbsolutePath;
            ThumbnailPath = asset.ThumbnailPath;
            CheckSum = asset.CheckSum;
            Width = asset.Width;
            Height = asset.Height;
            ColorDepth = asset.ColorDepth;
            StreamFormat = asset.StreamFormat;
            AspectRatio = asset.AspectRatio;
            CanUse = asset.CanUse;
            GraphicTypeName = asset.GraphicTypeName;
            GroupName = asset.GroupName;
            SubGroupName = asset.SubGroupName;
            PackageAffiliation = asset.PackageAffiliation;
        }

        public string AbsolutePath { get; set; }

        /// <summary>
        /// Same value as AbsolutePath, under the name other file assets use.
        /// </summary>
        public string FullName
        {
            get { return AbsolutePath; }
        }

        public string ThumbnailPath { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int ColorDepth { get; set; }

        public VMDStreamFormat StreamFormat { get; set; }

        public AspectRatio AspectRatio { get; set; }

        public bool CanUse { get; set; }

        public string GraphicTypeName { get; set; }

        public string GroupName { get; set; }

        public string SubGroupName { get; set; }

        public int PackageAffiliation { get; set; }

        public override FavoriteData GetDataForSave()
        {
            FavoriteData data = new FavoriteData();
            data.Type = FavoriteType.ClipArt;
            // The path is the favorite's key; a graphic without a path saves a null ID.
            data.ID = AbsolutePath;
            return data;
        }

        public override object Clone()
        {
            // Clones go through the copy constructor.
            return new GraphicsAsset(this);
        }
    }
}
