using System.Collections.Generic;
using System.IO;
using System.Linq;
using Elnolin.DataModel;
using Elnolin.Sdk.Interfaces;

namespace Elnolin.Helper
{
    public static class SlideshowItemExtensions
    {
        /// <summary>
        /// The slideshows to publish, each with the file it is written to: the slideshow's name with ".mp4" in the
        /// temporary slideshow folder (as the publishing names the files after the first).
        /// </summary>
        public static IEnumerable<SlideshowItem> ToSlideshowItems(this IEnumerable<PublishDataItemSlideshow> slideshows)
        {
            var folder = Path.Combine(Path.GetTempPath(), "ellemex.slideshowtmp");
            return slideshows.Select(slideshow => new SlideshowItem
            {
                Slideshow = slideshow,
                FileMediaItem = new FileMediaItem(Path.Combine(folder, ((INamedItem)slideshow).Name + ".mp4"))
            }).ToList();
        }
    }
}
