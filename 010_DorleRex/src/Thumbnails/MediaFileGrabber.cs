/*
 * Wraps a COM timeline grabber to turn frames of one video file into WPF bitmaps, and caches them
 * on disk as files named after the source checksum, position and size. The flow is: construct with
 * an existing file, call Initialize to create and usually open the grabber, then call Grab or
 * GrabToCache per position. Every use of the grabber goes through _grabberLock, so a release
 * cannot run in the middle of a grab. A position of long.MaxValue passed to either grab method
 * releases the grabber instead of grabbing. ReleaseGrabber or Dispose ends its life.
 */
namespace DorleRex.Thumbnails
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using MFEditing;
    using NEEPro;

    /// <summary>
    /// Create bitmaps from video file.
    /// </summary>
    public class MediaFileGrabber : FrameGrabber
    {
        #region Private fields

        private string _fileName;
        private bool _keepAlive;


        private ITimelineGrabber _grabber;

        #endregion

        #region Constants

        /// <summary>
        /// Gets the local application data folder.
        /// </summary>
        private static string sysLocalDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        /// <summary>
        /// Static initializers run in textual order, so sysLocalDataFolder is already set here, and
        /// the other two parts are constants, giving "&lt;local app
        /// data&gt;\&lt;AppFolder&gt;\Cache".
        /// </summary>
        private static string AppDataCacheFolder = Path.Combine(sysLocalDataFolder, AppFolder, CacheFolder);

        /// <summary>
        /// The name of App folder.
        /// </summary>
        private const string AppFolder = @"Ellemex\DorleRex";

        /// <summary>
        /// The name of cache folder.
        /// </summary>
        private const string CacheFolder = "Cache";

        /// <summary>
        /// The extension name of thumbnail cache file.
        /// </summary>
        private const string ThumbnailCacheExtension = "thmb";

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the path of specified file.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
        }

        /// <summary>
        /// When true, Dispose(true) leaves the grabber open, so the owner must later call
        /// ReleaseGrabber, or grab with long.MaxValue, itself.
        /// </summary>
        public bool KeepAlive
        {
            get { return _keepAlive; }
            set { _keepAlive = value; }
        }

        #endregion
        
        /// <summary>
        /// Protect grabber, when make thumbnails in unsafe mode, it will cause a severe flaw.
        /// </summary>
        private readonly object _grabberLock = new object();

        #region Public methods

        /// <summary>
        /// Rejects a null or empty name with ArgumentException and a missing file with
        /// FileNotFoundException. SourceId, taken from AssetHelper.GetFileAssetCheckSum, becomes
        /// the prefix of every cache file name this grabber builds.
        /// </summary>
        public MediaFileGrabber(string fileName, bool keepAlive = false)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("File name must be specified.", "fileName");
            }
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException();
            }


            _fileName = fileName;
            _keepAlive = keepAlive;
            SourceId = AssetHelper.GetFileAssetCheckSum(fileName, false);
        }


        #endregion

        #region Public methods

        /// <summary>
        /// Returns false if the base check fails, if the file has vanished since construction, or
        /// if opening the source throws a COMException, which is traced. Other exception types
        /// propagate. bQuicklyGet is not passed to the base call. If a grabber already exists,
        /// nothing is reopened and the call still returns true.
        /// </summary>
        public override bool Initialize(int width, int height, bool withEffects = false, bool bQuicklyGet = false)
        {
            if (!base.Initialize(width, height, withEffects))
            {
                return false;
            }

            if (!File.Exists(FileName))
            {
                return false;
            }

            try
            {
                lock (_grabberLock)
                {
                    // The grabber is created only once. With bQuicklyGet set it is created without
                    // OpenSource, so only the negative-position path in Grab, which passes the
                    // file name itself, can be expected to produce frames.
                    if (_grabber == null)
                    {
                        _grabber = new TimelineGrabberClass();
                        if (!bQuicklyGet)
                        {
                            _grabber.OpenSource(FileName, false, (uint)Width, (uint)Height);
                        }
                    }
                }
            }
            catch (COMException ex)
            {
                MHStackTrace.Instance.TraceMessage(
                    "GetThumbnail OpenSource exception, width {0}, height {1}",
                    Width,
                    Height);
                MHStackTrace.Instance.TraceMessage(ex.Message);

                return false;
            }

            return true;
        }

        public override BitmapFrame Grab(long position)
        {
            // long.MaxValue is a signal rather than a position: it frees the COM grabber and
            // yields no frame.
            if (position == long.MaxValue)
            {
                ReleaseGrabber();

                return null;
            }

            var bytesPointer = IntPtr.Zero;

    

            try
            {
                var rectangle = new TLRect2();
                rectangle.x = 0;
                rectangle.y = 0;
                rectangle.width = Width;
                rectangle.height = Height;

                lock (_grabberLock)
                {
                    if (_grabber == null)
                    {
                        return null;
                    }

                    // A negative position asks for a whole-video thumbnail by file name. Zero or
                    // above grabs the frame at that position, which the trace messages treat as
                    // milliseconds.
                    if (position < 0)
                    {
                        bytesPointer = (IntPtr)_grabber.GetVideoThumbnail(_fileName, rectangle);
                    }
                    else
                    {
                        bytesPointer = (IntPtr)_grabber.GetThumbnail(position, rectangle);
                    }
                }

                if (bytesPointer != IntPtr.Zero)
                {
                    var width = Width;
                    var height = Height;

                    var palette = new BitmapPalette(
                        new List<Color> { Colors.Red, Colors.Blue, Colors.Green });

                    // The native buffer is read as 32-bit BGR at 96 DPI, so its size is
                    // width*height*4 and its stride is width*4. For example, 160x90 gives a stride
                    // of 640 and a buffer of 57,600 bytes.
                    var source = BitmapSource.Create(width, height, 96, 96,
                        PixelFormats.Bgr32, palette, bytesPointer, width * height * 4, width * 4);

                    // The buffer was returned by the COM call and is released here with the
                    // CoTaskMem allocator once the bitmap source exists.
                    Marshal.FreeCoTaskMem(bytesPointer);

                    bytesPointer = IntPtr.Zero;

                    return BitmapFrame.Create(source);
                    
                }
                else
                {
                    MHStackTrace.Instance.TraceMessage(
                        "GetThumbnail returns null, width {0}, height {1}, at {2} millisecond.",
                        Width,
                        Height,
                        position);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(
                    "GrabFrame Exception: width {0}, height {1}, at {2} millisecond.",
                    Width,
                    Height,
                    position);
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Grab a frame from the video file and store it in a cache file folder.
        /// </summary>
        /// <param name="position">The position of this frame in the video file.</param>
        /// <returns>If successful, return a frame cache file that contains information of a frame. If failed, null.</returns>
        public override FrameSource GrabToCache(long position)
        {
            if (position == long.MaxValue)
            {
                try
                {
                    ReleaseGrabber();

                    return null;
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                }
            }

            var targetFile = string.Empty;

            string thumbnailSize = string.Format("{0}-{1}", Width, Height);

            // Builds "<cache folder>\<SourceId>_<position>-<W>-<H>.thmb" with invariant
            // formatting. For example, SourceId "abc", position 5000 and size 160x90 give
            // "abc_5000-160-90.thmb".
            targetFile = string.Format(CultureInfo.InvariantCulture,
                "{0}\\{1}_{2}-{3}.{4}", AppDataCacheFolder, SourceId, position, thumbnailSize, ThumbnailCacheExtension);

            if (!Directory.Exists(AppDataCacheFolder))
            {
                Directory.CreateDirectory(AppDataCacheFolder);
            }

            // Effect frames get "withEffect" appended after the extension and skip the
            // existing-file check, so they are grabbed again every time.
            if (WithEffects)
            {
                targetFile += "withEffect";

                return GrabToCache(position, targetFile);
            }

            if (File.Exists(targetFile))
            {
                return new FrameSource(targetFile, position);
            }

            return GrabToCache(position, targetFile);
        }

        /// <summary>
        /// Computes the same cache name as the one-argument overload, only to return an existing
        /// plain frame. A freshly grabbed frame is written as a JPG to targetFile, not to
        /// cacheFile. It returns null when Grab fails.
        /// </summary>
        public override FrameSource GrabToCache(long position, string targetFile)
        {
            var cacheFile = string.Empty;

            string thumbnailSize = string.Format("{0}-{1}", Width, Height);

            cacheFile = string.Format(CultureInfo.InvariantCulture,
                "{0}\\{1}_{2}-{3}.{4}", AppDataCacheFolder, SourceId, position, thumbnailSize, ThumbnailCacheExtension);

            if (!Directory.Exists(AppDataCacheFolder))
            {
                Directory.CreateDirectory(AppDataCacheFolder);
            }

            if (WithEffects)
            {
                cacheFile += "withEffect";
            }

            // Effect frames never reuse a cached file, even though cacheFile carries the
            // withEffect suffix.
            if (File.Exists(cacheFile) && !WithEffects)
            {
                return new FrameSource(cacheFile, position);
            }

            BitmapFrame grabResult = Grab(position);

            if (grabResult != null)
            {
                // Grab returns null for long.MaxValue, so that position releases the grabber here
                // as well and ends in null.
                return AssetFrame.TryCreateJPGFromBitmap(grabResult, targetFile, position);
            }

            return null;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Release unmanaged resources.
        /// </summary>
        /// <param name="disposing">If call by Dispose function，set to true，
        /// release by Finalize funciton, set to false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_keepAlive)
                    return; // Cause FinalizeMediaFileGrabber and ReleaseGrabber must ensure on the same thread.
                ReleaseGrabber();
            }
        }


        /// <summary>
        /// Runs under _grabberLock so it cannot overlap a grab. CloseSource and ReleaseComObject
        /// each trace their own failure, so one failing does not stop the other. Calling it again
        /// after release simply returns.
        /// </summary>
        public void ReleaseGrabber()
        {
            lock (_grabberLock)
            {
                if (_grabber == null)
                {
                    return;
                }

                try
                {
                    _grabber.CloseSource();
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                }

                try
                {
                    if (Marshal.IsComObject(_grabber)) Marshal.ReleaseComObject(_grabber);
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                }
                finally
                {
                    // Nulling in finally guarantees that later Grab calls return null and that
                    // Initialize can build a fresh grabber.
                    _grabber = null;
                }
            }
        }
        #endregion //Protected methods

    }

}
