using System;
using Ellemex.Recode.Encoding.PTT.Helpers;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// A chapter mark on the playback slider: the chapter's name and where it starts, as a part
    /// (0..1) of the title. Chapter times are in 100 ns units, the title duration in ms.
    /// </summary>
    public class ChapterMarkerViewModel
    {
        public ChapterMarkerViewModel(ChaptersHelper.Chapter chapter, long titleDuration)
        {
            Name = chapter.Name;
            Start = TimeSpan.FromTicks(chapter.Start);
            Position = titleDuration > 0 ? Math.Min(1.0, chapter.Start / (titleDuration * 10000.0)) : 0;
        }

        public string Name { get; private set; }

        public TimeSpan Start { get; private set; }

        public double Position { get; private set; }
    }
}
