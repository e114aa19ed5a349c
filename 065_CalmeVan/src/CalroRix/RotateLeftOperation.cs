/*
 * Provides a left-rotation edit. It takes the rotate/flip operation from the shared factory, sets
 * RotateDegree to π/2, and reports that it affects zoom.
 */
using System;
using System.Windows.Media.Effects;
using ImageProcessLib;

namespace CalroRix
{
    [Serializable]
    public class RotateLeftOperation : ImageEditOperation
    {
        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            INMImageOperationRotateFlip rotate = (INMImageOperationRotateFlip)OperationFactory.CreateOperation("Image.Operation.Rotate.Flip.{2A33412F-2989-43e5-BA1A-BE26DD8CB621}");
            rotate.RotateDegree = 1.57079632679489661923;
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
