/*
 * Supplies a serializable image edit that gives the picture a sepia tone, using the shared effects
 * factory.
 */
using ImageProcessLib;
using Ellemex.Library;
using Elnolin.Sdk.Helper;
using System;

namespace Elnolin.Helper
{
  [Serializable]
  [LocalizableDescription("IDS_IMAGEEDIT_SEPIA")]
  public class SepiaOperation : ImageEditOperation
  {
    protected override INMImageOperation CreateOperation(INMImageManager image)
    {
      return ImageEditOperation.EffectsFactory.CreateEffect("Image.Effect.Sepia.{Sepia}");
    }

    public override void Apply(INMImageManager image)
    {
      base.Apply(image);
      // Runs only after the base apply has returned, and passes the effect's name as a label.
      LiveGuideHelper.Instance.Select(3, 1, 10, 0, 1, 0, "Sepia", string.Empty);
    }
  }
}
