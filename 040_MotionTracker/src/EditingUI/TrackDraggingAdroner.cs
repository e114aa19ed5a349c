using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// The blocks of the items being dragged over a track: one outlined block per item at its
    /// place (its start offset plus the drag offset), with the item's text. It adds itself to the
    /// element's adorner layer, takes no input and starts collapsed.
    /// </summary>
    public class TrackDraggingAdroner : Adorner
    {
        private readonly Brush _fill;
        private readonly Pen _pen;
        private List<DraggingItem> _draggingItems = new List<DraggingItem>();

        public TrackDraggingAdroner(UIElement adornedElement)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
            ClipToBounds = true;
            Visibility = Visibility.Collapsed;
            _fill = new SolidColorBrush(Color.FromArgb(128, 245, 155, 25));
            _fill.Freeze();
            _pen = new Pen(new SolidColorBrush(Color.FromRgb(245, 155, 25)), 1);
            _pen.Freeze();
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(adornedElement);
            if (layer != null)
                layer.Add(this);
        }

        /// <summary>
        /// The dragged items at their current places on the track.
        /// </summary>
        public List<DraggingItem> DraggingItems
        {
            get { return _draggingItems; }
        }

        /// <summary>
        /// Places the given items (start offsets relative to the drag) at the drag offset.
        /// </summary>
        public void UpdateDraggingAdorner(List<DraggingItem> items, double offset)
        {
            List<DraggingItem> placed = new List<DraggingItem>();
            if (items != null)
            {
                foreach (DraggingItem item in items)
                {
                    placed.Add(new DraggingItem
                    {
                        StartOffset = item.StartOffset + offset,
                        Duration = item.Duration,
                        Text = item.Text,
                        Type = item.Type,
                        HasInnerAudio = item.HasInnerAudio,
                        Fadetype = item.Fadetype,
                        EffectGuid = item.EffectGuid
                    });
                }
            }
            _draggingItems = placed;
            InvalidateVisual();
        }

        public void Detach()
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(AdornedElement);
            if (layer != null)
                layer.Remove(this);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double height = AdornedElement.RenderSize.Height;
            foreach (DraggingItem item in _draggingItems)
            {
                Rect block = new Rect(item.StartOffset, 0, item.Duration > 0 ? item.Duration : 0, height);
                drawingContext.DrawRectangle(_fill, _pen, block);
                if (!string.IsNullOrEmpty(item.Text))
                {
                    FormattedText text = new FormattedText(item.Text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                        new Typeface(SystemFonts.MessageFontFamily.Source), SystemFonts.MessageFontSize, Brushes.White);
                    text.MaxTextWidth = block.Width > 0 ? block.Width : 1;
                    text.MaxLineCount = 1;
                    text.Trimming = TextTrimming.CharacterEllipsis;
                    drawingContext.PushClip(new RectangleGeometry(block));
                    drawingContext.DrawText(text, new Point(block.X + 2, block.Y + 2));
                    drawingContext.Pop();
                }
            }
        }
    }
}
