/*
 * Image edit operation that makes a square resize of targetSize on each side by creating the
 * library's resize operation whenever the edit pipeline asks for one.
 */
using Ellemex.Library;
using ImageProcessLib;

namespace Elnolin.Sdk.Helper
{
    public class ThumbnailResizeOperation : ImageEditOperation
    {
        private int targetSize;

        public ThumbnailResizeOperation(int targetSize)
        {
            this.targetSize = targetSize;
        }

        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            // A square of the size, the picture's middle cut to it, as the thumbnail provider makes its thumbnails.
            var operation = (INMImageOperationResize)OperationFactory.CreateOperation("Image.Operation.Resize.{CAED5A4E-31D8-4c35-AB97-857102300D2C}");
            operation.KeepAspectRatio = true;
            operation.CropToAspectRatio = true;
            // Both sides take targetSize; for example, 160 gives a 160 by 160 result.
            operation.Resolution = new tagSIZE { cx = targetSize, cy = targetSize };
            return (INMImageOperation)operation;
        }
    }
}
