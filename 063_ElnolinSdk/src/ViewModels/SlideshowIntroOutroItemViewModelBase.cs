namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// An item of a slideshow that stands for its intro or its outro (no media item), beside the
    /// slideshow's media items.
    /// </summary>
    public abstract class SlideshowIntroOutroItemViewModelBase
    {
    }
}
