using System;
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// The choices a job keeps for one item of its source (by the item's id), so that they hold
    /// when the source is read again.
    /// </summary>
    public class JobMediaSourceItem
    {
        public JobMediaSourceItem(string uniqueId)
        {
            UniqueId = uniqueId;
        }

        public string UniqueId { get; private set; }

        /// <summary>
        /// How a subtitle is written out (<see cref="Ellemex.Recode.Encoding.SubtitleOutputMode"/>).
        /// </summary>
        public int SubtitleOutputMode { get; set; }

        public bool Enabled { get; set; }

        public string Name { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// The edits of a media item (<see cref="IMediaItem"/>).
        /// </summary>
        public TrimRange Trim { get; set; }

        public CropRect Crop { get; set; }

        public int Rotate { get; set; }

        public bool IsSpliteByChapter { get; set; }

        public JobMediaSourceItem Clone()
        {
            return (JobMediaSourceItem)MemberwiseClone();
        }
    }
}
