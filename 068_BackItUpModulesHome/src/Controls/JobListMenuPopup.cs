/*
 * Places a popup beside its placement target while keeping it on the primary screen. PlacePopup
 * reads the target's top-left corner in screen pixels and the primary screen bounds, then settles
 * each axis on its own. On an axis where the target sits at or before the screen origin, the
 * offset is pinned to 0. Otherwise the popup goes just right of or below the target, and flips to
 * the left or above when it would pass the right or bottom screen edge.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace BackItUp.Modules.Home.Controls
{
    public class JobListMenuPopup : Theme.CustomControl.CustomPopup
    {
        public JobListMenuPopup()
        {
        }

        public override CustomPopupPlacement[] PlacePopup(System.Windows.Size popupSize, System.Windows.Size targetSize, System.Windows.Point offset)
        {
            var scrrenRect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            // PointToScreen of the origin gives the target's top-left corner in screen pixels.
            // These are compared against the WinForms primary-screen bounds, so other monitors are
            // not considered.
            var tDpoint = (this.PlacementTarget as System.Windows.FrameworkElement).PointToScreen(new Point());

            var p = default(Point);
            // A coordinate at or below 0 means the target starts at or beyond the left or top
            // edge. That axis then keeps offset 0 instead of being measured against the far edge.
            if (tDpoint.X <= 0 && tDpoint.Y <= 0)
            {
                p.X = 0;
                p.Y = 0;
            }
            else if (tDpoint.X <= 0 && tDpoint.Y > 0)
            {
                p.X = 0;
                if (tDpoint.Y + popupSize.Height > scrrenRect.Height)
                {
                    // Example: target at Y 900, popup height 200, screen height 1080. Since 900 +
                    // 200 > 1080, Y becomes -200 and the popup's bottom lines up with the target's
                    // top.
                    p.Y = -popupSize.Height;
                }
                else
                    p.Y = targetSize.Height;
            }
            else if (tDpoint.X > 0 && tDpoint.Y <= 0)
            {
                p.Y = 0;
                if (tDpoint.X + popupSize.Width > scrrenRect.Width)
                {
                    p.X = -popupSize.Width;
                }
                else
                    p.X = targetSize.Width;
            }
            else
            {
                // Each axis flips to the other side of the target when it would pass that screen edge.
                if (tDpoint.X + popupSize.Width > scrrenRect.Width)
                {
                    p.X = -popupSize.Width;
                }
                else
                    p.X = targetSize.Width;
                if (tDpoint.Y + popupSize.Height > scrrenRect.Height)
                {
                    p.Y = -popupSize.Height;
                }
                else
                    p.Y = targetSize.Height;
            }
            

            // Only one candidate placement is returned, so no alternative position is offered if
            // this one does not fit.
            CustomPopupPlacement placement = new CustomPopupPlacement(p, PopupPrimaryAxis.Horizontal);

            return new[] { placement };
        }


        /// <summary>
        /// check if the point of the target is out of screen top edge. 
        /// the top edge is 0 pixel
        /// </summary>
        /// <param name="targetPoint"></param>
        /// <returns></returns>
        protected bool IsOutofTopEdge(Point targetPoint)
        {
            // Treats any Y at or above the top edge, including exactly 0, as off the top.
            if (targetPoint.Y <= 0)
                return true;
            return false;
        }
    }
}
