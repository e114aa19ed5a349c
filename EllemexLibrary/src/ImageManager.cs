using System;
using System.IO;
using ImageProcessLib;

namespace Ellemex.Library
{
    /// <summary>
    /// An image opened by the image engine: edits are queued with Apply and run when the image is
    /// exported (Export, ExportJpegTo, CreateThumbnail).
    /// </summary>
    public class ImageManager : IDisposable
    {
        private INMImageManager imageManager;

        public ImageManager(string imagePath)
        {
            if (string.IsNullOrEmpty(imagePath))
            {
                throw new ArgumentNullException("imagePath");
            }
            using (var stream = File.OpenRead(imagePath))
            {
                Open(stream);
            }
        }

        public ImageManager(Uri imageUri)
            : this(imageUri == null ? null : imageUri.LocalPath)
        {
        }

        public ImageManager(Stream imageStream)
        {
            if (imageStream == null)
            {
                throw new ArgumentNullException("imageStream");
            }
            Open(imageStream);
        }

        public INMImageManager NMImageManager
        {
            get
            {
                if (imageManager == null)
                {
                    throw new ObjectDisposedException("ImageManager");
                }
                return imageManager;
            }
        }

        /// <summary>
        /// The format the image was read in (JPEG when it is none of PNG and BMP).
        /// </summary>
        public ImageProcess_ImageFormat OriginalFormat { get; private set; }

        public void Apply(ImageEditOperation operation)
        {
            if (operation == null)
            {
                throw new ArgumentNullException("operation");
            }
            operation.Apply(NMImageManager);
        }

        /// <summary>
        /// The edited image in the format, in a new stream at its start.
        /// </summary>
        public Stream Export(ImageProcess_ImageFormat format)
        {
            var result = new MemoryStream();
            NMImageManager.ExportTo(format, new ComStreamAdapter(result));
            result.Seek(0, SeekOrigin.Begin);
            return result;
        }

        /// <summary>
        /// Writes the edited image to the stream as a JPEG of the quality (0 to 1).
        /// </summary>
        public void ExportJpegTo(Stream target, double quality)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            var options = NMImageManager as INMImageOption;
            if (options != null)
            {
                options.JPEGQuality = quality;
            }
            NMImageManager.ExportTo(ImageProcess_ImageFormat.ImageProcess_ImageFormat_JPEG, new ComStreamAdapter(target));
        }

        /// <summary>
        /// Writes the edited image to the stream in the format; a JPEG gets the quality (0 to 1).
        /// </summary>
        public void ExportTo(Stream target, ImageProcess_ImageFormat format, double quality)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            var options = NMImageManager as INMImageOption;
            if (options != null)
            {
                options.JPEGQuality = quality;
            }
            NMImageManager.ExportTo(format, new ComStreamAdapter(target));
        }

        /// <summary>
        /// Writes a JPEG of the image scaled to fit a square of the size to the stream.
        /// </summary>
        public Stream CreateThumbnail(int size, Stream target)
        {
            return CreateThumbnail(size, size, target);
        }

        /// <summary>
        /// Writes a JPEG of the image scaled to fit width x height (aspect ratio kept) to the stream.
        /// </summary>
        public Stream CreateThumbnail(int width, int height, Stream target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            Apply(new ResizeOperation(true, new System.Windows.Size(width, height)));
            NMImageManager.ExportTo(ImageProcess_ImageFormat.ImageProcess_ImageFormat_JPEG, new ComStreamAdapter(target));
            return target;
        }

        public void Dispose()
        {
            imageManager = null;
        }

        private void Open(Stream stream)
        {
            var header = new byte[4];
            long start = stream.CanSeek ? stream.Position : 0;
            int read = stream.Read(header, 0, header.Length);
            if (stream.CanSeek)
            {
                stream.Seek(start, SeekOrigin.Begin);
            }
            OriginalFormat = FormatOf(header, read);

            int errorId;
            INMImageManager opened;
            new ImageFactoryClass().OpenImage(null, new ComStreamAdapter(stream), 0, out errorId, out opened);
            if (errorId != 0 || opened == null)
            {
                throw new InvalidDataException("The image can't be opened (error " + errorId + ").");
            }
            imageManager = opened;
        }

        private static ImageProcess_ImageFormat FormatOf(byte[] header, int length)
        {
            if (length >= 4 && header[0] == 0x89 && header[1] == 0x50 && header[2] == 0x4E && header[3] == 0x47)
            {
                return ImageProcess_ImageFormat.ImageProcess_ImageFormat_PNG;
            }
            if (length >= 2 && header[0] == 0x42 && header[1] == 0x4D)
            {
                return ImageProcess_ImageFormat.ImageProcess_ImageFormat_BMP;
            }
            return ImageProcess_ImageFormat.ImageProcess_ImageFormat_JPEG;
        }
    }
}
