using System.Windows;
using System.Windows.Controls.Primitives;

namespace BackItUp.Theme.CustomControl
{
    /// <summary>
    /// The base of the program's drop-down menus: it is placed where PlacePopup says, by default
    /// just below its target.
    /// </summary>
    public class CustomPopup : Popup
    {
        public CustomPopup()
        {
            Placement = PlacementMode.Custom;
            CustomPopupPlacementCallback = PlacePopup;
        }

        public virtual CustomPopupPlacement[] PlacePopup(Size popupSize, Size targetSize, Point offset)
        {
            return new[] { new CustomPopupPlacement(new Point(0, targetSize.Height), PopupPrimaryAxis.Horizontal) };
        }
    }
}
