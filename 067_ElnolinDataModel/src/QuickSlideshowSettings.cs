using System;
using System.Collections.Generic;
using Ellemex.MediaLibrary;

namespace Elnolin.DataModel
{
    /// <summary>
    /// Settings of a quick slideshow: the time each photo is shown and the slides it shows.
    /// </summary>
    public class QuickSlideshowSettings
    {
        public TimeSpan SlideCoreDuration { get; set; }

        public IEnumerable<IUIMediaItem> Slides { get; set; }

        /// <summary>
        /// The video format a quick slideshow is rendered in unless the caller sets its own: 16:9, 1920 x 1080,
        /// 29.97 frames per second. A new instance on each read, so a caller may change it.
        /// </summary>
        public static TimelineVideoFormat DefaultFormat
        {
            get
            {
                return new TimelineVideoFormat
                {
                    AspectRatio = NEE.TLAspectRatio.TLAR_16_9,
                    Resolution = new System.Windows.Size(1920, 1080),
                    FrameDuration = FrameDuration.Fps29DPoint97
                };
            }
        }
    }
}
