/*
 * Shows DirectShow video in WPF by pointing a D3DImage at Direct3D 9 surfaces handed over by a
 * PresentHelper. The player picks a media-file or timeline graph builder from the source type. Its
 * playback events supply the PresentHelper when media opens, trigger an image refresh on each
 * ImageUpdated, and clear the back buffer when media closes. The same D3DImage is the source of
 * the player's own Image child and of the Image inside a separate D3DImageContainer, so one frame
 * can appear in two places in the visual tree. When the front buffer becomes available again, the
 * image is re-presented, and the source is rebuilt or the player refreshed depending on the OS
 * version.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace SelleVan.Common
{
    /// <summary>
    /// D3D image container
    /// </summary>
    public class D3DImageContainer : FrameworkElement
    {
        /// <summary>
        /// The video image
        /// </summary>
        public Image VideoImage
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public D3DImageContainer()
        {
            VideoImage = new Image();
            // Adding the Image as a visual child, together with the VisualChildrenCount and
            // GetVisualChild overrides below, is what lets WPF render and hit-test it.
            AddVisualChild(VideoImage);
        }

        /// <summary>
        /// Measures the override.
        /// </summary>
        /// <param name="availableSize">Size of the available.</param>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
        {
            // The desired size comes entirely from the Image, so it follows the D3DImage's pixel
            // size and the Image's stretch settings.
            VideoImage.Measure(availableSize);
            return (VideoImage.DesiredSize);
        }

        /// <summary>
        /// Arranges the override.
        /// </summary>
        /// <param name="finalSize">Size of the final.</param>
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            VideoImage.Arrange(new Rect(finalSize));
            return finalSize;
        }

        /// <summary>
        /// Children count of the visual object
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Get Visual child
        /// </summary>
        /// <param name="index">zero</param>
        /// <exception cref="System.IndexOutOfRangeException"></exception>
        protected override Visual GetVisualChild(int index)
        {
            // Index 0 returns the Image; any index above 0 throws.
            if (index > 0)
                throw new IndexOutOfRangeException();
            return VideoImage;
        }
    }

    /// <summary>
    /// The player that presents video through a D3DImage
    /// </summary>
    public class D3DImagePlayer : BasePlayer
    {
        /// <summary>
        /// Created in Init and shared by both Images. It is null before Init and after Uninit, and
        /// every handler checks for that.
        /// </summary>
        private D3DImage _d3dImage;
        private Image _videoImage;
        /// <summary>
        /// The surface pool taken from the MediaOpened event data. It is null before open and after
        /// close, which is why the dispatched callback reads it again.
        /// </summary>
        private PresentHelper _presentHelper;

        /// <summary>
        /// The visual container of the video image
        /// </summary>
        public D3DImageContainer Container
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public D3DImagePlayer()
        {
            _videoImage = new Image();
            AddVisualChild(_videoImage);
            // The player's own Image is its visual child. The Container is a separate element that
            // the caller places in the tree.
            Container = new D3DImageContainer();
        }
        /// <summary>
        /// Inits this instance.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            // The D3DImage is created only when absent, and it is attached to both Images at once.
            if (_d3dImage == null)
            {
                _d3dImage = new D3DImage();
                _d3dImage.IsFrontBufferAvailableChanged += D3DImage_IsFrontBufferAvailableChanged;
                _videoImage.Source = _d3dImage;
                Container.VideoImage.Source = _d3dImage;
            }

            // A builder is created only when none exists and a source is set. A MediaFile source
            // gets the media-file builder, any other type the timeline builder, and its media
            // events are routed to HandlePlaybackEvent.
            if (_builder == null && _source != null)
            {
                if (_source.Type == PlayBackSourceType.MediaFile)
                {
                    _builder = DirectShowBuilder.CreateHandler<D3DImageMediaFileBuilder>(true);
                }
                else
                {
                    _builder = DirectShowBuilder.CreateHandler<D3DImageTimelineBuilder>(true);
                }
                _builder.MediaEventHappened += HandlePlaybackEvent;
            }
        }
        /// <summary>
        /// Uninits this instance.
        /// </summary>
        protected override void Uninit()
        {
            if (_d3dImage != null)
            {
                // The availability handler is unhooked before the D3DImage is dropped. Base
                // cleanup runs last.
                _videoImage.Source = null;
                _d3dImage.IsFrontBufferAvailableChanged -= D3DImage_IsFrontBufferAvailableChanged;
                _d3dImage = null;
            }

            base.Uninit();
        }
        /// <summary>
        /// Acts only when the front buffer has become available again. It first re-presents the
        /// current surface. Then, on an OS major version below 6, it reopens the source with
        /// IsRebuild set; otherwise it calls Refresh.
        /// </summary>
        private void D3DImage_IsFrontBufferAvailableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_d3dImage == null) return;
            if (!_d3dImage.IsFrontBufferAvailable) return;

            InvalidateVideoImage();

            if (Environment.OSVersion.Version.Major < 6)
            {
                if (_source != null)
                {
                    _source.IsRebuild = true;
                    OpenSource(_source);
                    return;
                }
            }
            else
            {
                Refresh();
            }
        }
        /// <summary>
        /// Measures the override.
        /// </summary>
        /// <param name="availableSize">Size of the available.</param>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
        {

            _videoImage.Measure(availableSize);
            return (_videoImage.DesiredSize);
        }

        /// <summary>
        /// Arranges the override.
        /// </summary>
        /// <param name="finalSize">Size of the final.</param>
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            _videoImage.Arrange(new Rect(finalSize));
            return finalSize;
        }

        /// <summary>
        /// Children count of the visual object
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Get Visual child
        /// </summary>
        /// <param name="index">zero</param>
        /// <exception cref="System.IndexOutOfRangeException"></exception>
        protected override Visual GetVisualChild(int index)
        {
            if (index > 0)
                throw new IndexOutOfRangeException();
            return _videoImage;
        }

        /// <summary>
        /// Sets the back buffer.
        /// </summary>
        /// <param name="backBuffer">The back buffer.</param>
        protected void SetBackBuffer(IntPtr backBuffer)
        {
            if (_d3dImage == null)
                return;
            // Runs synchronously on the D3DImage's dispatcher, because a D3DImage may only be
            // touched on its own thread. Lock and Unlock bracket the change, and any exception is
            // discarded. Passing IntPtr.Zero detaches the surface.
            _d3dImage.Dispatcher.Invoke(new Action(
                delegate
                {
                    try
                    {
                        _d3dImage.Lock();
                        try
                        {
                            _d3dImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, backBuffer);
                        }
                        finally
                        {
                            _d3dImage.Unlock();
                        }
                    }
                    catch (Exception)
                    {

                    }
                }));
        }

        /// <summary>
        /// Invalidates the visual object to refresh to the latest surface.
        /// </summary>
        protected void InvalidateVideoImage()
        {
            if (_presentHelper == null || _d3dImage == null)
                return;

            // The callback is posted at Render priority. The checks are repeated inside it because
            // the image, its front buffer or the helper may have changed before it runs.
            _d3dImage.Dispatcher.BeginInvoke(new Action(
                delegate
                {
                    if (_d3dImage == null)
                        return;

                    if (!_d3dImage.IsFrontBufferAvailable)
                        return;

                    if (_presentHelper == null)
                        return;

                    SurfaceInfo surfaceInfo = _presentHelper.LockRender();
                    if (surfaceInfo == null)
                        return;
                    // A surface becomes the back buffer only if it is non-null and not yet
                    // presented. UnLockRender is called for every non-null surface LockRender
                    // returned, whether or not it was shown.
                    if (surfaceInfo.IsPresented == false &&
                        surfaceInfo.Surface != IntPtr.Zero && surfaceInfo.Surface != IntPtr.Zero)
                    {
                        try
                        {
                            _d3dImage.Lock();
                            try
                            {
                                _d3dImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, surfaceInfo.Surface);
                                // The dirty rectangle covers the full PixelWidth x PixelHeight, so
                                // WPF recomposes the whole frame.
                                _d3dImage.AddDirtyRect(new Int32Rect(0, 0, _d3dImage.PixelWidth, _d3dImage.PixelHeight));
                            }
                            finally
                            {
                                _d3dImage.Unlock();
                            }
                        }
                        catch (Exception ex)
                        {
                            NVTrace.ExceptionOutput(ex);
                        }
                    }
                    _presentHelper.UnLockRender(surfaceInfo);
                }), DispatcherPriority.Render);
        }

        /// <summary>
        /// Handles the playback event.
        /// </summary>
        /// <param name="sender">The given sender.</param>
        /// <param name="e">The given e.</param>
        protected override void OnPlaybackEvent(object sender, PlaybackEventArgs e)
        {
            // Base handling runs first. MediaOpened has to arrive before ImageUpdated can show
            // anything, because InvalidateVideoImage returns early while _presentHelper is null.
            base.OnPlaybackEvent(sender, e);
            if (e.Event == PlaybackEvent.ImageUpdated)
            {
                InvalidateVideoImage();
            }
            else if (e.Event == PlaybackEvent.MediaClosed)
            {
                _presentHelper = null;
                SetBackBuffer(IntPtr.Zero);
            }
            else if (e.Event == PlaybackEvent.MediaOpened)
            {
                // The event's Data is cast directly, so any object other than a PresentHelper
                // throws InvalidCastException.
                _presentHelper = (PresentHelper)e.Data;
            }
        }
    }
}
