using System;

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

        public JobMediaSourceItem Clone()
        {
            return (JobMediaSourceItem)MemberwiseClone();
        }
    }
}
