using System;
using System.Windows;
using ImageProcessLib;

namespace CalroRix
{
    /// <summary>
    ///   A crop operation.
    /// </summary>
    public class CropOperation : ImageEditOperation
    {
        /// <summary>
        ///   Creates operation.
        /// </summary>
        /// <param name="image">
        ///   The image to act on.
        /// </param>
        /// <returns>
        ///   The new operation.
        /// </returns>
        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            // The image size is needed to turn the normalized rectangle into pixels.
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            var operation = (INMImageOperationCrop)OperationFactory.CreateOperation("Image.Operation.Crop.{075A12DF-4B8A-40d8-B18F-C444A12E3F5E}");
            var imageResolution = image.ImageResolution;
            // Normalized coordinates are scaled to pixels and truncated toward zero; for example,
            // a left of 0.25 on a 1000-pixel-wide image gives 250.
            operation.Rect = new tagRECT
            {
                left = (int)(normalizedRect.Left * imageResolution.cx),
                right = (int)(normalizedRect.Right * imageResolution.cx),
                top = (int)(normalizedRect.Top * imageResolution.cy),
                bottom = (int)(normalizedRect.Bottom * imageResolution.cy)
            };
            return operation;
        }

        /// <summary>
        ///   Initializes a new instance of the CalroRix.CropOperation class.
        /// </summary>
        /// <param name="normalizedRect">
        ///   The normalized rectangle.
        /// </param>
        public CropOperation(Rect normalizedRect)
        {
            // The rectangle is kept in 0..1 image coordinates so one operation applies at any
            // resolution.
            this.normalizedRect = normalizedRect;
        }

        /// <summary>
        ///   Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        ///   A hash code for the current Object.
        /// </returns>
        public override int GetHashCode()
        {
            return normalizedRect.GetHashCode();
        }

        /// <summary>
        ///   Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">
        ///   The Object to compare with the current Object.
        /// </param>
        /// <returns>
        ///   true if the specified Object is equal to the current Object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as CropOperation);
        }

        /// <summary>
        ///   Compares the given object to the current object.
        /// </summary>
        /// <param name="obj">
        ///   The other object.
        /// </param>
        /// <returns>
        ///   True if the objects are equal, false if not.
        /// </returns>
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
            // Rect equality compares position and size exactly, so any floating-point difference
            // makes two crops unequal.
            return normalizedRect == obj.normalizedRect;
        }

        /// <summary>
        ///   The normalized rectangle.
        /// </summary>
        private Rect normalizedRect;
    }
}
