using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// A taskbar button that opens a menu below itself: the items of the menu containers and the context
    /// menu items exported for its <see cref="ButtonId"/>, in a menu of <see cref="ContextMenuStyle"/>, with the button's data
    /// context. Without items the click does nothing.
    /// </summary>
    public class CompositionMenuButton : ButtonBase
    {
        public string ButtonId { get; set; }

        public Style ContextMenuStyle { get; set; }

        protected override void OnClick()
        {
            base.OnClick();

            if (string.IsNullOrEmpty(ButtonId))
            {
                return;
            }

            var items = ContextMenuHelper.GetContainerItems(ButtonId).Concat(ContextMenuHelper.GetMenuItems(ButtonId)).ToList();
            if (items.Count == 0)
            {
                return;
            }

            var menu = new ContextMenu
            {
                ItemsSource = items,
                PlacementTarget = this,
                Placement = PlacementMode.Bottom,
                DataContext = DataContext
            };
            if (ContextMenuStyle != null)
            {
                menu.Style = ContextMenuStyle;
            }

            menu.IsOpen = true;
        }
    }
}
