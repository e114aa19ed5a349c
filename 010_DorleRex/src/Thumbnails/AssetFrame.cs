using System;
using System.Text;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography;
using System.Windows.Threading;

namespace DorleRex.Thumbnails
{
    /// <summary>
    /// 
    /// </summary>
    public sealed class AssetFrame
    {
        #region private fields

        private long _position;

        /// <summary>
        /// Holds the requested size already fitted to the aspect ratio, so one side can be smaller
        /// than requested, but neither side is below 1.
        /// </summary>
        private Size _targetSize;

        private FrameSource _frameSource;

        #endregion

        #region public Events

        /// <summary>
        /// 
        /// </summary>
        public event EventHandler RetrieveCompleted;

        /// <summary>
        /// 
        /// </summary>
        public event EventHandler RetrieveFailed;

        #endregion


        #region public Properties

        /// <summary>
        /// 
        /// </summary>
        public long Position
        {
            get { return _position; }
        }

        /// <summary>
        /// 
        /// </summary>
        public Size TargetSize
        {
            get { return _targetSize; }
        }

        /// <summary>
        /// 
        /// </summary>
        public FrameSource FrameSource
        {
            get { return this._frameSource; }
            // Assigning null raises RetrieveFailed. A non-null source raises RetrieveCompleted
            // only when its file exists now, and raises neither event when the file is missing.
            // Events fire on every assignment, even of the same object, on the assigning thread.
            internal set
            {
                if (this._frameSource != value)
                    this._frameSource = value;

                if (value == null)
                {
                    if (RetrieveFailed != null)
                        RetrieveFailed(this, new EventArgs());
                }
                else
                {
                    if (value.IsFrameAvailable())
                    {
                        if (RetrieveCompleted != null)
                            RetrieveCompleted(this, new EventArgs());
                    }
                }
            }
        }

        #endregion // End of Public Properties

        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="position"></param>
        /// <param name="targetSize"></param>
        /// <param name="aspectRatio"></param>
        public AssetFrame(long position, Size targetSize, Size aspectRatio)
        {
            // Size.IsEmpty is true only when both sides are zero, so a size like 0x100 passes
            // these checks.
            if (position < 0)
                throw new ArgumentOutOfRangeException("position");
            if (targetSize.IsEmpty)
                throw new ArgumentException("The target size cannot be empty.", "targetSize");
            if (aspectRatio.IsEmpty)
                throw new ArgumentException("The aspect ratio cannot be empty.", "aspectRatio");

            this._position = position;
            CalculateActualSize(targetSize, aspectRatio);
        }

        #endregion // End of Constructors

        #region Methods

        #region Private

        /// <summary>
        /// 
        /// </summary>
        /// <param name="size"></param>
        /// <param name="aspectRatio"></param>
        private void CalculateActualSize(Size size, Size aspectRatio)
        {
            // Cross-multiplying compares the two ratios without dividing. Equal ratios keep the
            // requested size; otherwise the longer side is shrunk so the result fits inside the
            // requested box.
            if (size.Width * aspectRatio.Height == size.Height * aspectRatio.Width)
            {
                this._targetSize = size;
            }
            else if (size.Width * aspectRatio.Height > size.Height * aspectRatio.Width)
            {
                // The box is wider than the ratio, so height is kept. Example: box 200x100, ratio
                // 16x9: 1800 > 1600, width = 100*16/9 = 177, height 100.
                this._targetSize.Width = size.Height * aspectRatio.Width / aspectRatio.Height;
                this._targetSize.Height = size.Height;
            }
            else
            {
                this._targetSize.Width = size.Width;
                // The box is taller than the ratio, so width is kept. Example: box 100x100, ratio
                // 4x3: 300 < 400, width 100, height 100*3/4 = 75.
                this._targetSize.Height = size.Width * aspectRatio.Height / aspectRatio.Width;
            }

            //Correct to avoid having large initial image.
            if (this._targetSize.Height == 0)
                this._targetSize.Height = 1;
            // Integer division can give 0 for extreme ratios, e.g. box 10x10 with ratio 1x100
            // gives width 10*1/100 = 0, which is raised to 1.
            if (this._targetSize.Width == 0)
                this._targetSize.Width = 1;
        }

        #endregion // End of Private

        #region Public
        /// <summary>
        /// Convert BitmapSource to jpeg file.
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="framePath"></param>
        /// <returns></returns>
        public static FrameSource TryCreateJPGFromBitmap(
            BitmapSource bmp, string framePath)
        {
            return TryCreateJPGFromBitmap(bmp, framePath, 0);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="framePath"></param>
        /// <returns></returns>
        public static string TryCreateJPGFromBitmapEx(
            BitmapSource bmp, string framePath, long position)
        {
            // Returns framePath on success and null on any exception; position does not affect the
            // result.
            FileStream stream = null;
            try
            {
                //Create allocation
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bmp));

                stream = File.Open(framePath, FileMode.Create);
                encoder.Save(stream);
                // Closed here so the JPEG is fully written before its path is handed out; the
                // Close in finally is then a no-op.
                stream.Close();

                return framePath;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// Convert BitmapSource to jpeg file.
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="framePath"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static FrameSource TryCreateJPGFromBitmap(
            BitmapSource bmp, string framePath, long position)
        {
            // Returns a FrameSource for the written file, or null for argument, format, I/O and
            // access errors; any other exception reaches the caller.
            FileStream stream = null;
            FrameSource fs = null;
            try
            {
                //create allocation
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bmp));

                stream = File.Open(framePath, FileMode.Create);
                encoder.Save(stream);
                stream.Close();
                fs = new FrameSource(framePath, position);
                return fs;
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (NotSupportedException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

        #endregion // End of Public

        #endregion // End of Methods
    }

    public static class AssetHelper
    {
        private static Dispatcher _assetDispatcher;

        #region Helper Methods

        /// <summary>
        /// Get file cache name based on path.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="removeDuration"></param>
        /// <returns></returns>
        internal static string GetFileCacheName(string filePath, bool removeDuration = false)
        {
            return AssetHelper.GetFileAssetCheckSum(filePath, removeDuration);
        }

        /// <summary>
        /// Get Checksum base on the file's path and some information.
        /// This ensures when the file is changed, the checksum will be different.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="removeDuration"></param>
        /// <returns></returns>
        internal static string GetFileAssetCheckSum(string filePath, bool removeDuration = false)
        {
            string file = filePath;
            if (!string.IsNullOrEmpty(file))
            {
                if (removeDuration)
                {
                    // With removeDuration, the text after the last underscore is dropped only to
                    // locate the file, e.g. "C:\rec\clip_30" checks "C:\rec\clip". An underscore
                    // at index 0 is kept.
                    int idx = file.LastIndexOf('_');
                    if (idx > 0)
                        file = file.Substring(0, idx);
                }
                if (!File.Exists(file))
                    return null;
            }
            else
                return null;

            //Get the time stamp & Length of the file.
            try
            {
                FileInfo fi = new FileInfo(file);
                if (fi == null)
                    return null;
                // The hash input starts with the original filePath, suffix included. Rewriting or
                // resizing the file changes the timestamp or length, and so the name.
                StringBuilder sb = new StringBuilder(filePath);
                sb.Append(fi.LastWriteTimeUtc);
                sb.Append(fi.Length);
                return AssetHelper.GetMD5Value(sb.ToString());
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary>
        /// This method will return the MD5 value of the source string.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string GetMD5Value(string source)
        {
            // Result is uppercase hex without dashes: 32 characters from MD5, or 64 from SHA-256
            // when MD5 fails. If both fail, it is a decimal String.GetHashCode value, possibly
            // negative. Names from different steps never match.
            string strCrypt;

            try
            {
                MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider();
                byte[] bCrypt = md5CSP.ComputeHash(Encoding.Default.GetBytes(source));
                strCrypt = BitConverter.ToString(bCrypt);
                strCrypt = strCrypt.Replace("-", "");
            }
            catch (Exception)
            {
                //This maybe would fail in some computer if having below policy.
                //See Remarks in: http://msdn.microsoft.com/en-us/library/system.security.cryptography.md5cryptoserviceprovider.aspx
                try
                {
                    SHA256 crypt = new SHA256Cng();
                    byte[] bCrypt = crypt.ComputeHash(Encoding.Default.GetBytes(source));
                    strCrypt = BitConverter.ToString(bCrypt);
                    strCrypt = strCrypt.Replace("-", "");
                }
                catch (Exception)
                {
                    //The last only get the hashcode as cache name.
                    strCrypt = source.GetHashCode().ToString();
                }
            }

            return strCrypt;
        }

        /// <summary>
        /// Get BitmapFrame from an IStream object. Note: this only for R2 common use.
        /// </summary>
        /// <param name="imageStream">IStream object</param>
        /// <returns>BitmapFrame</returns>
        public static BitmapFrame StreamToFrame(IStream imageStream)
        {
            if (imageStream == null)
                throw new ArgumentNullException("imageStream");

            //get could get return cause the READ method don't have a return value
            //need to get frame size by stat to get the bitmap real size.
            STATSTG imageStat;
            imageStream.Stat(out imageStat, 0);

            byte[] buffer = new byte[imageStat.cbSize];
            // Reads from the stream's current seek position, and IntPtr.Zero means the count
            // actually read is not reported.
            imageStream.Read(buffer, (int)imageStat.cbSize, IntPtr.Zero);

            MemoryStream memStream = new MemoryStream(buffer);
            return BitmapFrame.Create(memStream);
        }

        /// <summary>
        /// We need to remove the suffix such as "_0", "_1", "_16.jm", "_17.jm"...
        /// Note: in filePath, there can be under-score in the file's name.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetSampleFileID(string filePath)
        {
            //First, get the folder path.
            string folder = Path.GetDirectoryName(filePath);

            string title = Path.GetFileNameWithoutExtension(filePath);
            // Cuts at the last underscore of the file name, never the folder, e.g.
            // "C:\rec\my_clip_0" gives "C:\rec\my_clip".
            int index = title.LastIndexOf('_');
            // Without an underscore the path returns unchanged, extension included; otherwise the
            // extension is always dropped.
            if (index < 0)
                return filePath;
            return folder + "\\" + title.Substring(0, index);
        }

        #endregion // End of Helper Methods
    }
}
