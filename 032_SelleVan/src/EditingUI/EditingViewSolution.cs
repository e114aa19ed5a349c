using SelleVan.Editing;
using SelleVan.Editing.Interface;
using SelleVan.Movie.Interface;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// The video editor's editing view: one manager, the movie being edited, its preview.
    /// </summary>
    public static class EditingViewSolution
    {
        private static readonly EditingViewManager _manager = new EditingViewManager();

        public static EditingViewManager Manager
        {
            get { return _manager; }
        }

        public static EditViewModel EditViewModel
        {
            get { return Manager.EditViewModel; }
        }

        /// <summary>
        /// The movie being edited (null before a title is loaded).
        /// </summary>
        public static IEditItem Current
        {
            get { return EditingSolution.Manager.CurrentItem; }
        }

        public static MovieMode CurrentMovieMode
        {
            get
            {
                var title = EditingSolution.Manager.CurrentTitle;
                return title == null ? default(MovieMode) : title.ActiveMode;
            }
        }

        public static PreviewViewModel PreivewView
        {
            get { return EditViewModel.PreviewViewModel; }
        }

        /// <summary>
        /// The editing model holds no subtitle track, so a movie has no subtitles to export.
        /// </summary>
        public static bool HasCurrentSubtitles()
        {
            return false;
        }

        /// <summary>
        /// Writes the movie's subtitles as SRT; false when there are none (see HasCurrentSubtitles).
        /// </summary>
        public static bool ExportCurrentSubtitleToSrtFile(string path)
        {
            return HasCurrentSubtitles();
        }
    }
}
