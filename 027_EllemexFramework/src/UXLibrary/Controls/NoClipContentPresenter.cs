/*
 * ContentPresenter returning a null layout clip, so content past its layout slot is not clipped
 * here.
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
}
