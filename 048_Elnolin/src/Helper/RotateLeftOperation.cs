using Ellemex.Library;
using Elnolin.Sdk.Helper;
using System;

namespace Elnolin.Helper
{
  /// <summary>
  /// Overrides the base value to report that this step affects zoom.
  /// </summary>
  [Serializable]
  [LocalizableDescription("IDS_IMAGEEDIT_ROTATELEFT")]
  public class RotateLeftOperation : ImageEditOperation
  {
    public override bool DoesAffectZoom
    {
      get
      {
        return true;
      }
    }
  }
}
