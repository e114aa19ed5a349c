/*
 * Base class for frame grabbers. It holds the source id, output size, effects flag and black-frame
 * flag, and gives default members for subclasses to override. FrameManager calls Initialize once
 * per task with the first frame's target size, then calls GrabToCache for each frame position.
 * Those are the members a working grabber needs. The base versions only check their arguments and
 * return true or null.
 */
using System;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using DorleRex.ViewModels;

namespace DorleRex.Thumbnails
{
    /// <summary>
    /// 
    /// </summary>
    public abstract class FrameGrabber : IDisposable
    {
        #region private fields

        string _sourceId;
        int _width;
        int _height;
        bool _isSkipBlackFrame;

        bool _withEffects;
        #endregion

        #region public properties

        /// <summary>
        /// 
        /// </summary>
        public virtual int Width
        {
            get
            {
                return this._width;
            }

            set
            {
                // Width and Height must be positive; zero or a negative value throws before the
                // field changes.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                this._width = value;
            }
        }

        /// <summary>
        /// FrameManager passes this value back into Initialize as its withEffects argument. Setting
        /// it before a task runs therefore decides the withEffects value used for that task.
        /// </summary>
        public virtual bool WithEffects
        {
            get
            {
                return this._withEffects;
            }

            set
            {
                this._withEffects = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public virtual int Height
        {
            get
            {
                return this._height;
            }

            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                this._height = value;
            }
        }


        /// <summary>
        /// 
        /// </summary>
        public virtual bool IsSkipBlackFrame
        {
            get
            {
                return this._isSkipBlackFrame;
            }

            set
            {
                this._isSkipBlackFrame = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public virtual string SourceId
        {
            get { return this._sourceId; }
            set { this._sourceId = value; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// 
        /// </summary>
        protected FrameGrabber()
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// 
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public virtual bool Initialize(int width, int height, bool withEffects = false, bool bQuicklyGet = false)
        {
            // This is the same positive-size rule as the Width and Height setters. It is checked
            // here because the fields below are written directly.
            if (width <= 0)
            {
                throw new ArgumentOutOfRangeException("width", "Invalid value.");
            }

            if (height <= 0)
            {
                throw new ArgumentOutOfRangeException("height", "Invalid value.");
            }

            // Writing the fields directly bypasses the virtual Width and Height setters, so an
            // override of those setters is not run by Initialize.
            this._width = width;
            this._height = height;
            this._withEffects = withEffects;

            try
            {
                return true;
            }
            catch (COMException ex)
            {
                // A COMException raised inside the try is logged with its message and HRESULT
                // error code, and the method returns false instead of throwing.
                MHStackTrace.Instance.TraceMessage("Fail to initialize Media Grabber. Exception: {0}, error code: {1}",
                    ex.Message, ex.ErrorCode);
            }

            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public virtual BitmapFrame Grab(
            long position
            )
        {
            // A negative position throws; any valid position gives null here, so callers of the
            // base version get no frame.
            if (position < 0)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="position"></param>
        /// <returns>If there is some reason retrieve frame thumbnail failed, we must return a the thumbnail place holder here </returns>
        public virtual FrameSource GrabToCache(
            long position
            )
        {
            // Returns null. FrameManager assigns the result to AssetFrame.FrameSource, and a null
            // value there raises RetrieveFailed.
            return null;
        }

        /// <summary>
        /// This overload takes an explicit output file. It also returns null in the base, and
        /// FrameManager does not call it.
        /// </summary>
        public virtual FrameSource GrabToCache(long position, string targetFile)
        {
            return null;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// 
        /// </summary>
        public void Dispose()
        {
            // Standard dispose pattern: subclasses free their resources in Dispose(bool).
            // FrameManager can also end a grabber's life on its worker thread through a release
            // request.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {

        }

        #endregion
    }
}
