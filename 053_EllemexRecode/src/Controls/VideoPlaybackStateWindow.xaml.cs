using System.ComponentModel;
using System.Windows;
using Ellemex.Recode.Helper;

namespace Ellemex.Recode.Controls
{
    /// <summary>
    /// Floating window over the video that shows whether the playback runs, is paused or stopped.
    /// </summary>
    public partial class VideoPlaybackStateWindow : Window
    {
        private readonly GenericPlaybackController _controller;

        public VideoPlaybackStateWindow(GenericPlaybackController controller)
        {
            InitializeComponent();
            _controller = controller;
            DataContext = controller;
            if (_controller != null)
            {
                _controller.PropertyChanged += OnControllerPropertyChanged;
                Closed += (s, e) => _controller.PropertyChanged -= OnControllerPropertyChanged;
                ShowState();
            }
        }

        public AnchorPoint AnchorPoint { get; set; }

        private void OnControllerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.BeginInvoke((System.Action)ShowState);
        }

        private void ShowState()
        {
            txtState.Text = _controller.IsPlaying ? "\u25B6" : _controller.IsPaused ? "\u275A\u275A" : string.Empty;
        }
    }
}
