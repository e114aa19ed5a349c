/*
 * A view that lists the files a result will remove and tells the main window how to set up its
 * title bar while the view is shown. The constructor picks the title from the result, reads the
 * thumbnail size from the saved settings and binds the view to itself. Each time the view is
 * loaded, it hands these values to Locator.SetTitleBar.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Resources;
using Ellemex.Duplicate.Views;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// Lists the files of a result that are marked to be removed (opened from the summary); the
    /// back button returns to the summary.
    /// </summary>
    public partial class ToDeleteView : UserControl, IViewCommon
    {
        public ToDeleteView(Duplicate duplicate, ItemResultTemplate result)
        {
            InitializeComponent();

            this.Result = result;
            // The title names the media kind of the removed files (the exact results are per kind).
            var first = result.RemovedItems == null ? null : result.RemovedItems.FirstOrDefault();
            // Only the first removed item is looked at. A list that starts with a video gets the
            // video title even if audio files follow, and a null list, an empty list or any other
            // kind gets the general title.
            if (first != null && first.Type == FileType.Video)
            {
                this.Title = Strings.IDS_TODELETE_VIDEO_TITLE;
            }
            else if (first != null && first.Type == FileType.Audio)
            {
                this.Title = Strings.IDS_TODELETE_AUDIO_TITLE;
            }
            else
            {
                this.Title = Strings.IDS_TODELETE_TITLE;
            }
            this.ThumbnailSize = global::Ellemex.Duplicate.Properties.Settings.Default.ThumbnailSize;
            // Bindings in the XAML read Result, Title and ThumbnailSize from the view itself.
            this.DataContext = this;
            // The title bar is set on Loaded rather than here, so it is applied again each time
            // the view is loaded.
            this.Loaded += this.self_Loaded;
        }

        public ItemResultTemplate Result { get; private set; }

        public bool IsShowMainWindowTitleBar { get { return true; } }

        public bool IsShowMainWindowBackButton { get { return true; } }

        public string Title { get; private set; }

        public bool IsShowRefreshButton { get { return false; } }

        public ICommand RefreshCommand { get { return null; } }

        public bool IsZoomVisible { get { return false; } }

        public bool IsZooming { get; set; }

        public int ThumbnailSize { get; set; }

        public ViewType CurrentViewType { get { return ViewType.ToDeleteView; } }

        public bool IsInProgressing { get { return false; } }

        public bool IsShowSimilarSettingCombox { get { return false; } }

        public bool IsShowMarkButton { get { return false; } }

        public bool IsShowViewTypeChangeButton { get { return false; } }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            Locator.SetTitleBar(this.IsShowMainWindowTitleBar, this.Title, this.IsShowMainWindowBackButton, this.IsShowRefreshButton, this.IsZoomVisible, this.IsZooming,
                this.ThumbnailSize, false, this.IsShowSimilarSettingCombox, this.IsShowViewTypeChangeButton);
        }
    }
}
