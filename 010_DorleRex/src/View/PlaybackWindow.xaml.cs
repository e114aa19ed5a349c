using System.Windows;

namespace DorleRex.View
{
    /// <summary>
    /// The editing window of a recording: the video (the player draws into renderingSurfaceContainer,
    /// with the subtitle overlay over it), the subtitle, zoom, audio and appearance panels, and the
    /// timeline. Its panels take their view models from the main window.
    /// </summary>
    public partial class PlaybackWindow : Window
    {
        public PlaybackWindow()
        {
            InitializeComponent();
            Loaded += PlaybackWindow_Loaded;
        }

        /// <summary>
        /// Set once the user has asked for manual subtitle editing in this window.
        /// </summary>
        public bool IsManualSubtitleClicked { get; set; }

        /// <summary>
        /// The player's picture is moved into this window once it is shown.
        /// </summary>
        private void PlaybackWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var mainWindow = Application.Current.MainWindow as MainWindow;
            mainWindow?.VideoPlaybackViewModel.CurrentPlaybackController.MoveRenderingSurfaceTo(renderingSurfaceContainer);
        }
    }
}
