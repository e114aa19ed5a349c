using System.Windows;
using ImageProcessLib;

namespace CalroRix
{
    /// <summary>
    /// A resize operation.
    /// </summary>
    public class ResizeOperation : ImageEditOperation
    {
        /// <summary>
        /// Initializes a new instance of the CalroRix.ResizeOperation class.
        /// </summary>
        public ResizeOperation() : base() { }

        /// <summary>
        /// Initializes a new instance of the CalroRix.ResizeOperation class.
        /// </summary>
        /// <param name="keepAspectRatio">True to keep aspect ratio.</param>
        /// <param name="targetSize">Target size for the.</param>
        public ResizeOperation(bool keepAspectRatio, Size targetSize) : base() { 

            // Stored unchecked; the parameterless constructor leaves the target size at 0 by 0.
            this.keepAspectRatio = keepAspectRatio;
            this.targetSize = targetSize;
        }

        /// <summary>
        /// Creates operation.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>
        /// The new operation.
        /// </returns>
        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            // Resizes by pixel count to the target resolution.
            var operation = (INMImageOperationResize)OperationFactory.CreateOperation("Image.Operation.Resize.{CAED5A4E-31D8-4c35-AB97-857102300D2C}");
            operation.KeepAspectRatio = this.keepAspectRatio;
            // Always crops to the target aspect ratio, whatever keepAspectRatio says.
            operation.CropToAspectRatio = true;
            operation.ResizeMode = ImageProcess_ResizeMode.ImageProcess_ResizeMode_Pixel;
            // Fractional sizes are truncated toward zero; for example, 799.9 becomes 799.
            operation.Resolution = new tagSIZE
            {
                cx = (int)(this.targetSize.Width),
                cy = (int)this.targetSize.Height
            };

            return operation;
        }

        /// <summary>
        /// True to keep the aspect ratio.
        /// </summary>
        private bool keepAspectRatio;

        /// <summary>
        /// The target size.
        /// </summary>
        private Size targetSize;
    }
}
