namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Item kinds beside the library's media kinds, for inspectors and project providers.
    /// </summary>
    public enum MediaKindExtension
    {
        None
    }
}
