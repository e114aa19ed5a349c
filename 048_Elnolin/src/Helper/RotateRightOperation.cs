/*
 * Supplies a serializable image edit that turns the picture a quarter turn right, setting only the
 * angle on a rotate-flip operation from the shared operation factory.
 */
using ImageProcessLib;
using Ellemex.Library;
using Elnolin.Sdk.Helper;
using System;

namespace Elnolin.Helper
{
  [Serializable]
  [LocalizableDescription("IDS_IMAGEEDIT_ROTATERIGHT")]
  public class RotateRightOperation : ImageEditOperation
  {
    /// <summary>
    /// Returns true because a quarter turn swaps width and height, so 800 by 600 becomes 600 by
    /// 800.
    /// </summary>
    public override bool DoesAffectZoom
    {
      get
      {
        return true;
      }
    }

    protected override INMImageOperation CreateOperation(INMImageManager image)
    {
      var operation = (INMImageOperationRotateFlip) ImageEditOperation.OperationFactory.CreateOperation("Image.Operation.Rotate.Flip.{2A33412F-2989-43e5-BA1A-BE26DD8CB621}");
      // Three quarter turns counter-clockwise, one clockwise.
      operation.RotateDegree = Math.PI * 3 / 2;
      return (INMImageOperation) operation;
    }
  }
}
