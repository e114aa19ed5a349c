using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SelleVan.Common
{
    /// <summary>
    /// Adorner shown while an element is dragged: it draws <see cref="_adornRect"/> over the adorned
    /// element and adds itself to the given adorner layer.
    /// </summary>
    public class DragAdorner : Adorner
    {
        protected Rectangle _adornRect = new Rectangle();

        private readonly AdornerLayer _layer;

        public DragAdorner(UIElement adornedElement, AdornerLayer layer) : base(adornedElement)
        {
            IsHitTestVisible = false;
            AddVisualChild(_adornRect);
            _layer = layer;
            if (_layer != null)
                _layer.Add(this);
        }

        /// <summary>
        /// Shows a picture of the given element (its size, at the given opacity) instead of the
        /// plain rectangle (040's drag sources).
        /// </summary>
        public DragAdorner(UIElement adornedElement, UIElement content, AdornerLayer layer, double opacity)
            : this(adornedElement, layer)
        {
            if (content != null)
            {
                _adornRect.Width = content.RenderSize.Width;
                _adornRect.Height = content.RenderSize.Height;
                _adornRect.Fill = new VisualBrush(content);
            }
            _adornRect.Opacity = opacity;
        }

        public void Detach()
        {
            if (_layer != null)
                _layer.Remove(this);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _adornRect;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _adornRect.Measure(constraint);
            return _adornRect.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _adornRect.Arrange(new Rect(_adornRect.DesiredSize));
            return finalSize;
        }
    }
}
