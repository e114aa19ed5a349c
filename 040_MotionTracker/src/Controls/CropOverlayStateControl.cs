/*
 * Supplies the overlay window for its holder: each call to CreateOverlayWindow builds a new
 * CropVideoOverlayControl from the current DataContext and keeps it in overlayControl.
 */
namespace MotionTracker.Controls
{
    public class CropOverlayStateControl : OverlayWindowHolder
    {
        private CropVideoOverlayControl overlayControl;

        protected override System.Windows.Window CreateOverlayWindow()
        {
            if (overlayControl != null)
            {
                overlayControl = null;
            }

            overlayControl = new CropVideoOverlayControl(this.DataContext);
            return overlayControl;
        }
    }
}
