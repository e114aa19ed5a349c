/*
 * Gives the inherited drag rectangle a one-pixel black outline sized to the adorned element's
 * rendered size at construction.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace SelleVan.Common
{
    public class DragBorderAdorner: DragAdorner
    {
        public DragBorderAdorner(UIElement adornedElement, AdornerLayer layer) : base(adornedElement, layer)
        {
            _adornRect.StrokeThickness = 1;
            _adornRect.Stroke = Brushes.Black;
            _adornRect.Width = adornedElement.RenderSize.Width;
            _adornRect.Height = adornedElement.RenderSize.Height;
        }
    }
}
