/*
 * Stores a resize request, made of a target size and whether the aspect ratio is kept, and turns
 * it into the image library's resize operation when CreateOperation is called. Both fields are
 * read-only, so a stored request always produces the same settings.
 */
using System;
using System.Windows;
using ImageProcessLib;

namespace Ellemex.Library
{
    /// <summary>
    /// Scales an image to the target size, within it when the aspect ratio is kept.
    /// </summary>
    [Serializable]
    public class ResizeOperation : ImageEditOperation
    {
        /// <summary>
        /// The factory looks up the resize operation by this exact identifier.
        /// </summary>
        internal const string OperationId = "Image.Operation.Resize.{CAED5A4E-31D8-4c35-AB97-857102300D2C}";

        private readonly bool keepAspectRatio;
        private readonly Size targetSize;

        public ResizeOperation(bool keepAspectRatio, Size targetSize)
        {
            this.keepAspectRatio = keepAspectRatio;
            this.targetSize = targetSize;
        }

        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            // The cast throws if the factory returns an operation of another kind.
            var operation = (INMImageOperationResize)OperationFactory.CreateOperation(OperationId);
            operation.KeepAspectRatio = keepAspectRatio;
            // Casting to int truncates each dimension, so a Width of 640.7 becomes 640.
            operation.Resolution = new tagSIZE { cx = (int)targetSize.Width, cy = (int)targetSize.Height };
            return (INMImageOperation)operation;
        }
    }
}
