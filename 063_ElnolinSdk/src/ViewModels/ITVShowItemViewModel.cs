namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Represents Folder item for TVShowBrowsingView
    /// </summary>
    public interface ITVShowItemViewModel
    {
        TVShowMetadata Metadata { get; }
    }
}
