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
    }
}
