/*
 * Requests one thumbnail from the media engine and blocks until the engine calls back or 10
 * seconds pass. The callback methods convert the returned BGRA bytes into a frozen bitmap and
 * signal the wait handle; an error callback signals without a result. The engine source is shut
 * down after every request.
 */
using System;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SelleVan.AssetsManager.Frame
{
    /// <summary>
    /// Takes a frame of a video through the media engine's thumbnail call: the engine hands back
    /// a 32-bit picture or reports that it could not decode the file.
    /// </summary>
    public class VideoFrameGrabber : FrameGrabber, NeMF.NeMFSourceGetThumbnailEvent, NeMF.INeMFEvent
    {
        private readonly string _filePath;
        /// <summary>
        /// Signalled by either callback to release the waiting Grab.
        /// </summary>
        private readonly ManualResetEvent _done = new ManualResetEvent(false);
        private BitmapSource _result;

        public VideoFrameGrabber(string filePath)
        {
            _filePath = filePath;
        }

        public override BitmapSource Grab(AssetFrame frame)
        {
            NeMF.INeMFSource source = new NeMF.NeMFSourceClass();
            try
            {
                // The handle and result are reset on each call so one grabber can be used for
                // several frames.
                _done.Reset();
                _result = null;
                // The thumbnail is requested by its longer side.
                uint maxSize = (uint)Math.Max(frame.ThumbnailSize.Width, frame.ThumbnailSize.Height);
                source.GetThumbnailAsync(_filePath, this, maxSize, (uint)(frame.Position / 10000));
                // The wait result is not checked; if no callback arrives in 10 seconds, Grab
                // returns _result, which is null unless a callback set it.
                _done.WaitOne(TimeSpan.FromSeconds(10));
                return _result != null && IsSkipBlackFrame && IsBlack(_result) ? null : _result;
            }
            finally
            {
                // Runs even when the request throws, so the engine source is always shut down.
                source.Shutdown();
            }
        }

        public void OnGetThumbnailFinished(int hr, uint width, uint height, ref object pThumb)
        {
            byte[] pixels = pThumb as byte[];
            // A non-zero hr, a non-byte-array payload or an empty size leaves _result null.
            if (hr == 0 && pixels != null && width > 0 && height > 0)
            {
                // Bgra32 uses 4 bytes per pixel, so the stride is width * 4: a 160-pixel-wide
                // thumbnail has rows of 640 bytes.
                BitmapSource bitmap = BitmapSource.Create((int)width, (int)height, 96, 96, PixelFormats.Bgra32, null, pixels, (int)width * 4);
                // Freezing lets the bitmap be read on the thread that called Grab, not only on the
                // callback thread.
                bitmap.Freeze();
                _result = bitmap;
            }
            _done.Set();
        }

        public void OnPlaybackStateChanged(NeMF.PlayerState newState)
        {
        }

        public void OnErrorOccured(int hr, NeMF.NeMFErrorCode errorCode, string msg)
        {
            // An error ends the wait immediately with _result still null.
            _done.Set();
        }
    }
}
