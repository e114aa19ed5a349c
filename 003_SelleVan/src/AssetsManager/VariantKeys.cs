using SelleVan.Common;
namespace SelleVan.AssetsManager
{
    /// <summary>
    /// The keys under which the variant metadata of an asset is stored.
    /// </summary>
    public static class VariantKeys
    {
        /// <summary>
        /// Keys passed to IAcmeMetadataSink.SetMetadata for variant values.
        /// </summary>
        public static readonly string AspectRatio = "AspectRatio";
        public static readonly string Quality = "Quality";
        public static readonly string TvSystem = "TvSystem";
        public static readonly string Performance = "Performance";

    }
}
