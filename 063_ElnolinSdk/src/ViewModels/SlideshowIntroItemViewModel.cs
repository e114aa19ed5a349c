namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// The intro of a slideshow, as an item before its media items.
    /// </summary>
    public class SlideshowIntroItemViewModel : SlideshowIntroOutroItemViewModelBase
    {
    }
}
