/*
 * Sets every image item in an advanced-mode video track to one duration and keeps the following
 * items in step. For each image item, the difference between the target and current duration is
 * passed to Trim, then added to the start time of each later item in the same track and to any
 * linked item that sits in that track's own AudioTrack.
 */
namespace SelleVan.Editing.Extensions.AdvMode
{
    public static class TrackExtensions
    {
        /// <summary>
        /// Set duration for all image item in the specified track
        /// </summary>
        /// <param name="videoTrack">Track to oprate</param>
        /// <param name="duration">Duration to set</param>
        public static void SetDurationForAllImage(this VideoTrack videoTrack, long duration)
        {
            if (videoTrack != null && duration != 0)
            {
                foreach (VisualItem visualItem in videoTrack.Items)
                {
                    if (visualItem is ImageItem)
                    {
                        // The delta is the target minus the current length: a 3000-tick image set
                        // to 5000 gives +2000, so every later item starts 2000 later, while a
                        // 7000-tick image gives −2000 and pulls them earlier.
                        long offset = visualItem.Duration;
                        long distoffset = duration - offset;
                        visualItem.Trim(false, distoffset);
                        for (int i = videoTrack.Items.IndexOf(visualItem) + 1; i < videoTrack.Items.Count; i++)
                        {
                            videoTrack.Items[i].StartTime += distoffset;
                            SourceItem sourceItem = videoTrack.Items[i] as SourceItem;
                            if (sourceItem != null && sourceItem.LinkedItem != null)
                            {
                                // Linked items on any other track are left where they are; only a
                                // link into this track's paired AudioTrack is moved.
                                Track at = sourceItem.LinkedItem.FindParent<Track>();
                                if (videoTrack.AudioTrack == at)
                                {
                                    sourceItem.LinkedItem.StartTime += distoffset;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
