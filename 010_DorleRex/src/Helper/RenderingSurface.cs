/*
 * Places the player's video output inside a WPF panel and keeps the player's display size in step
 * with that panel. MoveTo creates the render target on first use, a hosted control whose window
 * handle becomes the player's target window. It then moves the target between panels, moving the
 * SizeChanged subscription with it. Each size change is converted from device-independent units to
 * pixels on the target's screen and passed to the player as display area and, when enabled, as
 * reference resolution. Dispose unsubscribes and disposes the target.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms.Integration;
using DorleRex.Playback;

namespace DorleRex.Helper
{
    public class RenderingSurface : IDisposable
    {
        System.Windows.FrameworkElement renderTarget = null;
        DorleRex.Playback.Player mediaPlayer = null;
        /// <summary>
        /// On by default; when false, size changes update only the display area.
        /// </summary>
        bool isReferenceResolutionEnabled = true;

        public RenderingSurface(DorleRex.Playback.Player player)
        {
            mediaPlayer = player;
        }

        public Size ParentSize { get; private set; }

        public bool IsReferenceResolutionEnabled
        {
            get { return isReferenceResolutionEnabled; }
            set { isReferenceResolutionEnabled = value; }
        }

        private void Initialize()
        {
            InitializeWinHandleRendering();
        }

        private void InitializeWinHandleRendering()
        {
            // The target is created once and later MoveTo calls reuse it, so the player's target
            // window stays the same for this surface.
            if (null == renderTarget)
            {
                MediaPlayerControl win32Element = new MediaPlayerControl();
                this.mediaPlayer.TargetWindow = win32Element.Child.Handle;
                renderTarget = win32Element;
            }
        }

        private void InitializeWPFRendering()
        {
            if (null == renderTarget)
            {
                Image image = new Image();
                image.Source = mediaPlayer.RenderingSurfaceSource;
                image.Stretch = Stretch.Uniform;
                renderTarget = image;
            }
        }

        public void MoveTo(Panel newPanel)
        {
            // Initialize or re-initialize the rendering target as needed
            Initialize();

            // Moving to the current parent returns early, which also keeps SizeChanged from being
            // subscribed twice.
            Panel parentPanel = renderTarget.Parent as Panel;
            if (parentPanel == newPanel)
            {
                return;
            }

            // This will remove the renderTarget from the old parent panel and add it to the newPanel.
            if (parentPanel != null)
            {
                // A new delegate for the same instance method compares equal, so this removes the
                // earlier subscription.
                parentPanel.SizeChanged -= new SizeChangedEventHandler(renderingPanel_SizeChanged);
                parentPanel.Children.Remove(renderTarget);
            }

            if (newPanel != null)
            {
                newPanel.Children.Add(renderTarget);
                newPanel.SizeChanged += new SizeChangedEventHandler(renderingPanel_SizeChanged);
                // SizeChanged only reports later changes, so the new panel's current size is
                // pushed at once.
                OnParentPanelChanged(new Size(newPanel.ActualWidth, newPanel.ActualHeight));
            }

            // Raised only when a detached target gets a parent: on the first MoveTo into a panel,
            // or after an earlier MoveTo(null).
            if (parentPanel == null && newPanel != null)
            {
                // Notify that the rendering target has been changed
                RenderTargetAvailable?.Invoke(this, new EventArgs());
            }
        }

        void renderingPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            OnParentPanelChanged(e.NewSize);
        }

        private void OnParentPanelChanged(Size newSize)
        {
            // The pixel size depends on the monitor showing the target, which is looked up from
            // its window handle.
            var screen = System.Windows.Forms.Screen.FromHandle(renderTarget.GetHandle());
            ParentSize = new Size(
                NativeMethods.ConvertDIUToPixel(newSize.Width, screen),
                NativeMethods.ConvertDIUToPixel(newSize.Height, screen));

            if (isReferenceResolutionEnabled)
            {
                mediaPlayer.SetReferenceResolution(ParentSize);
            }

            mediaPlayer.DisplayArea = ParentSize;
        }

        public event EventHandler<EventArgs> RenderTargetAvailable;

        public bool IsRenderTargetAvailable
        {
            get
            {
                return renderTarget != null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The panel's handler is removed before the target is disposed. Afterwards both
                // references are null, so IsRenderTargetAvailable is false; the player itself is
                // only dereferenced, not disposed.
                Panel parentPanel = renderTarget?.Parent as Panel;
                if (parentPanel != null) parentPanel.SizeChanged -= new SizeChangedEventHandler(renderingPanel_SizeChanged);

                IDisposable disposableTarget = renderTarget as IDisposable;
                if (disposableTarget != null) disposableTarget.Dispose();

                renderTarget = null;
                mediaPlayer = null;
            }
        }
    }
}
