/*
 * Provides a right-rotation edit. It sets RotateDegree to 3π/2, three quarter-turns in the
 * direction of the left edit's π/2, and reports that it affects zoom.
 */
using System;
using System.Windows.Media.Effects;
using ImageProcessLib;

namespace CalroRix
{
    [Serializable]
    public class RotateRightOperation : ImageEditOperation
    {
        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            INMImageOperationRotateFlip rotate = (INMImageOperationRotateFlip)OperationFactory.CreateOperation("Image.Operation.Rotate.Flip.{2A33412F-2989-43e5-BA1A-BE26DD8CB621}");
            rotate.RotateDegree = 4.71238898038469;
            return rotate;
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
