using System.Collections.Generic;

namespace SelleVan.Common
{
    /// <summary>
    /// A slideshow file's slides.
    /// </summary>
    public interface ISlideShowFile : IMediaFile
    {
        IEnumerable<SlideshowSegment> SlideArray { get; set; }
    }
}
