/*
 * Menu whose items are FloatMenuItem containers, and which gives up mouse capture as the pointer
 * moves over it while no item has its submenu open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelleVan.Common
{
    public class FloatMenu : Menu
    {
        public FloatMenu()
        {
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is FloatMenuItem);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new FloatMenuItem();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Scans each generated item container; the menu releases capture only if it holds it
            // and no submenu is open, so an open submenu keeps the menu captured.
            if (IsMouseOver && this.Items != null)
            {
                bool releaseCapture = true;
                for (int i = 0; i < this.Items.Count; i++)
                {
                    if ((this.ItemContainerGenerator.ContainerFromIndex(i) as FloatMenuItem).IsSubmenuOpen == true)
                    {
                        releaseCapture = false;
                        break;
                    }
                }

                if (Mouse.Captured == this && releaseCapture)
                    Mouse.Capture(null);
            }
        }
    }
}
