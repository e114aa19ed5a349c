/*
 * Content presenter and image variants whose GetLayoutClip returns null, so content larger than
 * the layout slot is drawn past its bounds instead of clipped.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ellemex.Framework.UXLibrary.Controls
{
  public class NoClipContentPresenter : ContentPresenter
  {
    protected override Geometry GetLayoutClip(Size layoutSlotSize)
    {
      return null;
    }
  }

  public class NoClipImage : Image
  {
    protected override Geometry GetLayoutClip(Size layoutSlotSize)
    {
      return null;
    }
  }
}
