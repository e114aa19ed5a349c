namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Sizes of a thumbnail. A larger size has a larger value: ThumbnailQuery relies on the enum
    /// order to check that sizes run from large to small.
    /// </summary>
    public enum ThumbnailSize
    {
        None = 0,
        Pico16x12 = 1,
        Nano32x24 = 2,
        Micro64x48 = 3,
        Mini80x60 = 4,
        Mini = Mini80x60,
        S128x128 = 5,
        Size128x128 = S128x128,
        Small160x120 = 6,
        Small = Small160x120,
        Medium = Small160x120,
        Default = Small160x120,
        AudioVideoThumbnail = Small160x120,
        Large320x240 = 7,
        Large = Large320x240,
        PhotoThumbnail = Large320x240,
        // Sizes of their own beyond the extracted ones: the square and portrait tiles of the views,
        // the largest stored picture, the tiny and icon slots of a thumbnail file, and the two
        // slots a renamed file's thumbnail is copied to.
        Size152x152 = 8,
        M165x246 = 9,
        Size256x256 = 10,
        Maximum = 11,
        Tiny = 12,
        Icon = 13,
        New = 14,
        NewAlt = 15,
    }
}
