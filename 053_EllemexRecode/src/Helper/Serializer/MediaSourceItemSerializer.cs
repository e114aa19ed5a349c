using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.Helper.Serializer
{
    /// <summary>
    /// Keeps the user's choice on the items of a media source (which are used, their names and
    /// order, the subtitle output mode, a media item's trim, crop, rotation and split by chapter)
    /// in the job, by the items' unique ids, and puts it back on a source built again for the job.
    /// </summary>
    public static class MediaSourceItemSerializer
    {
        public static void Write(IMediaSource mediaSource, RecodeJob job)
        {
            if (mediaSource == null || job == null)
            {
                return;
            }
            foreach (IItem item in mediaSource.Descendants().Where(i => i.UniqueId != null))
            {
                var jobItem = new JobMediaSourceItem(item.UniqueId);
                jobItem.Enabled = item.Enabled;
                jobItem.Name = item.Name;
                jobItem.Index = item.Index;
                var subtitle = item as ISubtitleStream;
                if (subtitle != null)
                {
                    jobItem.SubtitleOutputMode = subtitle.SubtitleOutputMode;
                }
                var mediaItem = item as IMediaItem;
                if (mediaItem != null)
                {
                    jobItem.Trim = mediaItem.Trim;
                    jobItem.Crop = mediaItem.Crop;
                    jobItem.Rotate = mediaItem.Rotate;
                    jobItem.IsSpliteByChapter = mediaItem.IsSpliteByChapter;
                }
                job.AddJobMediaSourceItem(jobItem);
            }
        }

        /// <summary>
        /// Items the job holds nothing for keep their state.
        /// </summary>
        public static void Read(IMediaSource mediaSource, RecodeJob job)
        {
            if (mediaSource == null || job == null)
            {
                return;
            }
            foreach (IItem item in mediaSource.Descendants().ToList())
            {
                JobMediaSourceItem jobItem = job.GetJobMediaSourceItem(item.UniqueId);
                if (jobItem == null)
                {
                    continue;
                }
                if (item.CanChangeEnabled && item.Enabled != jobItem.Enabled)
                {
                    item.Enabled = jobItem.Enabled;
                }
                if (item.CanSetName && jobItem.Name != null)
                {
                    item.Name = jobItem.Name;
                }
                item.Index = jobItem.Index;
                var subtitle = item as ISubtitleStream;
                if (subtitle != null && subtitle.IsSubtitleOutputModeSupported)
                {
                    subtitle.SubtitleOutputMode = jobItem.SubtitleOutputMode;
                }
                var mediaItem = item as IMediaItem;
                if (mediaItem != null)
                {
                    mediaItem.Trim = jobItem.Trim;
                    mediaItem.Crop = jobItem.Crop;
                    mediaItem.Rotate = jobItem.Rotate;
                    mediaItem.IsSpliteByChapter = jobItem.IsSpliteByChapter;
                }
            }
        }
    }
}
