// Stand-in for the image object of ImageProcessLib: holds the decoded image and its list of
// operations (with undo and redo), and applies them when the image is previewed or exported.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;

namespace ImageProcessLib
{
    public class ImageManagerClass : INMImageManager, INMImageOperationList, INMImageOption
    {
        private readonly Stream source;
        private readonly List<INMImageOperation> operations = new List<INMImageOperation>();
        private int inForce;
        private readonly Size resolution;
        private readonly ImageProcess_ImageFormat rawFormat;
        private readonly bool hasAlpha;

        public ImageManagerClass(Stream source)
        {
            this.source = source;
            JPEGQuality = 0.9;
            using (var image = Decode())
            {
                resolution = image.Size;
                hasAlpha = Image.IsAlphaPixelFormat(image.PixelFormat);
                var raw = image.RawFormat.Guid;
                rawFormat = raw == ImageFormat.Png.Guid ? ImageProcess_ImageFormat.ImageProcess_ImageFormat_PNG
                    : raw == ImageFormat.Bmp.Guid ? ImageProcess_ImageFormat.ImageProcess_ImageFormat_BMP
                    : raw == ImageFormat.Tiff.Guid ? ImageProcess_ImageFormat.IMG_FORMAT_TIFF
                    : raw == ImageFormat.Gif.Guid ? ImageProcess_ImageFormat.IMG_FORMAT_GIF
                    : ImageProcess_ImageFormat.ImageProcess_ImageFormat_JPEG;
            }
        }

        public INMImageOperationList OperationList
        {
            get { return this; }
        }

        public INMImageOption Option
        {
            get { return this; }
        }

        public ImageProcess_ImageFormat RawFormat
        {
            get { return rawFormat; }
        }

        /// <summary>The size of the image with the operations in force.</summary>
        public tagSIZE ImageResolution
        {
            get
            {
                if (inForce == 0)
                    return new tagSIZE { cx = resolution.Width, cy = resolution.Height };
                using (var image = Render(null))
                    return new tagSIZE { cx = image.Width, cy = image.Height };
            }
        }

        public bool HasAlphaChannel
        {
            get { return hasAlpha; }
        }

        public double JPEGQuality { get; set; }

        public bool AllowExifDataTransfer { get; set; }

        public void AddOperation(INMImageOperation operation)
        {
            if (operation == null)
                throw new ArgumentNullException("operation");
            operations.RemoveRange(inForce, operations.Count - inForce);
            operations.Add(operation);
            inForce = operations.Count;
        }

        public void Undo(int count)
        {
            inForce = Math.Max(0, inForce - count);
        }

        public void Redo(int count)
        {
            inForce = Math.Min(operations.Count, inForce + count);
        }

        public int GetCanUndoCount()
        {
            return inForce;
        }

        public int GetCanRedoCount()
        {
            return operations.Count - inForce;
        }

        public void ExportTo(ImageProcess_ImageFormat format, IStream target)
        {
            ExportTo(format, target, null);
        }

        public void ExportTo(ImageProcess_ImageFormat format, IStream target, string software)
        {
            using (var image = Render(null))
                Write(image, format, target);
        }

        public void Preview(INMImageOperation operation, ImageProcess_ImageFormat format, tagSIZE size, IStream target)
        {
            using (var image = Scale(Render(operation), size))
                Write(image, format, target);
        }

        public INMImageData PreviewDirect(INMImageOperation operation, ImageProcess_PixelFormat format, tagSIZE size)
        {
            using (var image = Scale(Render(operation), size))
                return new ImageDataClass(image);
        }

        public void CreateThumbnail(ImageProcess_ImageFormat format, tagSIZE size, int keepAspectRatio, int reserved1, int reserved2, IStream target)
        {
            using (var image = Render(null))
            {
                double scale = Math.Min(1.0, Math.Min((double)size.cx / image.Width, (double)size.cy / image.Height));
                var fit = new tagSIZE { cx = Math.Max(1, (int)(image.Width * scale)), cy = Math.Max(1, (int)(image.Height * scale)) };
                using (var thumbnail = Scale(new Bitmap(image), fit))
                    Write(thumbnail, format, target);
            }
        }

        public INMImageData ExportDirect(ImageProcess_PixelFormat format)
        {
            using (var image = Render(null))
                return new ImageDataClass(image);
        }

        /// <summary>A fresh decode of the image, with its metadata (EXIF orientation).</summary>
        private Bitmap Decode()
        {
            source.Seek(0, SeekOrigin.Begin);
            var copy = new MemoryStream();
            source.CopyTo(copy);
            copy.Position = 0;
            return new Bitmap(copy);
        }

        /// <summary>The image with the operations in force, then the extra one.</summary>
        private Bitmap Render(INMImageOperation extra)
        {
            var image = Decode();
            foreach (var operation in operations.Take(inForce).Concat(extra == null ? Enumerable.Empty<INMImageOperation>() : new[] { extra }))
                image = ImageOperationBase.Run(operation, image);
            return image;
        }

        private static Bitmap Scale(Bitmap image, tagSIZE size)
        {
            if (size.cx <= 0 || size.cy <= 0 || (size.cx == image.Width && size.cy == image.Height))
                return image;
            var result = new Bitmap(size.cx, size.cy, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(result))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, 0, 0, size.cx, size.cy);
            }
            image.Dispose();
            return result;
        }

        private void Write(Bitmap image, ImageProcess_ImageFormat format, IStream target)
        {
            var output = new MemoryStream();
            switch (format)
            {
                case ImageProcess_ImageFormat.ImageProcess_ImageFormat_JPEG:
                    var codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                    var parameters = new EncoderParameters(1);
                    parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)Math.Round(JPEGQuality * 100));
                    using (var opaque = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb))
                    {
                        using (var g = Graphics.FromImage(opaque))
                        {
                            g.Clear(Color.White);
                            g.DrawImage(image, 0, 0, image.Width, image.Height);
                        }
                        opaque.Save(output, codec, parameters);
                    }
                    break;
                case ImageProcess_ImageFormat.ImageProcess_ImageFormat_PNG:
                    image.Save(output, ImageFormat.Png);
                    break;
                case ImageProcess_ImageFormat.IMG_FORMAT_TIFF:
                    image.Save(output, ImageFormat.Tiff);
                    break;
                case ImageProcess_ImageFormat.IMG_FORMAT_GIF:
                    image.Save(output, ImageFormat.Gif);
                    break;
                case ImageProcess_ImageFormat.ImageProcess_ImageFormat_BMP:
                    image.Save(output, ImageFormat.Bmp);
                    break;
                default:
                    throw new NotSupportedException("The engine writes no " + format + " files.");
            }

            var bytes = output.ToArray();
            target.Write(bytes, bytes.Length, IntPtr.Zero);
        }
    }
}
