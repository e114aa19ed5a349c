/*
 * Crops an image to a rectangle given as fractions of its width and height. CropImageFromSource
 * loads the image from a path, applies the crop as an edit operation, and writes the result as
 * JPEG to the caller's stream. Each of those two steps is timed by a profiler sample. Equality and
 * hashing use only the normalized rectangle, so two crops with the same rectangle compare equal
 * and hash alike.
 */
using ImageProcessLib;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library;
using System;
using System.IO;
using System.Windows;

namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    [Serializable]
    internal class CropOperation : ImageEditOperation
    {
        Rect normalizedRect;

        public CropOperation(Rect normalizedRect)
        {
            this.normalizedRect = normalizedRect;
        }

        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            var crop = (INMImageOperationCrop)ImageEditOperation.OperationFactory.CreateOperation("Image.Operation.Crop.{075A12DF-4B8A-40d8-B18F-C444A12E3F5E}");
            var resolution = image.ImageResolution;
            // Fractions become pixels by multiplying by the resolution and truncating toward zero,
            // e.g. Left 0.25 and Right 0.755 on a 1000-pixel width give left 250 and right 755.
            crop.Rect = new tagRECT
            {
                left = (int)(normalizedRect.Left * resolution.cx),
                right = (int)(normalizedRect.Right * resolution.cx),
                top = (int)(normalizedRect.Top * resolution.cy),
                bottom = (int)(normalizedRect.Bottom * resolution.cy),
            };

            return crop;
        }

        public override int GetHashCode()
        {
            return (this.normalizedRect).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CropOperation);
        }

        public bool Equals(CropOperation obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(obj, this))
            {
                return true;
            }

            // Rect equality compares X, Y, Width and Height by value.
            return normalizedRect == obj.normalizedRect;
        }

        public static void CropImageFromSource(string sourcePath, Rect location, Stream outputStream)
        {
            var image = new ImageManager(sourcePath);
            if (image == null)
                return;

            var op = new CropOperation(location);
            using (Profiler.CreateSample("ImageEdit.ApplyOperation.ImageManager.Apply"))
                image.Apply(op);

            using (Profiler.CreateSample("ImageEdit.PersistState.ImageManager.ExportTo"))
                image.ExportJpegTo(outputStream, 0.2);
        }
    }
}
