/*
 * Wraps a resize to a target size as a serializable ImageEditOperation, and CreateOperation turns
 * the stored flag and size into the library's resize operation.
 */
using System;
using System.Drawing;
using Ellemex.Library;
using ImageProcessLib;


namespace Elnolin.Sdk.ViewModels
{
  /// <summary>
  /// Scales a poster to the target size, within it when the aspect ratio is kept.
  /// </summary>
  [Serializable]
  public class PosterResizeOperation : ImageEditOperation
  {
    private bool keepAspectRatio;
    private Size targetSize;

    public PosterResizeOperation()
    {
    }

    public PosterResizeOperation(bool keepAspectRatio, Size targetSize)
    {
      this.keepAspectRatio = keepAspectRatio;
      this.targetSize = targetSize;
    }

    protected override INMImageOperation CreateOperation(INMImageManager image)
    {
      // The resize operation comes from the shared factory by its identifier and then receives the
      // stored aspect flag.
      var operation = (INMImageOperationResize) ImageEditOperation.OperationFactory.CreateOperation("Image.Operation.Resize.{CAED5A4E-31D8-4c35-AB97-857102300D2C}");
      operation.KeepAspectRatio = keepAspectRatio;
      // Width and height map to the cx and cy fields of the library's size struct.
      operation.Resolution = new tagSIZE { cx = targetSize.Width, cy = targetSize.Height };
      return (INMImageOperation) operation;
    }
  }
}
