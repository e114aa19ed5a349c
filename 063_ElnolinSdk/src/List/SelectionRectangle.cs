namespace Elnolin.Sdk.List
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// The rubber band a list panel selects items with. A press on the panel begins it, dragging
    /// with the left button held stretches it (drawn with DataTemplate in an adorner over the panel's
    /// Content) and hands each new rectangle to the panel, and releasing the button ends it. While
    /// the pointer is above or below the visible part, the panel scrolls. The corner the drag began
    /// at is kept in content coordinates, so it stays on the same spot as the panel scrolls.
    /// </summary>
    public class SelectionRectangle
    {
        private ISelectionRectangleSupport panel;
        private Point firstCornerInContent;
        private Vector currentOffset;
        private Point lastPosition;
        private Rect lastRectangle = Rect.Empty;
        private bool isSelecting;
        private RectangleAdorner adorner;

        public DataTemplate DataTemplate { get; set; }

        /// <summary>
        /// Attaches the rectangle to the panel whose Content it is drawn over.
        /// </summary>
        public void Initialize(ISelectionRectangleSupport selectionPanel)
        {
            if (selectionPanel == null)
            {
                throw new ArgumentNullException("selectionPanel");
            }

            if (this.panel != null && this.panel.Content != null)
            {
                this.Detach(this.panel.Content);
            }

            this.panel = selectionPanel;
            var content = this.panel.Content;
            if (content != null)
            {
                content.MouseMove += this.Content_MouseMove;
                content.MouseLeftButtonUp += this.Content_MouseLeftButtonUp;
                content.LostMouseCapture += this.Content_LostMouseCapture;
            }
        }

        /// <summary>
        /// Begins a selection at a point of the panel's Content, seen at the given scroll offset.
        /// </summary>
        public void BeginSelection(Point positionOfFirstCorner, Vector offset)
        {
            if (this.panel == null || this.panel.Content == null)
            {
                return;
            }

            this.currentOffset = offset;
            this.firstCornerInContent = positionOfFirstCorner + offset;
            this.lastPosition = positionOfFirstCorner;
            this.lastRectangle = Rect.Empty;
            this.isSelecting = this.panel.Content.CaptureMouse();
        }

        /// <summary>
        /// The panel has scrolled to the given offset: the rectangle is redrawn from the same first
        /// corner in content coordinates.
        /// </summary>
        public void ShiftFirstSelectedCorner(Vector offset)
        {
            this.currentOffset = offset;
            if (this.isSelecting)
            {
                this.Update(this.lastPosition);
            }
        }

        private void Content_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.isSelecting)
            {
                return;
            }

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                this.EndSelection();
                return;
            }

            var position = e.GetPosition(this.panel.Content);
            this.Update(position);

            if (position.Y < 0)
            {
                this.panel.StartScrolling(new Vector(0, -1));
            }
            else if (position.Y > this.panel.VisibleHeight)
            {
                this.panel.StartScrolling(new Vector(0, 1));
            }
            else
            {
                this.panel.StopScrolling();
            }
        }

        private void Content_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.isSelecting)
            {
                this.EndSelection();
            }
        }

        private void Content_LostMouseCapture(object sender, MouseEventArgs e)
        {
            if (this.isSelecting)
            {
                this.EndSelection();
            }
        }

        private void Update(Point position)
        {
            this.lastPosition = position;
            var firstCorner = this.firstCornerInContent - this.currentOffset;
            var rectangle = new Rect(firstCorner, position);

            this.ShowAdorner(rectangle);
            this.panel.UpdateSelection(rectangle, this.lastRectangle);
            this.lastRectangle = rectangle;
        }

        private void EndSelection()
        {
            this.isSelecting = false;
            this.panel.StopScrolling();
            this.RemoveAdorner();
            this.lastRectangle = Rect.Empty;

            var content = this.panel.Content;
            if (content != null && content.IsMouseCaptured)
            {
                content.ReleaseMouseCapture();
            }
        }

        private void ShowAdorner(Rect rectangle)
        {
            if (this.adorner == null)
            {
                var layer = AdornerLayer.GetAdornerLayer(this.panel.Content);
                if (layer == null)
                {
                    return;
                }

                this.adorner = new RectangleAdorner(this.panel.Content, this.DataTemplate);
                layer.Add(this.adorner);
            }

            this.adorner.Rectangle = rectangle;
        }

        private void RemoveAdorner()
        {
            if (this.adorner != null)
            {
                var layer = AdornerLayer.GetAdornerLayer(this.panel.Content);
                if (layer != null)
                {
                    layer.Remove(this.adorner);
                }

                this.adorner = null;
            }
        }

        private void Detach(FrameworkElement content)
        {
            content.MouseMove -= this.Content_MouseMove;
            content.MouseLeftButtonUp -= this.Content_MouseLeftButtonUp;
            content.LostMouseCapture -= this.Content_LostMouseCapture;
        }

        /// <summary>
        /// Shows the DataTemplate (or a plain outline where there is none) at the rectangle.
        /// </summary>
        private sealed class RectangleAdorner : Adorner
        {
            private readonly ContentPresenter presenter;
            private Rect rectangle;

            public RectangleAdorner(UIElement adornedElement, DataTemplate template)
                : base(adornedElement)
            {
                this.IsHitTestVisible = false;
                this.presenter = new ContentPresenter { ContentTemplate = template };
                if (template == null)
                {
                    this.presenter.Content = new Border { BorderBrush = SystemColors.HighlightBrush, BorderThickness = new Thickness(1) };
                }

                this.AddVisualChild(this.presenter);
            }

            public Rect Rectangle
            {
                get
                {
                    return this.rectangle;
                }

                set
                {
                    this.rectangle = value;
                    this.InvalidateMeasure();
                    this.InvalidateArrange();
                }
            }

            protected override int VisualChildrenCount
            {
                get { return 1; }
            }

            protected override Visual GetVisualChild(int index)
            {
                return this.presenter;
            }

            protected override Size MeasureOverride(Size constraint)
            {
                this.presenter.Measure(this.rectangle.Size);
                return base.MeasureOverride(constraint);
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                this.presenter.Width = this.rectangle.Width;
                this.presenter.Height = this.rectangle.Height;
                this.presenter.Arrange(this.rectangle);
                return finalSize;
            }
        }
    }
}
