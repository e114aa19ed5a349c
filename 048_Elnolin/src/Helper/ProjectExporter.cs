using System.Xml.Linq;
using Elnolin.DataModel;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Helper
{
    /// <summary>
    /// Base of the exporters that hand a hub project (a slideshow and its timeline file) to another program
    /// as a MediaHubProject XML document.
    /// </summary>
    public abstract class ProjectExporter
    {
        /// <summary>
        /// The element that describes one slideshow of the project: its name, its theme and the timeline file
        /// written for it.
        /// </summary>
        protected static XElement CreateSlideshowElement(ISlideshow slideshow, string timelinePath)
        {
            return new XElement("Slideshow",
                                new XAttribute("Name", slideshow.Name ?? string.Empty),
                                new XAttribute("Theme", slideshow.ThemeName ?? string.Empty),
                                new XAttribute("Timeline", timelinePath));
        }
    }

    /// <summary>
    /// What the project exporters share.
    /// </summary>
    public static class ProjectExporterHelpers
    {
        /// <summary>
        /// The video format the timeline of an exported slideshow is made in: a slideshow stores none, so it is
        /// the format quick slideshows are rendered in.
        /// </summary>
        public static TimelineVideoFormat GetVideoFormatFor(ISlideshow slideshow)
        {
            return QuickSlideshowSettings.DefaultFormat;
        }
    }
}
