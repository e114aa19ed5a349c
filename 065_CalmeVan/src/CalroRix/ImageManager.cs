/*
 * Wraps one image opened by a COM image-processing library so the application can inspect, edit,
 * preview, undo and export it. A shared factory, configured once in the static constructor, opens
 * the image from a file path, a managed stream or a COM stream. Managed streams are wrapped in a
 * StreamAdapter before each library call. Most members take syncRoot before touching the wrapped
 * manager, and the editing, preview and export members throw InvalidOperationException when it is
 * null, which happens when opening failed or after Dispose. A second, static class makes display
 * thumbnails and rotated JPEG copies from short-lived managers that it releases itself.
 */
using System;
using System.IO;
using System.Windows;
using System.Runtime.InteropServices;
using CalmeVan;
using static CalmeVan.Utility;
using ImageProcessLib;
using CalmeVan.Resources;
using IStream = System.Runtime.InteropServices.ComTypes.IStream;

namespace CalroRix
{
    public class ImageManager :
        IDisposable
    {
        /// <summary>
        /// Every export overload without its own quality argument writes this value into the
        /// library's JPEG quality option right before exporting, so a quality set earlier through
        /// Option does not carry over.
        /// </summary>
        public const double DefaultJpegQuality = 0.97;

        // 2000000000 pixels ~= 20000 * 20000
        private const long MaxResolution = 2000000000;

        /// <summary>
        /// Shared by every instance. It stays null if the static constructor could not create it,
        /// and each constructor then leaves its instance without an image.
        /// </summary>
        private static readonly INMImageFactory ImageFactory;

        /// <summary>
        /// The guarded members and Dispose all take this lock, so an export or preview cannot run
        /// while the COM reference is being released or replaced.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Null means there is no usable image: opening failed, the factory was unavailable, or
        /// Dispose has run.
        /// </summary>
        private INMImageManager _imageManager;

        static ImageManager()
        {
            // A failure here is only traced. If the factory constructor itself throws,
            // ImageFactory stays null; if a later step such as SetSoftwareMetadata throws, the
            // factory is already assigned and stays usable.
            try
            {
                ImageFactory = new ImageFactoryClass();

                // The configuration interface is optional. When the factory does not implement it,
                // neither the behavior flags nor the resolution limit are set by this code.
                var config = ImageFactory as INMImageProcessingConfig;
                if (config != null)
                {
                    // The flags are bit values OR-ed into one int, so all four behaviors are
                    // switched on together; removing one term turns off only that behavior.
                    config.BehaviorFlags =
                          (int)ImageProcess_Behavior_Flags.Image_Processing_Limit_Max_Resolution
                        | (int)ImageProcess_Behavior_Flags.Image_Processing_Reduce_Memory
                        | (int)ImageProcess_Behavior_Flags.Image_Processing_ImageInfo_Extraction
                        | (int)ImageProcess_Behavior_Flags.Image_Processing_Tiling;

                    config.MaxImageResolutionForFullProcessing = MaxResolution;
                }

                ImageFactory.SetSoftwareMetadata(Strings.IDS_APPLICATION_TITLE);
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
        }

        private static string GetLocalPath(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            return uri.LocalPath;
        }

        public ImageManager(Uri imageUri) :
            this(GetLocalPath(imageUri), null)
        {
        }

        public ImageManager(Uri imageUri, Func<bool> progressCallback) :
            this(GetLocalPath(imageUri), progressCallback)
        {
        }

        public ImageManager(string imagePath) :
            this(imagePath, null)
        {
        }

        /// <summary>
        /// A decoding failure inside OpenJPEGImage is traced and swallowed, so callers must check
        /// IsValid rather than expect an exception. Errors from FileOperations.OpenRead occur
        /// before the try and still propagate. On success, OriginalFormat is read from the decoded
        /// image.
        /// </summary>
        public ImageManager(string imagePath, Func<bool> progressCallback)
        {
            if (imagePath == null)
            {
                throw new ArgumentNullException("imagePath");
            }

            // With no factory, the instance is still created but has no image, so IsValid is
            // false.
            if (ImageFactory != null)
            {
                // Create stream adapter from stream for ImageProcess library.
                using (var stream =
                    new StreamAdapter(FileOperations.OpenRead(imagePath), progressCallback, imagePath))
                {
                    try
                    {
                        _imageManager = ImageFactory.OpenJPEGImage(stream, true);
                    }
                    catch (Exception exception)
                    {
                        MHStackTrace.Instance.Trace(exception);
                    }

                    if (_imageManager != null)
                    {
                        OriginalFormat = _imageManager.RawFormat;
                    }
                }
            }
        }

        public ImageManager(Stream imageStream) :
            this(imageStream, null)
        {
        }

        /// <summary>
        /// This is the default format for Export(string) and for the ExportTo overloads that take
        /// no format. It is settable so CreateSnapshot can give its copy this instance's format.
        /// </summary>
        public ImageProcess_ImageFormat OriginalFormat { get; set; }

        /// <summary>
        /// Unlike the path constructor, a failure in OpenJPEGImage here propagates to the caller.
        /// OriginalFormat is not read from the image, so it keeps its default unless an object
        /// initializer sets it.
        /// </summary>
        public ImageManager(Stream imageStream, Func<bool> progressCallback)
        {
            if (imageStream == null)
            {
                throw new ArgumentNullException("imageStream");
            }

            if (ImageFactory != null)
            {
                // Create stream adapter from stream for ImageProcess library.
                using (var stream = new StreamAdapter(imageStream, progressCallback))
                {
                    _imageManager = ImageFactory.OpenJPEGImage(stream, true);

                    // Detach original stream since ImageProcess library will dispose it
                    // when it gets destructed.
                    stream.DetachOriginal();
                }
            }
        }

        /// <summary>
        /// Hands the COM stream straight to the library with no adapter. RawFormat is read
        /// immediately, so this constructor relies on OpenJPEGImage returning a manager or
        /// throwing.
        /// </summary>
        public ImageManager(IStream imageStream)
        {
            if (imageStream == null)
            {
                throw new ArgumentNullException("imageStream");
            }

            if (ImageFactory != null)
            {
                _imageManager = ImageFactory.OpenJPEGImage(imageStream, true);
                OriginalFormat = _imageManager.RawFormat;
            }
        }

        /// <summary>
        /// Creates an instance with no image, so IsValid is false and the guarded members throw
        /// InvalidOperationException.
        /// </summary>
        protected ImageManager()
        {
        }

        /// <summary>
        /// Returns the raw COM object for library calls that are not wrapped here. It is read
        /// without syncRoot and is null once Dispose has run.
        /// </summary>
        public INMImageManager NMImageManager
        {
            get { return _imageManager; }
        }

        public bool IsValid
        {
            get
            {
                lock (syncRoot)
                {
                    return _imageManager != null;
                }
            }
        }

        /// <summary>
        /// Converts the library's integer resolution to a WPF Size. An instance with no image
        /// reports 0 x 0 instead of throwing.
        /// </summary>
        public Size ImageSize
        {
            get
            {
                lock (syncRoot)
                {
                    var size = new Size();

                    if (_imageManager != null)
                    {
                        size.Width = _imageManager.ImageResolution.cx;
                        size.Height = _imageManager.ImageResolution.cy;
                    }

                    return size;
                }
            }
        }

        /// <summary>
        /// Both this count and RedoCount come from the operation list that Undo and Redo act on.
        /// Each reads 0 when there is no image.
        /// </summary>
        public int UndoCount
        {
            get
            {
                lock (syncRoot)
                {
                    if (_imageManager != null)
                    {
                        return _imageManager.OperationList.GetCanUndoCount();
                    }

                    return 0;
                }
            }
        }

        public int RedoCount
        {
            get
            {
                lock (syncRoot)
                {
                    if (_imageManager != null)
                    {
                        return _imageManager.OperationList.GetCanRedoCount();
                    }

                    return 0;
                }
            }
        }

        /// <summary>
        /// The overloads funnel into the four-argument version. A single size means a square box,
        /// the stream defaults to a new MemoryStream and the format to JPEG, so
        /// CreateThumbnail(160) asks for a 160 x 160 JPEG held in memory.
        /// </summary>
        public Stream CreateThumbnail(int size)
        {
            return CreateThumbnail(size, new MemoryStream());
        }

        public Stream CreateThumbnail(int width, int height)
        {
            return CreateThumbnail(width, height, new MemoryStream());
        }

        public Stream CreateThumbnail(int size, Stream targetStream)
        {
            return CreateThumbnail(size, targetStream, ImageProcess_ImageFormat.JPEG);
        }

        public Stream CreateThumbnail(int width, int height, Stream targetStream)
        {
            return CreateThumbnail(width, height, targetStream, ImageProcess_ImageFormat.JPEG);
        }

        public Stream CreateThumbnail(int size, Stream targetStream, ImageProcess_ImageFormat format)
        {
            return CreateThumbnail(size, size, targetStream, format);
        }

        /// <summary>
        /// The thumbnail is written through an adapter that is detached before the using block
        /// disposes it. targetStream is then rewound to 0 and returned itself, so the caller reads
        /// from the start; this requires a seekable stream.
        /// </summary>
        public Stream CreateThumbnail(int width, int height, Stream targetStream, ImageProcess_ImageFormat format)
        {
            lock (syncRoot)
            {
                if (targetStream == null)
                {
                    throw new ArgumentNullException("targetStream");
                }

                // Create stream adapter from stream for ImageProcess library.
                using (var outStream = new StreamAdapter(targetStream))
                {
                    var size = new tagSIZE { cx = width, cy = height };
                    _imageManager.CreateThumbnail(
                        format,
                        size,
                        1,
                        0,
                        0,
                        outStream);

                    // Detach target stream since ImageProcess library will dispose it
                    // when it gets destructed.
                    outStream.DetachOriginal();
                }

                targetStream.Position = 0;
                return targetStream;
            }
        }

        /// <summary>
        /// Both null checks run inside the lock, so a concurrent Dispose cannot release the manager
        /// between the check and the call. The operation receives the live manager, not a copy.
        /// </summary>
        public void Apply(ImageEditOperation operation)
        {
            lock (syncRoot)
            {
                // Valid operations must be applied.
                if (operation == null)
                {
                    throw new ArgumentNullException("operation");
                }

                if (_imageManager == null)
                {
                    throw new InvalidOperationException();
                }

                operation.Apply(_imageManager);
            }
        }

        /// <summary>
        /// Uses the image's own size as the frame, so CalculateTargetSize scales by 1 and the
        /// preview keeps full resolution: 4000 x 3000 stays 4000 x 3000.
        /// </summary>
        public Stream Preview(ImageEditOperation operation)
        {
            return Preview(operation, ImageSize);
        }

        /// <summary>
        /// The target size fits the image inside frameSize and keeps its aspect ratio. A 4000 x
        /// 3000 image in an 800 x 800 frame gives scale min(0.2, 0.267) = 0.2, so 800 x 600. An
        /// empty frame gives 0 x 0.
        /// </summary>
        public Stream Preview(ImageEditOperation operation, Size frameSize)
        {
            lock (syncRoot)
            {
                if (_imageManager == null)
                {
                    throw new InvalidOperationException();
                }

                // With an operation, the operation builds the preview itself. Without one, the
                // unedited image is rendered as BMP into a new MemoryStream.
                if (operation != null)
                {
                    return operation.Preview(_imageManager, frameSize);
                }

                // Create stream adapter from stream for ImageProcess library.
                using (var outStream = new StreamAdapter(new MemoryStream()))
                {
                    // By supplying the ImageProcess_ImageFormat.BMP the method will return with
                    // a resized copy of the original image.
                    _imageManager.Preview(
                        null,
                        ImageProcess_ImageFormat.BMP, // BMP, JPEG, TIFF, PNG
                        _imageManager.CalculateTargetSize(frameSize),
                        outStream);

                    // DetachOriginal hands back the wrapped MemoryStream without rewinding it. The
                    // caller then owns it and must dispose it.
                    return outStream.DetachOriginal();
                }
            }
        }

        /// <summary>
        /// Writes the unedited image into the caller's stream, as JPEG when asJpeg is true and BMP
        /// otherwise, and returns the detached stream without changing its position.
        /// </summary>
        public Stream Preview(Size frameSize, Stream targetStream, bool asJpeg)
        {
            lock (syncRoot)
            {
                if (_imageManager == null)
                {
                    throw new InvalidOperationException();
                }

                // Create stream adapter from stream for ImageProcess library.
                using (var outStream = new StreamAdapter(targetStream))
                {
                    _imageManager.Preview(
                        null,
                        asJpeg
                            ? ImageProcess_ImageFormat.JPEG
                            : ImageProcess_ImageFormat.BMP,
                        _imageManager.CalculateTargetSize(frameSize),
                        outStream);

                    return outStream.DetachOriginal();
                }
            }
        }

        public INMImageData PreviewDirect(ImageEditOperation operation)
        {
            return PreviewDirect(operation, ImageSize);
        }

        public INMImageData PreviewDirect(ImageEditOperation operation, Size frameSize)
        {
            lock (syncRoot)
            {
                if (_imageManager == null)
                {
                    throw new InvalidOperationException();
                }

                if (operation != null)
                {
                    return operation.PreviewDirect(_imageManager, frameSize);
                }

                // Without an operation, the unedited image comes back as raw pixels: 32-bit BGR,
                // or premultiplied BGRA when the image has an alpha channel, so transparency is
                // kept.
                var format = ImageProcess_PixelFormat.ImageProcess_PixelFormat_BGR_32BPP;
                if (_imageManager.HasAlphaChannel)
                {
                    format = ImageProcess_PixelFormat.ImageProcess_PixelFormat_BGRA_32BPP_PARGB;
                }

                return _imageManager.PreviewDirect(null, format, _imageManager.CalculateTargetSize(frameSize));
            }
        }

        /// <summary>
        /// Builds a library combination that holds a resize to frameSize, added before the caller's
        /// operation, and renders it as raw pixels. The result is null when both edges are at or
        /// below 0.0000001, or when the factory cannot create either operation.
        /// </summary>
        public INMImageData PreviewDirectResized(INMImageOperation operation, Size frameSize)
        {
            lock (syncRoot)
            {
                if (_imageManager == null)
                {
                    throw new InvalidOperationException();
                }

                // One edge above the threshold is enough: 200 x 0 passes, and the resize is then
                // given Resolution 200 x 0.
                if ((frameSize.Width > 0.0000001) || (frameSize.Height > 0.0000001))
                {
                    var opFactory = new ImageOperationFactoryClass();

                    var resize = opFactory.CreateOperation("Image.Operation.Resize.{CAED5A4E-31D8-4c35-AB97-857102300D2C}") as INMImageOperationResize;
                    if (resize == null)
                    {
                        return null;
                    }

                    resize.KeepAspectRatio = true;
                    resize.CropToAspectRatio = true;
                    resize.ResizeMode = ImageProcess_ResizeMode.Image_ProcessLib_UI_Resolution_BaseColor_WithBounds_WithoutAlpha;
                    // Fractional sizes are truncated toward zero, so 199.9 x 150.6 becomes 199 x
                    // 150. The same truncated size is also requested as the output size below.
                    tagSIZE resize_Resolution = new tagSIZE() { cx = (int) frameSize.Width, cy = (int) frameSize.Height };
                    resize.Resolution = resize_Resolution;

                    var combination = opFactory.CreateOperation("Image.Operation.Combination.{EDF3BACA-B427-4b78-BC7B-408814E6AF2D}") as INMImageOperationCombination;
                    if (combination == null)
                    {
                        return null;
                    }

                    combination.AddOperation(resize);

                    if (operation != null)
                    {
                        combination.AddOperation(operation);
                    }

                    var size = new tagSIZE { cx = (int)frameSize.Width, cy = (int)frameSize.Height};
                    var format = ImageProcess_PixelFormat.ImageProcess_PixelFormat_BGR_32BPP;
                    if (_imageManager.HasAlphaChannel)
                    {
                        format = ImageProcess_PixelFormat.ImageProcess_PixelFormat_BGRA_32BPP_PARGB;
                    }

                    return _imageManager.PreviewDirect(combination, format, size);
                }
            }

            // Reached only when both edges are at or below the threshold.
            return null;
        }

        /// <summary>
        /// Like PreviewDirectResized, but the resize also gets a source rectangle, and the caller's
        /// operation is added before the resize instead of after it.
        /// </summary>
        public INMImageData PreviewDirectResizedAndCropped(INMImageOperation operation, Size frameSize, Rect cropRectangle)
        {
            lock (syncRoot)
            {
                if (_imageManager == null)
                {
                    throw new InvalidOperationException();
                }

                if ((frameSize.Width > 0.0000001) || (frameSize.Height > 0.0000001))
                {
                    var opFactory = new ImageOperationFactoryClass();

                    var resize = opFactory.CreateOperation("Image.Operation.Resize.{CAED5A4E-31D8-4c35-AB97-857102300D2C}") as INMImageOperationResize;
                    if (resize == null)
                    {
                        return null;
                    }

                    // The crop rectangle is truncated edge by edge: Rect(10.7, 20.2, 100, 50)
                    // becomes left 10, top 20, right 110 and bottom 70. The result is then
                    // assigned to the resize as its SourceRect.
                    tagRECT sourceRect = new tagRECT() { left = (int)cropRectangle.Left, top = (int)cropRectangle.Top, right = (int)cropRectangle.Right, bottom = (int)cropRectangle.Bottom };
                    resize.SourceRect = sourceRect;

                    resize.KeepAspectRatio = true;
                    resize.CropToAspectRatio = true;
                    resize.ResizeMode = ImageProcess_ResizeMode.Image_ProcessLib_UI_Resolution_BaseColor_WithBounds_WithoutAlpha;
                    tagSIZE resize_Resolution = new tagSIZE() { cx = (int) frameSize.Width, cy = (int) frameSize.Height };
                    resize.Resolution = resize_Resolution;

                    var combination = opFactory
                        .CreateOperation("Image.Operation.Combination.{EDF3BACA-B427-4b78-BC7B-408814E6AF2D}")
                        as INMImageOperationCombination;

                    if (combination == null)
                    {
                        return null;
                    }

                    if (operation != null)
                    {
                        combination.AddOperation(operation);
                    }

                    combination.AddOperation(resize);
                    tagSIZE size = new tagSIZE { cx = (int)frameSize.Width, cy = (int)frameSize.Height };

                    // An access violation raised during rendering becomes a null result, the same
                    // outcome as a failed operation creation.
                    try
                    {
                        var format = ImageProcess_PixelFormat.ImageProcess_PixelFormat_BGR_32BPP;
                        if (_imageManager.HasAlphaChannel)
                        {
                            format = ImageProcess_PixelFormat.ImageProcess_PixelFormat_BGRA_32BPP_PARGB;
                        }

                        return _imageManager.PreviewDirect(combination, format, size);
                    }
                    catch (AccessViolationException)
                    {
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the current image into a new, independent manager. The image is exported as BMP
        /// into memory, the buffer is rewound so it is read from the start, and a new ImageManager
        /// opens it. The object initializer runs after the constructor, so the copy takes this
        /// instance's OriginalFormat in place of any format read from the BMP buffer.
        /// </summary>
        public ImageManager CreateSnapshot(string software)
        {
            lock (syncRoot)
            {
                if (_imageManager == null)
                {
                    throw new InvalidOperationException();
                }

                // Create stream adapter from stream for ImageProcess library.
                using (var stream = new StreamAdapter(new MemoryStream()))
                {
                    _imageManager.ExportTo(ImageProcess_ImageFormat.BMP, stream, software);

                    stream.OriginalStream.Position = 0;

                    return new ImageManager(stream) { OriginalFormat = OriginalFormat };
                }
            }
        }

        /// <summary>
        /// Exports in OriginalFormat, the format recorded when the image was opened or copied.
        /// </summary>
        public Stream Export(string software)
        {
            return Export(OriginalFormat, software);
        }

        /// <summary>
        /// Returns the detached MemoryStream rewound to position 0. The caller owns it.
        /// </summary>
        public Stream Export(ImageProcess_ImageFormat format, string software)
        {
            lock (syncRoot)
            {
                if (_imageManager == null)
                {
                    throw new InvalidOperationException();
                }

                // Create stream adapter from stream for ImageProcess library.
                using (var stream = new StreamAdapter(new MemoryStream()))
                {
                    // ### DO NOT REMOVE OR CHANGE NEXT LINE ###
                    // Export method sometimes failes when quality value is out of ]0.0 - 1.0]
                    _imageManager.Option.JPEGQuality = DefaultJpegQuality;
                    _imageManager.ExportTo(format, stream, software);

                    stream.OriginalStream.Position = 0;

                    return stream.DetachOriginal();
                }
            }
        }

        public void ExportTo(Stream targetStream, string software)
        {
            ExportTo(targetStream, OriginalFormat, software);
        }

        /// <summary>
        /// Unlike Export, this does not rewind the caller's stream. Its position is left where
        /// writing stopped, and the caller must seek before reading the data back.
        /// </summary>
        public void ExportTo(Stream targetStream, ImageProcess_ImageFormat format, string software)
        {
            lock (syncRoot)
            {
                if (_imageManager == null)
                {
                    throw new InvalidOperationException();
                }

                // Create stream adapter from stream for ImageProcess library.
                using (var stream = new StreamAdapter(targetStream))
                {
                    // ### DO NOT REMOVE OR CHANGE NEXT LINE ###
                    // Export method sometimes failes when quality value is out of ]0.0 - 1.0]
                    _imageManager.Option.JPEGQuality = DefaultJpegQuality;
                    _imageManager.ExportTo(format, stream, software);

                    stream.DetachOriginal();
                }
            }
        }

        /// <summary>
        /// Unlike the other ExportTo overloads, the JPEG quality comes from the caller and is
        /// passed to Option.JPEGQuality as given.
        /// </summary>
        public void ExportTo(Stream targetStream, ImageProcess_ImageFormat format, double quality, string software)
        {
            lock (syncRoot)
            {
                if (_imageManager == null)
                {
                    throw new InvalidOperationException();
                }

                // Create stream adapter from stream for ImageProcess library.
                using (var stream = new StreamAdapter(targetStream))
                {
                    _imageManager.Option.JPEGQuality = quality;
                    _imageManager.ExportTo(format, stream, software);

                    stream.DetachOriginal();
                }
            }
        }

        public void ExportTo(IStream targetStream, string software)
        {
            ExportTo(targetStream, OriginalFormat, software);
        }

        /// <summary>
        /// Writes directly into the COM stream, so there is no adapter and no detach step.
        /// </summary>
        public void ExportTo(IStream targetStream, ImageProcess_ImageFormat format, string software)
        {
            lock (syncRoot)
            {
                if (_imageManager == null)
                {
                    throw new InvalidOperationException();
                }

                // ### DO NOT REMOVE OR CHANGE NEXT LINE ###
                // Export method sometimes failes when quality value is out of ]0.0 - 1.0]
                _imageManager.Option.JPEGQuality = DefaultJpegQuality;
                _imageManager.ExportTo(format, targetStream, software);
            }
        }
        /// <summary>
        /// preferLossless is passed as true here.
        /// </summary>
        public void ExportJpegTo(Stream targetStream, double quality, string software)
        {
            ExportJpegTo(targetStream, quality, true, software);
        }

        public void ExportJpegTo(Stream targetStream, double quality, bool preferLossless, string software)
        {
            lock (syncRoot)
            {
                if (_imageManager == null)
                {
                    throw new InvalidOperationException();
                }

                // Create stream adapter from stream for ImageProcess library.
                using (var stream = new StreamAdapter(targetStream))
                {
                    System.Diagnostics.Trace.Fail("Enable the commented code after handover of PTT!");
                    System.Diagnostics.Trace.Assert(preferLossless, "Dummy to avoid CA!");

                    _imageManager.Option.JPEGQuality = quality;

                    // The format is always JPEG, regardless of OriginalFormat.
                    _imageManager.ExportTo(ImageProcess_ImageFormat.JPEG, stream, software);
                    stream.DetachOriginal();
                }
            }
        }

        /// <summary>
        /// Passes count straight to the library's operation list. UndoCount reports how many steps
        /// are available.
        /// </summary>
        public void Undo(int count)
        {
            lock (syncRoot)
            {
                if (_imageManager == null)
                {
                    throw new InvalidOperationException();
                }

                _imageManager.OperationList.Undo(count);
            }
        }

        /// <summary>
        /// Mirrors Undo. RedoCount reports how many steps can be redone.
        /// </summary>
        public void Redo(int count)
        {
            lock (syncRoot)
            {
                if (_imageManager == null)
                {
                    throw new InvalidOperationException();
                }

                _imageManager.OperationList.Redo(count);
            }
        }

        #region IDisposable

        /// <summary>
        /// Dispose(true) releases the COM object, and SuppressFinalize skips finalization for this
        /// instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// FinalReleaseComObject drops every wrapper reference at once, so an NMImageManager
        /// reference a caller still holds becomes unusable. Setting the field to null makes IsValid
        /// false and makes a second Dispose do nothing. The disposing flag does not change what is
        /// released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            lock (syncRoot)
            {
                if (_imageManager != null)
                {
                    if (Marshal.IsComObject(_imageManager)) Marshal.FinalReleaseComObject(_imageManager);
                    _imageManager = null;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Static helpers that open an image, add operations and export it in one call, then release
    /// the library objects in finally. They share one factory, one cached resize operation and one
    /// auto-orientation operation across all calls.
    /// </summary>
    public static class ThumbnailImageManager
    {
        private static readonly INMImageFactory2 ImageFactory;
        /// <summary>
        /// Cache for CreateResizeOperation, keyed only by edge length. Because the starting size is
        /// 0, the first call with any other size creates an operation, while a first call with 0
        /// returns the still-null cached value.
        /// </summary>
        private static INMImageOperation _cachedResizeOperation = null;
        private static int _cachedOperationSize = 0;
        /// <summary>
        /// Created once and added to the operation list of every thumbnail made from a path.
        /// </summary>
        private static readonly INMImageOperation AutoOrientation;

        /// <summary>
        /// AutoOrientation is created outside the try, through ImageEditOperation.OperationFactory
        /// rather than this class's factory. A failure creating the factory is only traced and
        /// leaves ImageFactory null; both CreateThumbnail methods then return null.
        /// </summary>
        static ThumbnailImageManager()
        {
            AutoOrientation = CreateAutoOrientation();

            try
            {
                ImageFactory = new ImageFactoryClass();
                ImageFactory.SetSoftwareMetadata(Strings.IDS_APPLICATION_TITLE);
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
        }

        /// <summary>
        /// Method used to create an thumbnail for displaying purposes. In case the image
        /// directory holds an "orientation" metadata tag, this is used to automatically
        /// rotate the thumbnail to the correct alignment.
        /// </summary>
        /// <returns>An INMImageData instance or null in case of problems.</returns>
        public static INMImageData CreateThumbnail(string imagePath, int thumbnailSize)
        {
            if (imagePath == null)
            {
                throw new ArgumentNullException("imagePath");
            }

            if (ImageFactory != null)
            {
                // OpenImage fills these through ref. Starting them at null lets the finally block
                // see whether anything must be released.
                int format = 0;
                INMImageManager manager = null;
                INMImageOperationList operationList = null;

                try
                {
                    ImageFactory.OpenImage(imagePath, null, (int)ImageProcess_OpenFlags.Image_ProcessLib_Open_Resource_Name, ref format, ref manager);
                    operationList = manager.OperationList;

                    // Only the width is compared. A 4000 x 3000 image with thumbnailSize 256 gets
                    // the shared resize operation, while a 200 x 300 image is not resized.
                    if (manager.ImageResolution.cx > thumbnailSize)
                    {
                        // Create a resize operation and add it to the image manager.
                        // Define the smaller edge of the frame to be "thumbnailSize" pixels long.
                        var resize = CreateResizeOperation(thumbnailSize);
                        operationList.AddOperation(resize);
                    }

                    // Rotate the thumbnail automatically by interpreting the
                    // "orientation" metadata tag.
                    operationList.AddOperation(AutoOrientation);

                    // The pixel format is chosen the same way as in ImageManager.PreviewDirect.
                    ImageProcess_PixelFormat format_PixelFormat = ImageProcess_PixelFormat.ImageProcess_PixelFormat_BGR_32BPP;
                    if (manager.HasAlphaChannel)
                    {
                        format_PixelFormat = ImageProcess_PixelFormat.ImageProcess_PixelFormat_BGRA_32BPP_PARGB;
                    }
                    // The data is obtained before the finally block releases the manager and the
                    // operation list.
                    return manager.ExportDirect(format_PixelFormat);
                }
                catch (Exception exception)
                {
                    // Any exception is traced, and the method falls through to return null.
                    MHStackTrace.Instance.Trace(exception);
                }
                finally
                {
                    // Each wrapper is released once, whether the method returned data or failed.
                    // The null checks cover a failure before OpenImage produced a manager.
                    if (operationList != null && Marshal.IsComObject(operationList))
                    {
                        Marshal.ReleaseComObject(operationList);
                    }

                    if (manager != null && Marshal.IsComObject(manager))
                    {
                        Marshal.ReleaseComObject(manager);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Method used to rotate the source image using the ImageProcess tool.
        /// </summary>
        public static Stream CreateThumbnail(Stream source, int rotation)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (ImageFactory != null)
            {
                int format = 0;
                INMImageManager manager = null;
                INMImageOperationList operationList = null;

                try
                {
                    StreamAdapter adapterForIProc = null;
                    adapterForIProc = new StreamAdapter(source);

                    // Opened from the adapter with flags 0, rather than by path with the
                    // resource-name flag.
                    ImageFactory.OpenImage(null, adapterForIProc, 0, ref format, ref manager);

                    // The rotate operation from Rotation is added to the list. The image is then
                    // exported as JPEG at quality 0.95 into a new memory stream.
                    var rotate = Rotation(rotation);
                    operationList = manager.OperationList;
                    operationList.AddOperation(rotate);
                    // JPEG quality is set through the manager's INMImageOption interface, obtained
                    // by casting.
                    var imageOption = manager as INMImageOption;
                    using (var imageStream = new StreamAdapter(new MemoryStream()))
                    {
                        imageOption.JPEGQuality = 0.95;
                        manager.ExportTo(ImageProcess_ImageFormat.JPEG, imageStream, "");
                        // Rewinding lets the caller read the JPEG from its first byte.
                        imageStream.OriginalStream.Position = 0;
                        // the caller will close this stream when not needed anymore
                        return imageStream.DetachOriginal();
                    }
                }
                catch (Exception exception)
                {
                    MHStackTrace.Instance.Trace(exception);
                }
                finally
                {
                    if (operationList != null && Marshal.IsComObject(operationList))
                    {
                        Marshal.ReleaseComObject(operationList);
                    }

                    if (manager != null && Marshal.IsComObject(manager))
                    {
                        Marshal.ReleaseComObject(manager);
                    }

                }
            }

            return null;
        }

        /// <summary>
        /// Returns the shared resize operation and rebuilds it only when size differs from the
        /// cached one. Calls with 256, 256 and 128 create, reuse, then create again, and the 128
        /// operation then replaces the 256 one for every later caller.
        /// </summary>
        private static INMImageOperation CreateResizeOperation(int size)
        {
            if (_cachedOperationSize != size)
            {
                // Create a resize operation and add it to the image manager.
                // Define the smaller edge of the frame to be "thumbCoords.SizeThumb" pixels long
                // and keep the aspect ratio.
                // Aspect ratio and a clipping rectangle should be used as is to display an image
                // in a certainly aspect non-constant frame. If the frame's aspect happens to
                // equal the aspect of a thumbnail then a less expensive resize operation can be
                // used to produce a thumbnail.
                INMImageOperationResize resize =
                    (INMImageOperationResize)ImageEditOperation.OperationFactory
                    .CreateOperation("Image.Operation.Resize.{CAED5A4E-31D8-4c35-AB97-857102300D2C}");
                resize.KeepAspectRatio = true;
                resize.CropToAspectRatio = true;
                // Bilinear resizing is used here, not the mode used by the ImageManager preview
                // paths, with a square Resolution of size x size.
                resize.ResizeMode = ImageProcess_ResizeMode.ImageProcess_ResizeMode_Bilinear;
                resize.Resolution = new tagSIZE { cx = size, cy = size };

                _cachedResizeOperation = resize;
                _cachedOperationSize = size;
            }

            return _cachedResizeOperation;
        }

        /// <summary>
        /// Called once, from the static constructor; the same instance is added to every path-based
        /// thumbnail's operation list.
        /// </summary>
        private static INMImageOperation CreateAutoOrientation()
        {
            // Create automatic orientation operation.
            INMImageOperationOrientation orientation =
                (INMImageOperationOrientation)ImageEditOperation.OperationFactory
                .CreateOperation("Image.Operation.Orientation.{B3EC005C-959C-4cca-9048-592F02F82D0E}");

            orientation.AutoOrientation = true;
            orientation.Lossless = false;
            return orientation;
        }

        /// <summary>
        /// The requested angle maps to its complement in radians: 90 gives 3π/2, 270 gives π/2, and
        /// 180 stays π. Any other value, including 0, sets no RotateDegree at all.
        /// </summary>
        private static INMImageOperation Rotation(int rotation)
        {
            var rot = (INMImageOperationRotateFlip)ImageEditOperation.OperationFactory
                .CreateOperation("Image.Operation.Rotate.Flip.{2A33412F-2989-43e5-BA1A-BE26DD8CB621}");
            if (rotation == 90)
            {
                rot.RotateDegree = Math.PI * 3 / 2; // 270 degrees
            }
            else if (rotation == 180)
            {
                rot.RotateDegree = Math.PI;         // 180 degrees
            }
            else if (rotation == 270)
            {
                rot.RotateDegree = Math.PI / 2;     // 90 degrees
            }
            return rot;
        }
    }
}
