/*
 * Keeps a separate overlay window, built by a subclass, lying exactly over this control's area on
 * screen. On load, it finds the playback window, its rendering container and its display area, and
 * creates the overlay if none exists. It then makes the playback window the overlay's owner,
 * subscribes to move and resize events and shows the overlay; each of those events re-runs the
 * placement. On unload, it removes the subscriptions and closes the overlay, so a later load
 * starts with a new one.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorleRex.Timeline.View
{
    public abstract class OverlayWindowHolder : System.Windows.Controls.Control
    {
        public OverlayWindowHolder()
        {
            Loaded += OverlayWindowHolder_Loaded;
            Unloaded += OverlayWindowHolder_Unloaded;
        }

        Panel _host;
        Window _hostWindow;

        FrameworkElement _previewGrid;

        public Window Overlay { get; private set; }

        /// <summary>
        /// Called from the Loaded handler only when no overlay exists, so it runs once per load
        /// after each unload.
        /// </summary>
        protected abstract Window CreateOverlayWindow();

        private void OverlayWindowHolder_Unloaded(object sender, RoutedEventArgs e)
        {

            if (_host != null)
            {
                _hostWindow.LocationChanged -= Host_LocationChanged;
                _hostWindow.SizeChanged -= MainWindow_PosChanged;

                _host.SizeChanged -= Host_SizeChanged;
                _previewGrid.SizeChanged -= Host_SizeChanged;
                // Clearing the fields makes the next Loaded fetch the playback window parts and
                // subscribe afresh.
                _host = null;
                _hostWindow = null;
                _previewGrid = null;
            }
            if (Overlay != null)
            {
                Overlay.Close();
                // A closed WPF window cannot be shown again, so the reference is dropped and the
                // next load creates a new overlay.
                Overlay = null;
            }
        }

        private void OverlayWindowHolder_Loaded(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;

            _hostWindow = mainWindow.VideoPlaybackViewModel.PlaybackWindow;
            _host = mainWindow.VideoPlaybackViewModel.PlaybackWindow.renderingSurfaceContainer;
            _previewGrid = mainWindow.VideoPlaybackViewModel.PlaybackWindow.displayarea;
     
            // With no rendering container, no overlay is created and no events are subscribed.
            if (_host == null)
                return;

            if (Overlay == null)
                Overlay = CreateOverlayWindow();

            _hostWindow.LocationChanged += Host_LocationChanged;
            _hostWindow.SizeChanged += MainWindow_PosChanged;
            _host.SizeChanged += Host_SizeChanged;
            _previewGrid.SizeChanged += Host_SizeChanged;

            // An owned window stays above its owner and is minimized and closed along with it.
            Overlay.Owner = _hostWindow;
            UpdateOverlayPosition();
            Overlay.Show();
        }

        private void MainWindow_PosChanged(object sender, SizeChangedEventArgs e)
        {

            UpdateOverlayPosition();
        }

        private void Host_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateOverlayPosition();
        }

        private void Host_LocationChanged(object sender, EventArgs e)
        {
            UpdateOverlayPosition();
        }

        public void UpdateOverlayPosition()
        {
            try
            {
                
                // A new overlay, not shown yet, is placed too: the Visible set below shows it.
                if (Overlay != null)
                {
                    Point location = this.PointToScreen(new Point());
                    Overlay.Visibility = Visibility.Hidden;
                    var source = PresentationSource.FromVisual(this);
        
                    // PointToScreen returns device pixels, while Top and Left take
                    // device-independent units, so each axis is scaled by the inverse DPI factor.
                    // At 150% scaling M11 is 1/1.5, so a control 300 pixels from the screen's left
                    // edge gets a Left of 200.
                    Overlay.Top = location.Y * source.CompositionTarget.TransformFromDevice.M22;
                    Overlay.Left = location.X * source.CompositionTarget.TransformFromDevice.M11;

                    Overlay.Width = this.ActualWidth;
                    Overlay.Height = this.ActualHeight;
                    Overlay.Visibility = Visibility.Visible;

                }
            }
            catch (Exception)
            {
            }

        }
    }
}
