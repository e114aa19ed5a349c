namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// The map's HTML resources (thumbnails and images) for the places of images; exported into the
    /// SDK's container.
    /// </summary>
    public interface IHTMLResourceImagePlaceProvider : IHTMLResourceProvider
    {
    }
}
