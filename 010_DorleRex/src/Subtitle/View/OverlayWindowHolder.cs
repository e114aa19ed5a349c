/*
 * Keeps a separate top-level window, supplied by a subclass through CreateOverlayWindow, laid
 * exactly over this control's area. On Loaded it takes the playback window, its rendering
 * container and its display area from the main window's VideoPlaybackViewModel. It then creates
 * the overlay once, makes the playback window its owner and repositions it whenever any of those
 * move or resize. On Unloaded it removes those handlers and closes the overlay.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
namespace DorleRex.Subtitle.View
{
    public abstract class OverlayWindowHolder : Control
    {
        public Window Overlay { get; private set; }

        Panel _host;
		Window _hostWindow;
		FrameworkElement _previewGrid;

		public OverlayWindowHolder()
        {
            this.Loaded += OverlayWindowHolder_Loaded;
            this.Unloaded += OverlayWindowHolder_Unloaded;
        }

        private void OverlayWindowHolder_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_host != null)
            {
				_hostWindow.LocationChanged -= Host_LocationChanged;
				_hostWindow.SizeChanged -= MainWindow_PosChanged;
				_host.SizeChanged -= Host_SizeChanged;
				_previewGrid.SizeChanged -= Host_SizeChanged;
				_host = null;
				_hostWindow = null;
				_previewGrid = null;
			}

            if (Overlay != null)
            {
                Overlay.Close();
                Overlay = null;
            }
        }

        void OverlayWindowHolder_Loaded(object sender, RoutedEventArgs e)
        {
            MainWindow MainWindow = Application.Current.MainWindow as MainWindow;
			_hostWindow = MainWindow.VideoPlaybackViewModel.PlaybackWindow;
			_host = MainWindow.VideoPlaybackViewModel.PlaybackWindow.renderingSurfaceContainer;
			_previewGrid = MainWindow.VideoPlaybackViewModel.PlaybackWindow.displayarea;
            // Without a rendering container nothing is subscribed and no overlay is shown.
            if (_host == null)
                return;

            if (Overlay == null)
                Overlay = CreateOverlayWindow();

			_hostWindow.LocationChanged += Host_LocationChanged;
			_hostWindow.SizeChanged += MainWindow_PosChanged;
			_host.SizeChanged += Host_SizeChanged;
			_previewGrid.SizeChanged += Host_SizeChanged;

			Overlay.Owner = _hostWindow;

            UpdateOverlayPosition();
            Overlay.Show();
        }

		private void MainWindow_PosChanged(object sender, SizeChangedEventArgs e)
		{
			UpdateOverlayPosition();
		}

		void Host_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateOverlayPosition();
        }

        void Host_LocationChanged(object sender, System.EventArgs e)
        {
            UpdateOverlayPosition();
        }

        private void UpdateOverlayPosition()
        {
            // PointToScreen gives device pixels, while Window.Left and Top take device-independent
            // units, so the point is scaled by TransformFromDevice: at 150% display scaling, a
            // pixel offset of 300 becomes 200.
            Point pos = this.PointToScreen(new Point(0, 0));
            // The overlay stays hidden while its bounds change and is shown again afterward.
            Overlay.Visibility = Visibility.Hidden;
            PresentationSource source = PresentationSource.FromVisual(this);
            Overlay.Top = pos.Y * source.CompositionTarget.TransformFromDevice.M22;
            Overlay.Left = pos.X * source.CompositionTarget.TransformFromDevice.M11;
            Overlay.Width = this.ActualWidth;
            Overlay.Height = this.ActualHeight;
            Overlay.Visibility = Visibility.Visible;
        }

        protected abstract Window CreateOverlayWindow();
    }
}
