using System;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// An external subtitle file of a job: its path, position, language tag, delay (ms) and frame
    /// rate conversion.
    /// </summary>
    public class ProfileSubtitleAttributes
    {
        public ProfileSubtitleAttributes(int index, string path, int combineIndex)
        {
            Index = index;
            Path = path;
            CombineIndex = combineIndex;
            SourceFramerate = -1;
            OldFramerateIndex = -1;
            SubtitleTagIndex = -1;
        }

        public string Path { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// The 1-based merge position.
        /// </summary>
        public int CombineIndex { get; set; }

        /// <summary>
        /// The chosen entry of the language tag list; negative until one is chosen.
        /// </summary>
        public int SubtitleTagIndex { get; set; }

        /// <summary>
        /// Whether the subtitle is burnt in (the forced subtitle page).
        /// </summary>
        public bool IsForceSubtitle { get; set; }

        public bool DelayEnable { get; set; }

        public int Delay { get; set; }

        public bool FramerateEnable { get; set; }

        /// <summary>
        /// The frame rate of the source; negative when unknown.
        /// </summary>
        public double SourceFramerate { get; set; }

        /// <summary>
        /// The chosen entry of the frame rate list the subtitle was written for; negative when none.
        /// </summary>
        public int OldFramerateIndex { get; set; }

        public ProfileSubtitleAttributes Clone()
        {
            return (ProfileSubtitleAttributes)MemberwiseClone();
        }
    }
}
