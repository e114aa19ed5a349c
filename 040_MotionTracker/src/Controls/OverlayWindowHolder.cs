/*
 * Keeps a separate top-level window sized and placed exactly over this control's screen area, with
 * a subclass supplying the window. On Loaded it resolves the main window, the sample player panel
 * and the edit preview from a PreviewViewModel DataContext. It then creates the overlay through
 * CreateOverlayWindow, subscribes to the window's moves and to both panels' size changes, and
 * shows the overlay. Each of those events re-runs the same placement routine. On Unloaded the
 * overlay is closed later at idle priority and the handlers are removed, so the next Loaded starts
 * over with a fresh window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace MotionTracker.Controls
{
    public abstract class OverlayWindowHolder : Control
    {
        public OverlayWindowHolder()
        {
            this.Loaded += OverlayWindowHolder_Loaded;
            this.Unloaded += OverlayWindowHolder_Unloaded;
        }

        /// <summary>
        /// Set only by the Loaded and Unloaded handlers; it is null before the first successful
        /// load and after each unload.
        /// </summary>
        public Window Overlay
        {
            get;
            private set;
        }

        private void OverlayWindowHolder_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.Overlay != null)
            {
                var overlay = this.Overlay;
                this.Overlay = null;
                // Overlay is cleared first so a following Loaded creates a new window. Closing
                // waits until the dispatcher is idle and is skipped if the dispatcher has begun
                // shutting down by then.
                overlay.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new System.Action(() =>
                {
                    if (!overlay.Dispatcher.HasShutdownStarted)
                    {
                        overlay.Close();
                    }
                }));
            }

            if (_host != null)
            {
                _hostWindow.LocationChanged -= Host_LocationChanged;
                _host.SizeChanged -= Host_SizeChanged;
                _previewGrid.SizeChanged -= Host_SizeChanged;
                _previewGrid = null;
                _host = null;
            }
        }

        private Panel _host;
        private Window _hostWindow;
        private UserControl _previewGrid;

        private void OverlayWindowHolder_Loaded(object sender, RoutedEventArgs e)
        {
            _hostWindow = Window.GetWindow(this) as MainWindow;
            _host = (((DataContext as EditingUI.PreviewViewModel)?._playbackPanel as EditingUI.PlaybackPanel))?.SamplePlayer;
            _previewGrid = (DataContext as EditingUI.PreviewViewModel)?.EditPreview;
            // Without a sample player panel, no overlay is created or shown for this load.
            if (_host == null)
                return;

            // Because Unloaded clears Overlay, every load that reaches this point calls the
            // subclass factory again.
            if (this.Overlay == null)
            {
                this.Overlay = this.CreateOverlayWindow();
            }
            _hostWindow.LocationChanged += Host_LocationChanged;
            _host.SizeChanged += Host_SizeChanged;
            _previewGrid.SizeChanged += Host_SizeChanged;
            // Owning the overlay keeps it above the main window and minimises it along with that
            // window.
            this.Overlay.Owner = _hostWindow;
            // The overlay is placed before Show so it first appears in the right spot.
            this.UpdateOverlayPosition();
            this.Overlay.Show();
        }

        private void Host_SizeChanged(object sender, SizeChangedEventArgs e)
        {
           UpdateOverlayPosition();
        }

        private void Host_LocationChanged(object sender, System.EventArgs e)
        {
            this.UpdateOverlayPosition();
        }

        private void UpdateOverlayPosition()
        {
            // PointToScreen gives device pixels, while Window.Top and Left are in
            // device-independent units. The TransformFromDevice diagonal converts between them: at
            // 150% scaling M11 = M22 = 1/1.5, so a screen x of 300 becomes Left 200.
            var position = this.PointToScreen(new Point(0, 0));
            // The move and resize happen while the overlay is hidden, and the overlay is made
            // visible at the end of every call.
            Overlay.Visibility = Visibility.Hidden;
            PresentationSource source = PresentationSource.FromVisual(this);
            Overlay.Top = position.Y * (double)source.CompositionTarget.TransformFromDevice.M22;
            Overlay.Left = position.X * (double)source.CompositionTarget.TransformFromDevice.M11;
            // ActualWidth and ActualHeight are already device-independent, so they are copied
            // without scaling.
            Overlay.Width = this.ActualWidth;
            Overlay.Height = this.ActualHeight;
            Overlay.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Called on each Loaded that finds a host panel; the returned window is owned, shown and
        /// later closed by this base class.
        /// </summary>
        protected abstract Window CreateOverlayWindow();
    }
 }
