using System;
using System.Drawing;
using Ellemex.Library;


namespace Elnolin.Sdk.ViewModels
{
  /// <summary>
  /// Holds only the resize settings: target size and whether to keep the aspect ratio.
  /// </summary>
  [Serializable]
  public class PosterResizeOperation : ImageEditOperation
  {
    private bool keepAspectRatio;
    private Size targetSize;

    /// <summary>
    /// Leaves keepAspectRatio false and targetSize empty (0×0).
    /// </summary>
    public PosterResizeOperation()
    {
    }

    public PosterResizeOperation(bool keepAspectRatio, Size targetSize)
    {
      this.keepAspectRatio = keepAspectRatio;
      this.targetSize = targetSize;
    }

  }
}
