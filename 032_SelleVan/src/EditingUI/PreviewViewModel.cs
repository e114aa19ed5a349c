using System.Windows;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// The editing view's preview: its playback and the selection drawn over the picture.
    /// </summary>
    public class PreviewViewModel
    {
        private readonly PlaybackController mainPlayback = new PlaybackController();

        public PlaybackController MainPlayback
        {
            get { return mainPlayback; }
        }

        /// <summary>
        /// The item selected in the preview; cleared when the window loses the editing page.
        /// </summary>
        public object SelectedItem { get; set; }

        public void ClearPreviewSelection()
        {
            Application.Current.Dispatcher.BeginInvoke((System.Action)(() => SelectedItem = null));
        }
    }
}
