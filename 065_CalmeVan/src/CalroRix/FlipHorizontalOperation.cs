/*
 * Provides a horizontal flip edit. It asks the shared operation factory for its rotate/flip
 * operation and sets only FlipFlag, and DoesAffectZoom reports true.
 */
using System;
using ImageProcessLib;

namespace CalroRix
{
    [Serializable]
    public class FlipHorizontalOperation : ImageEditOperation
    {
        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            INMImageOperationRotateFlip flip = (INMImageOperationRotateFlip)OperationFactory.CreateOperation("Image.Operation.Rotate.Flip.{2A33412F-2989-43e5-BA1A-BE26DD8CB621}");
            flip.FlipFlag = ImageProcess_FlipFlag.ImageProcess_FlipHorizontal;
            return flip;
        }

        public override bool DoesAffectZoom
        {
            get
            {
                return true;
            }
        }
    }
}
