/*
 * Builds the element placed on a canvas for an edit mode. InsertText gives a wrapping TextBox with
 * red text on a transparent background. InsertSelection gives a red border 2 pixels thick. Either
 * one is wrapped in a 100 by 100 CanvasItem created for that canvas. Any other mode produces no
 * content and returns null, so callers must handle a null item.
 */
using NorveBex.View;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace NorveBex.ViewModel
{
    public class CanvasItemProvider : ICanvasItemProvider
    {
        public CanvasItem CreateItem(System.Windows.Controls.Canvas canvas, EditMode mode)
        {
            UIElement content = null;
            switch (mode)
            {
                case EditMode.InsertText:
                    {
                        TextBox tb = new TextBox();
                        // AcceptsReturn together with wrapping lets the text run over several
                        // lines inside the fixed-size item.
                        tb.AcceptsReturn = true;
                        tb.TextWrapping = TextWrapping.Wrap;
                        tb.Background = new SolidColorBrush(Colors.Transparent);
                        tb.Foreground = new SolidColorBrush(Colors.Red);
                        content = tb;
                        break;
                    }
                case EditMode.InsertSelection:
                    {
                        Border border = new Border();
                        border.BorderBrush = new SolidColorBrush(Colors.Red);
                        border.BorderThickness = new Thickness(2);
                        // Stretch alignment lets the border fill whatever size its container gives
                        // it.
                        border.HorizontalAlignment = HorizontalAlignment.Stretch;
                        border.VerticalAlignment = VerticalAlignment.Stretch;
                        content = border;
                        break;
                    }
            }

            if (content != null)
            {
                //create container for the canvas
                var ic = new CanvasItem(canvas);
                ic.Content = content;

                // Every new item starts at 100 by 100, whatever the mode.
                ic.Height = 100;
                ic.Width = 100;

                return ic;
            }

            return null;
        }
    }
}
