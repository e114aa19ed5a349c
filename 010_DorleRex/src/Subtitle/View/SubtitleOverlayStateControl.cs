/*
 * Makes a new subtitle overlay window on each request, sharing this holder's DataContext, and
 * keeps the latest one.
 */
using System.Windows;

namespace DorleRex.Subtitle.View
{
    public class SubtitleOverlayStateControl : OverlayWindowHolder
    {
        SubtitleOverlayControl overlayControl;

        protected override Window CreateOverlayWindow()
        {
            if (overlayControl != null)
                overlayControl = null;
            overlayControl = new SubtitleOverlayControl(this.DataContext);
            return overlayControl;
        }
    }
}
