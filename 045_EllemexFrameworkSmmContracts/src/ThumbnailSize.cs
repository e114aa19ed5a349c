namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Sizes of a thumbnail. A larger size has a larger value: ThumbnailQuery relies on the enum
    /// order to check that sizes run from large to small.
    /// </summary>
    public enum ThumbnailSize
    {
        Small
    }
}
