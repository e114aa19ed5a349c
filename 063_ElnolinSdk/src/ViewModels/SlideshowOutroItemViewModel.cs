namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// The outro of a slideshow, as an item after its media items.
    /// </summary>
    public class SlideshowOutroItemViewModel : SlideshowIntroOutroItemViewModelBase
    {
    }
}
