/*
 * Produces a thumbnail stream for a file by starting an asynchronous NeMF thumbnail request and
 * blocking the caller until the source calls back. The shared instance implements the callback
 * interfaces itself: OnGetThumbnailFinished and OnErrorOccured set the _getThumbnail event that
 * GetThumbnail waits on, and the finished callback leaves its JPEG result in the thumbnailStream
 * field that GetThumbnail returns. Both the field and the event are shared by every call on the
 * instance, which disposes itself on application Exit.
 */
using System;
using System.IO;
using NeMF;

using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Threading;

namespace Ellemex.DuplicateManager
{
    class MFGetThumbnail : NeMFSourceGetThumbnailEvent, INeMFSourceGetThumbnailEvent, NeMFEvent, INeMFEvent, IDisposable
    {
        private INeMFSource neMFSource;
        /// <summary>
        /// Shared instance returned by Instance; Dispose clears it, so a later access creates and
        /// hooks up a new one.
        /// </summary>
        private static MFGetThumbnail instance;
        private int thumbnailCount;

        private Stream thumbnailStream;
        private bool cancelGetThumbnail;

        public static MFGetThumbnail Instance
        {
            get
            {
                if(instance == null)
                {
                    //one session there must only one "Exit" event handler, and async call is for show speed
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Application.Current.Exit += MFGetThumbnail_Exit;
                    }),new object[] { });

                    instance = new MFGetThumbnail();
                }
                return instance;
            }
        }
        /// <summary>
        /// Starts unsignaled; GetThumbnail resets it for each request and waits on it, and the
        /// finished, error, Dispose and StopGetThumbnail paths all set it to release the waiter.
        /// </summary>
        private readonly ManualResetEvent _getThumbnail = new ManualResetEvent(false);

        public MFGetThumbnail()
        {
            this.neMFSource = new NeMFSourceClass();
        }
        #region INeMFSourceGetThumbnailEvent 成员

        /// <summary>
        /// Treats the callback buffer as Bgr32 pixels at 4 bytes each, so the stride is width * 4
        /// (640 for a 160-pixel width), and encodes it as JPEG in memory. A conversion failure is
        /// swallowed, leaving thumbnailStream null, and the waiter is still released.
        /// </summary>
        public void OnGetThumbnailFinished(int hr, uint width, uint height, ref object pThumb)
        {
            if (pThumb != null)
            {
                byte[] thumbnailBuf = pThumb as byte[];

                try
                {
                    thumbnailCount++;

                    BitmapSource imageSource = BitmapSource.Create((int)width, (int)height, 96, 96, PixelFormats.Bgr32, null, thumbnailBuf, (int)width * 4);

                    MemoryStream ms = new MemoryStream();

                    JpegBitmapEncoder encoder = new JpegBitmapEncoder();

                    encoder.Frames.Add(BitmapFrame.Create(imageSource));

                    encoder.Save(ms);

                    // After Save the stream is rewound so callers read from the start.
                    ms.Position = 0;
                    thumbnailStream = ms;

                }
                catch (Exception)
                {
                    
                }
             }


            _getThumbnail.Set();

        }

        #endregion

        #region INeMFEvent 成员

        public void OnPlaybackStateChanged(PlayerState newState)
        {
          
        }

        public void OnErrorOccured(int hr, NeMFErrorCode errorCode, string msg)
        {
            MHStackTrace.Instance.TraceInformation(msg, "Error occured");
            _getThumbnail.Set();
        }


        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            _getThumbnail.Set();
            this.neMFSource = null;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Application.Current.Exit -= MFGetThumbnail_Exit;
            }), new object[] { });

            instance = null;
            GC.SuppressFinalize(this);
        }

        #endregion

        public Stream GetThumbnail(string fileName, ref bool isTimeout)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }


            try
            {
                // Clearing the result and cancel flag and resetting the event before the async
                // call keeps a result or signal from an earlier request from being returned.
                thumbnailStream = null;

                cancelGetThumbnail = false;

                _getThumbnail.Reset();

                neMFSource.GetThumbnailAsync(fileName, this, 400, 4000);

                // The wait is skipped only if StopGetThumbnail ran while the request was starting.
                // Otherwise the caller blocks for up to 5000 ms; isTimeout is only ever set to
                // true, so callers must clear it first.
                if (!cancelGetThumbnail)
                {
                    if (!_getThumbnail.WaitOne(5000))
                    {
                        isTimeout = true;
                    }
                }
            }
            catch (Exception exp)
            {
                MHStackTrace.Instance.TraceMessage(exp.Message);
            }




            return thumbnailStream;
        }

        public void StopGetThumbnail()
        { 
            // Setting the cancel flag and the event releases a blocked GetThumbnail before the
            // source is told to stop.
            cancelGetThumbnail = true;
            _getThumbnail.Set();
            neMFSource.StopGetThumbnail();
        }

        static void MFGetThumbnail_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                Instance.Dispose();
            }
            catch (Exception exp)
            {
                MHStackTrace.Instance.TraceMessage(exp.Message);
            }
         
        }
    }
}
