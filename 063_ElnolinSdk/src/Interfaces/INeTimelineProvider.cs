using System;
using System.Diagnostics.CodeAnalysis;
using Ellemex.Framework.MediaLibrary;
using NEE;

namespace Elnolin.Sdk.Interfaces
{
    /// <summary>
    /// This interface is used to create a timeline that contains the media item from mediaobject.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1709:IdentifiersShouldBeCasedCorrectly",
        MessageId = "Ne")]
    public interface INeTimelineProvider
    {
        /// <summary>
        /// Creates a timeline that contains a slideshow item from slideshow entity.
        /// </summary>
        /// <param name="slideshow">The slideshow entity which has the timeline.</param>
        /// <param name="width">The output video width.</param>
        /// <param name="height">The output video height.</param>
        /// <param name="framerate">The output video frame rate.</param>
        /// <returns>The created timeline entity.</returns>
        [SuppressMessage(
           "Microsoft.Naming",
           "CA1704:IdentifiersShouldBeSpelledCorrectly",
           MessageId = "framerate")]
        INeTimeline CreateTimelineForSlideshowEntity(Slideshow slideshow, int width, int height, Double framerate);

        /// <summary>
        /// Creates a timeline that contains the media item from the path info.
        /// </summary>
        /// <param name="file">The video file which has the timeline.</param>
        /// <param name="width">The output video width.</param>
        /// <param name="height">The output video height.</param>
        /// <param name="frameRate">The output video frame rate.</param>
        /// <returns>The created timeline entity.</returns>
        INeTimeline CreateTimelineForSlideshowEntity(Uri file, int width, int height, double frameRate);
    }
}
