using System;
using ImageProcessLib;

namespace Ellemex.Library
{
    /// <summary>
    /// An edit of an image: Apply queues the engine operation that CreateOperation makes on the
    /// image's operation list, and the image's export runs it. An edit that makes no operation
    /// (null) leaves the image as it is.
    /// </summary>
    [Serializable]
    public abstract class ImageEditOperation
    {
        [NonSerialized]
        private static ImageOperationFactoryClass operationFactory;

        /// <summary>
        /// Creates the engine's operations by their ids ("Image.Operation.Resize.{...}", ...).
        /// </summary>
        public static ImageOperationFactoryClass OperationFactory
        {
            get { return operationFactory ?? (operationFactory = new ImageOperationFactoryClass()); }
        }

        [NonSerialized]
        private static INMImageEffectFactory effectsFactory;

        /// <summary>
        /// Creates the engine's effects by their ids ("Image.Effect.Gray.Scale.{...}", ...).
        /// </summary>
        protected static INMImageEffectFactory EffectsFactory
        {
            get { return effectsFactory ?? (effectsFactory = new NMImageEffectsFactoryClass()); }
        }

        /// <summary>
        /// Whether the edit changes the picture's size or orientation, so a zoomed view must be fitted anew.
        /// </summary>
        public virtual bool DoesAffectZoom
        {
            get { return false; }
        }

        /// <summary>
        /// Whether this edit is one the trial edition marks (an operation says so by overriding this; the
        /// plain edits are not).
        /// </summary>
        public virtual bool IsTrial
        {
            get { return false; }
        }

        /// <summary>
        /// Two edits are the same when they are of one kind; an edit with settings compares them as well.
        /// </summary>
        public virtual bool Equals(ImageEditOperation other)
        {
            return other != null && GetType() == other.GetType();
        }

        /// <summary>
        /// The engine operation of the edit (null for none). The hub's rotate, flip, straighten and sepia edits
        /// (MediaHub.Core, which this library can't see) make none of their own: they are made here by the edit's
        /// type name, as the photo editor's own edits make them. Other edits override this.
        /// </summary>
        protected virtual INMImageOperation CreateOperation(INMImageManager image)
        {
            switch (GetType().Name)
            {
                case "RotateLeftOperation":
                    return RotateFlip(Math.PI / 2, ImageProcess_FlipFlag.ImageProcess_FlipNone);
                case "RotateRightOperation":
                    return RotateFlip(Math.PI * 3 / 2, ImageProcess_FlipFlag.ImageProcess_FlipNone);
                case "FlipHorizontalOperation":
                    return RotateFlip(0, ImageProcess_FlipFlag.ImageProcess_FlipHorizontal);
                case "FlipVerticalOperation":
                    return RotateFlip(0, ImageProcess_FlipFlag.ImageProcess_FlipVertical);
                case "StraightenOperation":
                    // The angle in degrees; none leaves the picture as it is.
                    var degrees = (double)GetType().GetProperty("Straighten").GetValue(this, null);
                    if (degrees == 0)
                    {
                        return null;
                    }
                    var straighten = RotateFlip(degrees / 180.0 * Math.PI, ImageProcess_FlipFlag.ImageProcess_FlipNone);
                    straighten.RotateOption = ImageProcess_RotateOption.ImageProcess_RotateOption_Any;
                    return straighten;
                case "SepiaOperation":
                    return EffectsFactory.CreateEffect("Image.Effect.Sepia.{Sepia}");
                default:
                    return null;
            }
        }

        /// <summary>
        /// A turn by the counter-clockwise angle in radians, after the flip.
        /// </summary>
        private static INMImageOperationRotateFlip RotateFlip(double radians, ImageProcess_FlipFlag flip)
        {
            var operation = (INMImageOperationRotateFlip)OperationFactory.CreateOperation("Image.Operation.Rotate.Flip.{2A33412F-2989-43e5-BA1A-BE26DD8CB621}");
            operation.RotateDegree = radians;
            operation.FlipFlag = flip;
            return operation;
        }

        public virtual void Apply(INMImageManager image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            INMImageOperation operation = CreateOperation(image);
            if (operation != null)
            {
                image.OperationList.AddOperation(operation);
            }
        }
    }
}
