/*
 * Supplies a serializable image edit that turns the picture gray, taking its operation from the
 * shared effects factory rather than the operation factory.
 */
using ImageProcessLib;
using Ellemex.Library;
using Elnolin.Sdk.Helper;
using System;

namespace Elnolin.Helper
{
  [Serializable]
  [LocalizableDescription("IDS_IMAGEEDIT_GRAYSCALE")]
  public class GrayscaleOperation : ImageEditOperation
  {
    protected override INMImageOperation CreateOperation(INMImageManager image)
    {
      return ImageEditOperation.EffectsFactory.CreateEffect("Image.Effect.Gray.Scale.{72C20FD8-E9C9-4554-AF8B-B788CCB85183}");
    }

    public override void Apply(INMImageManager image)
    {
      base.Apply(image);
      // Runs only after the base apply has returned, and passes the effect's name as a label.
      LiveGuideHelper.Instance.Select(3, 1, 10, 0, 1, 0, "Grayscale", string.Empty);
    }
  }
}
