/*
 * Hosts a web browser in its own window laid over a placement element of another window. It keeps
 * to that element's screen rectangle as the owner window moves or the element resizes. Its
 * visibility follows ShellContentChangedEvent messages from the Prism event aggregator, but only
 * for two named views. Dispose unsubscribes from the aggregator, detaches from the owner, and
 * stops and disposes the browser.
 */
using BackItUp.NLogger;
using BackItUp.Theme.Events;
using BackItUp.Theme.Models;
using BackItUp.Theme.Utility;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace BackItUp.Theme.CustomControl.WebBrowser
{
    /// <summary>
    /// WebBrowserOverlay.xaml 的交互逻辑
    /// </summary>
    public partial class WebBrowserOverlay : Window, IDisposable
    {
        private bool disposed = false;
        private FrameworkElement _placementTarget = null;
        private Window owner = null;

        public ExtendedWebBrowser WebBrowser
        {
            get { return _wb; }
        }

        public WebBrowserOverlay(FrameworkElement placementTarget)
        {
            InitializeComponent();

            _placementTarget = placementTarget;
            // The element must already sit in a window's visual tree, because the next lines
            // subscribe to that window's events.
            owner = Window.GetWindow(placementTarget);

            owner.LocationChanged += (d, e) => { OnSizeLocationChanged(); };
            _placementTarget.SizeChanged += (d, e) => { OnSizeLocationChanged(); };

            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            if (eventAggregator != null)
            {
                // ThreadOption.UIThread delivers each message on the UI thread, so the handler can
                // set Visibility directly.
                eventAggregator.GetEvent<ShellContentChangedEvent>().Subscribe(OnShellContentChanged, ThreadOption.UIThread);
            }

            // WPF refuses an Owner window that has not been shown yet, so the assignment waits
            // until the owner becomes visible.
            if (owner.IsVisible)
            {
                this.Owner = owner;
            }
            else
            {
                owner.IsVisibleChanged += (d, e) =>
                {
                    if (owner.IsVisible)
                    {
                        this.Owner = owner;
                    }
                };
            }
        }

        private void OnShellContentChanged(ShellContent obj)
        {
            // The comparison ignores case, so "onlinesigninview" also matches; messages about any
            // other view leave the overlay as it is.
            if (string.Compare(obj.CurrentViewName, "AccountUpgradeView", true ) != 0
                && string.Compare(obj.CurrentViewName, "OnlineSignInView", true) != 0)
            {
                return;
            }

            try
            {
                if (null == owner)
                {
                    return;
                }
                
                this.Visibility = obj.Visibility;
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("OnShellContentChanged Exception", ex);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            OnSizeLocationChanged();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        private void OnSizeLocationChanged()
        {
            // Any exception, for example when Owner has no presentation source yet, is swallowed.
            // The overlay then keeps its old position until the next size or location change.
            try
            {
                if (_placementTarget == null)
                {
                    return;
                }

                // get device independent point
                var location = _placementTarget.TranslatePoint(new Point(), Owner);
                var size = new Point(_placementTarget.ActualWidth, _placementTarget.ActualHeight);

                var source = (HwndSource)PresentationSource.FromVisual(Owner);
                var t = source.CompositionTarget;

                // get screen coordinate from device independent point
                location = t.TransformToDevice.Transform(location);
                // At 125% scaling a 400x300 element at (20, 60) becomes 500x375 at (25, 75), and
                // ClientToScreen then moves the point into screen coordinates.
                size = t.TransformToDevice.Transform(size);
                var p = new Win32.POINT(location);
                Win32.ClientToScreen(source.Handle, ref p);
                var s = new Win32.POINT(size);

                // MoveWindow works in raw pixels on the overlay's own window handle, bypassing WPF
                // layout for this window.
                Win32.MoveWindow(
                    (PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource).Handle,
                    p.X, p.Y, s.X, s.Y, true);

                LogHelper.UILogger.DebugFormat("PlacementTarget name: {0}, Set web browser control location, x: {1}, y: {2}, width: {3}, height: {4}", _placementTarget.Name, p.X, p.Y, s.X, s.Y);
            }
            catch (Exception)
            {
            }
        }

        public void AutoReSize()
        {
            // Runs a layout pass on this window before the position and size are recomputed.
            this.UpdateLayout();
            OnSizeLocationChanged();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                    if (eventAggregator != null)
                    {
                        eventAggregator.GetEvent<ShellContentChangedEvent>().Unsubscribe(OnShellContentChanged);
                    }

                    // With the target cleared, the size and location handlers, which stay
                    // subscribed, return at once in OnSizeLocationChanged.
                    _placementTarget = null;
                    this.Owner = null;
                    this.WebBrowser.Stop();
                    this.WebBrowser.Dispose();
                }

                // The flag makes later Dispose calls do nothing.
                disposed = true;
            }
        }

        #endregion
    }
}
