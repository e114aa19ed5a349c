using SelleVan.Editing;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// The editing view's model of the movie being edited (the current title's timeline).
    /// </summary>
    public class TimelineViewModel
    {
        public Timeline Timeline
        {
            get
            {
                var item = EditingSolution.Manager.CurrentItem;
                return item == null ? null : item.Movie as Timeline;
            }
        }

        /// <summary>
        /// True while the movie is an unsaved copy of a template (the project opened from a
        /// template: its path is kept in EditingManager.IsTemplateProject).
        /// </summary>
        public bool IsCopyTemplate
        {
            get { return !string.IsNullOrEmpty(EditingSolution.Manager.IsTemplateProject); }
        }

        /// <summary>
        /// Saving as a template needs a movie with items.
        /// </summary>
        public bool CanShowTemplateDialog()
        {
            var timeline = Timeline;
            return timeline != null && timeline.IsExistItemsOnTrack;
        }

        /// <summary>
        /// Saves the movie as a template project (.nvt) beside the user's projects, through the
        /// host's save-as command.
        /// </summary>
        public void SaveTemplate()
        {
            if (CanShowTemplateDialog())
            {
                SelleVan.Common.AMCMethods.CommandHandler(SelleVan.Common.AMCCommandId.SaveTemplateProject, System.IntPtr.Zero, System.IntPtr.Zero);
            }
        }
    }
}
