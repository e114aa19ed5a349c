using SelleVan.Common;

namespace SelleVan.Editing
{
    /// <summary>
    /// The sound format of a timeline as the project file stores it.
    /// </summary>
    public class TimelineAudioFormat
    {
        public AudioChannel Channel;

        public int SampleRate;
    }
}
