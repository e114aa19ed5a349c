namespace SelleVan.Assets
{
    /// <summary>
    /// The thumbnail of a library asset.
    /// </summary>
    public class Thumbnail
    {
    }
}
