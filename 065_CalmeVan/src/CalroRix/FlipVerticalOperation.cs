/*
 * Provides a vertical flip edit. It takes the same rotate/flip operation as the horizontal flip
 * but sets FlipFlag to vertical, and DoesAffectZoom reports true.
 */
using System;
using System.Windows.Media.Effects;
using ImageProcessLib;

namespace CalroRix
{
    [Serializable]
    public class FlipVerticalOperation : ImageEditOperation
    {
        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            INMImageOperationRotateFlip flip = (INMImageOperationRotateFlip)OperationFactory.CreateOperation("Image.Operation.Rotate.Flip.{2A33412F-2989-43e5-BA1A-BE26DD8CB621}");
            flip.FlipFlag = ImageProcess_FlipFlag.ImageProcess_FlipVertical;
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
