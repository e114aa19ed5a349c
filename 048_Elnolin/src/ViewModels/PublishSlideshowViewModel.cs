using System.Collections.Generic;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Selected photos (and videos) published as a quick slideshow: a slideshow that is not kept in the library.
    /// </summary>
    public class PublishSlideshowViewModel : SlideshowViewModel
    {
        public PublishSlideshowViewModel(string name, IEnumerable<LibraryItemViewModel> items)
            : base(name, items)
        {
        }
    }
}
