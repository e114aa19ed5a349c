using System;
using System.Windows;
using ImageProcessLib;

namespace CalroRix
{
    /// <summary>
    /// A frames operation.
    /// </summary>
    public class FramesOperation : ImageEditOperation
    {
        /// <summary>
        /// Initializes a new instance of the CalroRix.FramesOperation class.
        /// </summary>
        public FramesOperation() : base() {
            // The default background color is passed to the frame operation as a packed uint.
            backGroundColor = 0xffffff;
            ratio = 0.03;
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
            if(image == null){
                throw new ArgumentNullException("image");
            }
            
            var imageSize = image.ImageResolution;
            // The margin is a fraction of the shorter side; for example, 0.03 of 1000 by 800 gives
            // 24 pixels.
            int margin = (int)(Math.Min(imageSize.cx, imageSize.cy) * ratio);
            // At least one pixel, so very small images still get a frame.
            margin = Math.Max(margin, 1);

            var cropOp = (INMImageOperationCrop)OperationFactory.CreateOperation("Image.Operation.Crop.{075A12DF-4B8A-40d8-B18F-C444A12E3F5E}");
            // Trims the margin off each edge first, so the framed image keeps its original size
            // once the border is added back.
            cropOp.Rect = new tagRECT
            {
                left = margin,
                top = margin,
                right = imageSize.cx - margin,
                bottom = imageSize.cy - margin
            };

            // Extends each side by the same margin, filled with the background color.
            var frameOp = (INMImageOperationCropExtend)OperationFactory.CreateOperation("Image.Operation.Crop.Extend.{F251FB4A-4FE7-46e5-B679-A0738981BACA}");
            frameOp.BackGroundColor = backGroundColor;
            frameOp.left = margin;
            frameOp.right = margin;
            frameOp.top = margin;
            frameOp.bottom = margin;

            // The crop must run before the extend; reversing them would cut away the new border.
            var operation = (INMImageOperationCombination)OperationFactory.CreateOperation("Image.Operation.Combination.{EDF3BACA-B427-4b78-BC7B-408814E6AF2D}");
            operation.AddOperation(cropOp);
            operation.AddOperation(frameOp);

            return operation;
        }

        /// <summary>
        /// Applies the given image.
        /// </summary>
        /// <param name="image">The image.</param>
        public override void Apply(INMImageManager image)
        {
            base.Apply(image);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current Object.
        /// </returns>
        public override int GetHashCode()
        {
            // The color and ratio are summed as doubles, so equal instances always hash the same.
            return (this.backGroundColor + this.ratio).GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object.</param>
        /// <returns>
        /// true if the specified Object is equal to the current Object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as FramesOperation);
        }

        /// <summary>
        /// Compares the given object to the current object.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>
        /// True if the objects are equal, false if not.
        /// </returns>
        public bool Equals(FramesOperation obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (Object.ReferenceEquals(obj, this))
            {
                return true;
            }

            return this.backGroundColor == obj.backGroundColor && this.ratio == obj.ratio;
        }

        /// <summary>
        /// The frame background color.
        /// </summary>
        private uint backGroundColor;

        /// <summary>
        /// The frame width relative to the shorter image side.
        /// </summary>
        private double ratio;
    }
}
