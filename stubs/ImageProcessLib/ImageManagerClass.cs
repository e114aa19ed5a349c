// Stand-in for the image object of ImageProcessLib: holds the decoded image and its queued
// operations, and applies them when the image is exported.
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

        public ImageManagerClass(Stream source)
        {
            this.source = source;
            JPEGQuality = 0.9;
        }

        public INMImageOperationList OperationList
        {
            get { return this; }
        }

        public double JPEGQuality { get; set; }

        public bool AllowExifDataTransfer { get; set; }

        public void AddOperation(INMImageOperation operation)
        {
            operations.Add(operation);
        }

        public void ExportTo(ImageProcess_ImageFormat format, IStream target)
        {
            source.Seek(0, SeekOrigin.Begin);
            var image = new Bitmap(source);
            foreach (ImageOperationBase operation in operations.OfType<ImageOperationBase>())
                image = operation.Apply(image);

            var output = new MemoryStream();
            if (format == ImageProcess_ImageFormat.ImageProcess_ImageFormat_JPEG)
            {
                var codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                var parameters = new EncoderParameters(1);
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)Math.Round(JPEGQuality * 100));
                image.Save(output, codec, parameters);
            }
            else
            {
                image.Save(output, format == ImageProcess_ImageFormat.ImageProcess_ImageFormat_PNG ? ImageFormat.Png : ImageFormat.Bmp);
            }

            var bytes = output.ToArray();
            target.Write(bytes, bytes.Length, IntPtr.Zero);
        }
    }
}
