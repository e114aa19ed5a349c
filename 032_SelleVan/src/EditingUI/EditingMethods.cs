using SelleVan.Common;
using SelleVan.Editing;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// Questions the editing page asks about the movie being edited (the current title's timeline).
    /// </summary>
    public class EditingMethods : SingletonObject<EditingMethods>
    {
        private static Timeline CurrentTimeline
        {
            get
            {
                var item = EditingSolution.Manager.CurrentItem;
                return item == null ? null : item.Movie as Timeline;
            }
        }

        /// <summary>
        /// True when there is no timeline or no track holds an item.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                var timeline = CurrentTimeline;
                return timeline == null || !timeline.IsExistItemsOnTrack;
            }
        }

        /// <summary>
        /// Whether the movie changed since it was loaded or saved; clear resets the mark.
        /// </summary>
        public bool IsChanged(bool clear)
        {
            var timeline = CurrentTimeline;
            if (timeline == null)
                return false;
            bool changed = timeline.IsModified;
            if (clear)
                timeline.IsModified = false;
            return changed;
        }

        /// <summary>
        /// True when a track other than the main video track holds items.
        /// </summary>
        public bool HasOtherItems()
        {
            var timeline = CurrentTimeline;
            if (timeline == null)
                return false;
            foreach (var track in timeline.Tracks)
            {
                if (track != timeline.MainVideoTrack && track.Items.Count > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when the main video track holds an item.
        /// </summary>
        public bool HasMainVideoItem()
        {
            var timeline = CurrentTimeline;
            return timeline != null && timeline.MainVideoTrack != null && timeline.MainVideoTrack.Items.Count > 0;
        }

        /// <summary>
        /// Stops the editing preview.
        /// </summary>
        public void Pause()
        {
            EditingViewSolution.PreivewView.MainPlayback.Pause();
        }
    }
}
