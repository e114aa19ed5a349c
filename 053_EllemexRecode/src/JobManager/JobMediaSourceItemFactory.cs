using System;
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// Makes the job's entry for an item of the source, starting from the item's current choices.
    /// </summary>
    public static class JobMediaSourceItemFactory
    {
        public static JobMediaSourceItem Create(IItem item)
        {
            var jobItem = new JobMediaSourceItem(item.UniqueId);
            var subtitle = item as ISubtitleStream;
            if (subtitle != null)
            {
                jobItem.SubtitleOutputMode = subtitle.SubtitleOutputMode;
            }
            return jobItem;
        }
    }
}
