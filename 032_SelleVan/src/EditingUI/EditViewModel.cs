using System.Linq;
using SelleVan.Editing;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// The editing view's model: the timeline and preview of the movie being edited. It imports the
    /// files that reach the editor from outside (MediaLibraryActionEvent) into the movie's library.
    /// </summary>
    public class EditViewModel
    {
        private readonly TimelineViewModel currentTimeline = new TimelineViewModel();
        private readonly PreviewViewModel previewViewModel = new PreviewViewModel();

        public EditViewModel()
        {
            EditingSolution.GetEvent<MediaLibraryActionEvent>().Subscribe(OnMediaLibraryAction);
        }

        public TimelineViewModel CurrentTimeline
        {
            get { return currentTimeline; }
        }

        public PreviewViewModel PreviewViewModel
        {
            get { return previewViewModel; }
        }

        /// <summary>
        /// Run once the movie has loaded: the first check after a project or files were opened ends
        /// the "first timeline setting" state.
        /// </summary>
        public void CheckTimelineSetting()
        {
            if (TimelineSetting.IsFirstTimelineSetting)
            {
                TimelineSetting.IsFirstTimelineSetting = false;
            }
        }

        internal void ImportFiles(System.Collections.Generic.IList<string> files)
        {
            var item = EditingSolution.Manager.CurrentItem;
            if (item == null || item.Library == null || files == null || files.Count == 0)
                return;
            item.Library.AddMediaAssetAsync(files.ToList(), true);
        }

        private void OnMediaLibraryAction(MediaLibraryActionEventArgs args)
        {
            if (args.Action == MediaLibraryAction.AddFilesToTl)
            {
                ImportFiles(args.Files);
            }
        }
    }
}
