/*
 * Opens an image from a file path or a caller-supplied stream through a COM image-processing
 * factory, queues resize, orientation and rotation operations on it, and exports the result as a
 * JPEG stream. Callers construct an instance, call Init to open the image, then apply operations
 * and call ExportToJpeg. Dispose releases the COM image manager and then the stream adapter. All
 * instances share one factory, created in the static constructor, and early opens are serialized
 * through a static lock and counter. Opening by path retries transient IO failures until a
 * one-second deadline.
 */
#region #using Directives

using ImageProcessLib;
using Ellemex.Framework.Toolkit;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

#endregion #using Directives

namespace Ellemex.Framework.GlobalThumbnailProvider
{
    /// <summary>
    /// Wraps access to the image in an <see cref="INMImageManager"/>.
    /// </summary>
    internal class ImageManager : IDisposable
    {
        #region #constructors

        /// <summary>
        /// Converts the URI to its local file path and delegates to the path constructor with no
        /// progress callback.
        /// </summary>
        public ImageManager( Uri imageUri )
            : this( GetLocalPath( imageUri ), null )
        {
        }

        /// <summary>
        /// The stream is only wrapped later, in Init, which receives the closeInput flag; imagePath
        /// stays null here, so error traces print "(null)".
        /// </summary>
        public ImageManager( Stream imageStream, bool closeInput )
        {
            if ( imageStream == null )
                throw new ArgumentNullException( "imageStream" );

            this.imageStream = imageStream;
            this.closeInput = closeInput;
        }

        [SuppressMessage( "Microsoft.Design", "CA1057:StringUriOverloadsCallSystemUriOverloads", Justification = "Target is platform component, so we finally need a string." )]
        public ImageManager( string imagePath, Func<bool> progressCallback )
        {
            if ( imagePath == null )
                throw new ArgumentNullException( "imagePath" );

            this.imagePath = imagePath;
            this.progressCallback = progressCallback;
        }

        #endregion #constructors

        #region #public methods

        public void Init()
        {
            // When the static constructor swallowed a COM error and left the factory null, Init
            // returns without opening anything and imageManager stays null.
            if ( imageFactory == null )
                return;

            // A supplied stream gets no progress callback and keeps the caller's close flag. A
            // path is opened here with read and delete sharing and the retry loop, and the adapter
            // is told to close that file.
            if ( imageStream != null )
                stream = new StreamAdapter( imageStream, null, imagePath, this.closeInput );
            else
                stream = new StreamAdapter( FileOperationsOpenRead( imagePath ), progressCallback, imagePath, true );
            try
            {
                int errorId;
                // Each open that sees lockCount above zero runs inside lockTwice and decrements
                // the count. With the starting value of 2, the earliest opens are serialized and
                // later opens skip the lock.
                if ( lockCount > 0 )
                {
                    lock ( lockTwice )
                    {
                        lockCount--;
                        imageFactory.OpenImage( null, stream, 0, out errorId, out imageManager );
                    }
                }
                else
                {
                    imageFactory.OpenImage( null, stream, 0, out errorId, out imageManager );
                }
            }
            catch ( Exception ex )
            {
                // Logs the path and rethrows with "throw;", so the caller receives the original
                // exception and stack.
                System.Diagnostics.Trace.TraceError( "Exception opening image[" + ( imagePath ?? "(null)" ) + "]: " + ex.Message );
                throw;
            }
        }

        public void Resize( int sizeInPixel )
        {
            // A call with 256 asks for a 256 by 256 box with aspect ratio kept, cropping enabled
            // and Fit mode.
            var resizeOp = iof.CreateOperation( "Image.Operation.Resize.{CAED5A4E-31D8-4c35-AB97-857102300D2C}" ) as INMImageOperationResize;
            resizeOp.KeepAspectRatio = true;
            resizeOp.Resolution = new tagSIZE
            {
                cx = sizeInPixel,
                cy = sizeInPixel,
            };
            resizeOp.CropToAspectRatio = true;
            resizeOp.ResizeMode = ImageProcess_ResizeMode.ImageProcess_ResizeMode_Fit;
            var operation = resizeOp as INMImageOperation;

            Apply( operation );
        }

        public void AutoOrientate()
        {
            var operation = iof.CreateOperation( "Image.Operation.Orientation.{B3EC005C-959C-4cca-9048-592F02F82D0E}" ) as INMImageOperationOrientation;
            operation.AutoOrientation = true;
            operation.Lossless = false;
            Apply( operation as INMImageOperation );
        }

        public void Apply( INMImageOperation imageOperation )
        {
            // Operations accumulate on the opened image manager in the order they are applied, so
            // Init must have opened the image first.
            var ol = this.imageManager as INMImageOperationList;
            ol.AddOperation( imageOperation );
        }

        public Stream ExportToJpeg()
        {
            // The adapter serves as both the export target and the returned stream. After export
            // it is rewound to position 0, so the caller reads from the start and takes over its
            // disposal.
            var adapter = new MemoryStreamOnStreamAdapter();

            var imageOption = this.imageManager as INMImageOption;

            // Configure the option
            imageOption.JPEGQuality = 0.95; // Quality of the resulting JPEG ranges from 0.0 (worst) to 1.0 (best)
            imageOption.AllowExifDataTransfer = false; // Shall the EXIF information be transfered?

            // Call the actual export
            imageManager.ExportTo( ImageProcess_ImageFormat.ImageProcess_ImageFormat_JPEG, adapter.StreamAdapter );
            adapter.Seek( 0, SeekOrigin.Begin );

            return adapter;
        }

        /// <summary>
        /// Rotates the image by 90, 180 or 270 degrees.
        /// </summary>
        /// <param name="rotation"></param>
        public void Rotate( double rotation )
        {
            // Degrees map to radians as follows: 90 becomes 1.5π, 180 becomes π and 270 becomes
            // 0.5π. Any other value leaves RotateDegree untouched, but the operation is still
            // applied.
            var operation = (INMImageOperationRotateFlip)this.iof.CreateOperation( "Image.Operation.Rotate.Flip.{2A33412F-2989-43e5-BA1A-BE26DD8CB621}" );
            if ( rotation == 90 )
            {
                operation.RotateDegree = Math.PI * 1.5;
            }
            else if ( rotation == 180 )
            {
                operation.RotateDegree = Math.PI * 1;
            }
            else if ( rotation == 270 )
            {
                operation.RotateDegree = Math.PI * 0.5;
            }
            Apply( operation as INMImageOperation );
        }

        #endregion #public methods

        #region #privates

        /// <summary>
        /// Shared by every instance; null when creation failed with a COM exception.
        /// </summary>
        static readonly INMImageFactory2 imageFactory;
        private INMImageManager imageManager;

        /// <summary>
        /// Counts down the opens that still go through lockTwice; it is static so the count spans
        /// all instances.
        /// </summary>
        private static int lockCount = 2;
        private static object lockTwice = new object();

        private string imagePath;
        private Stream imageStream;
        private Func<bool> progressCallback;
        private StreamAdapter stream;
        private ImageOperationFactory iof = new ImageOperationFactoryClass();
        private bool closeInput = true;

        /// <summary>
        /// How long opening a locked file is retried before giving up.
        /// </summary>
        private static TimeSpan timeout = TimeSpan.FromSeconds( 1 );

        static ImageManager()
        {
            try
            {
                imageFactory = new ImageFactoryClass();
            }
            catch ( Exception ex )
            {
                // Only COM exceptions are swallowed, which leaves imageFactory null so that Init
                // becomes a no-op.
                if ( !ex.IsComException() ) // this might happen while being run as a SYSTEM service
                    throw;
            }
        }

        [SuppressMessage( "Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode" )]
        static TimeSpan Timeout
        {
            get
            {
                return timeout;
            }

            set
            {
                timeout = value;
            }
        }

        static string GetLocalPath( Uri uri )
        {
            if ( uri == null )
                throw new ArgumentNullException( "uri" );

            return uri.LocalPath;
        }

        static FileStream FileOperationsOpenRead( string fileName )
        {
            return FileOperationsOpen( fileName, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete );
        }

        static FileStream FileOperationsOpenFile( string fileName, FileMode mode, FileAccess access, FileShare share )
        {
            return new FileStream( fileName, mode, access, share );
        }

        static FileStream FileOperationsOpen( string fileName, FileMode mode, FileAccess access, FileShare share )
        {
            // The deadline is fixed before the first attempt. With the default one second and 100
            // ms sleeps, a plain IOException is retried about ten times before it propagates.
            var giveUpAt = DateTime.Now + Timeout;
            while ( true )
            {
                try
                {
                    return FileOperationsOpenFile( fileName, mode, access, share );
                }
                catch ( IOException ex )
                {
                    // Only a plain IOException (e.g. a sharing violation) is worth retrying.
                    if ( ex.GetType().IsSubclassOf( typeof( IOException ) ) )
                        throw;

                    if ( DateTime.Now > giveUpAt )
                        throw;

                    // Waiting cannot make a write to a file with ReadOnly or System attributes
                    // succeed, so only writes to such files fail immediately.
                    if ( access != FileAccess.Read && FileOperationsIsLocalFileReadOnly( fileName ) )
                        throw;
                }

                // Reached only after a swallowed IOException, because a successful open returns
                // from inside the loop.
                Thread.Sleep( 100 );
            }
        }

        static bool FileOperationsIsLocalFileReadOnly( string fileName )
        {
            try
            {
                var readOnlyAttributes = FileAttributes.ReadOnly | FileAttributes.System;
                // A set ReadOnly bit or a set System bit is enough to count the file as read-only.
                return ( File.GetAttributes( fileName ) & readOnlyAttributes ) != 0;
            }
            catch ( Exception ex )
            {
                // An IO-related failure while reading attributes counts as not read-only, so the
                // caller keeps retrying; any other exception propagates.
                if ( !ex.IsIORelatedException() )
                    throw;
            }

            return false;
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        protected virtual void Dispose( bool disposing )
        {
            // Fully releases the COM image manager before disposing the stream adapter it was
            // opened from, then nulls both so a repeated Dispose does nothing.
            if ( imageManager != null )
            {
                // We have to do this, as MTA and imageManager will be freed JUST before the COM Runtime frees. 
                if ( Marshal.IsComObject( imageManager ) )
                    Marshal.FinalReleaseComObject( imageManager );
                imageManager = null;
            }

            if ( stream != null )
            {
                // This adapter received the close flag in Init: always true for files opened by
                // path, and the caller's choice for supplied streams.
                stream.Dispose();
                stream = null;
            }
        }

        #endregion #privates
    }
}
