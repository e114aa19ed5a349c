using System.Windows;
using System.Windows.Documents;

namespace DorleRex.Helper
{
    /// <summary>
    /// The ghost drawn over a clip while it is dragged: NVCommon's drag adorner, as wide as it is told.
    /// </summary>
    public class DragAdorner : SelleVan.Common.DragAdorner
    {
        public DragAdorner(UIElement adornedElement, AdornerLayer layer, double width) : base(adornedElement, layer)
        {
            _adornRect.Width = width;
        }
    }
}
