/*
 * Thumbnail size bounds from 100 to 338, with 140 as the automatic threshold.
 */
namespace Elnolin.Sdk.Helper
{
    public static class ThumbnailHelper
    {
        public const int MinThumbnailSize = 100;
        public const int MaxThumbnailSize = 338;
        public const int AutoThumbnailSizeThreshold = 140;
    }
}
