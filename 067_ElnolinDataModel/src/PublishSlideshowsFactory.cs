using System.ComponentModel.Composition;
using Elnolin.Sdk.ViewModels;
using NEE;

namespace Elnolin.DataModel
{
    /// <summary>
    /// MEF part that builds the timeline of a published slideshow, with the slideshow's theme
    /// template when it has one.
    /// </summary>
    [Export]
    public class PublishSlideshowsFactory
    {
        public NeTimeline Create(ISlideshow slideshow, TimelineVideoFormat format)
        {
            return slideshow.ToTimeline(format);
        }
    }
}
