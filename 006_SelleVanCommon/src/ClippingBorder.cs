/*
 * Clips the border's content to a rounded rectangle built from its current size and CornerRadius.
 * The clip is rebuilt on every size change and, while the border is loaded, on every CornerRadius
 * change, so content near the corners is cut off at the rounded edge.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SelleVan.Common
{
    public class ClippingBorder : Border
    {
        #region constructors

        public ClippingBorder()
        {
            this.SizeChanged += RecalculateClip;
            // The CornerRadius listener exists only while the border is loaded; removing it on
            // Unloaded keeps the static descriptor from holding on to a border that has left the
            // tree.
            this.Loaded += delegate { dpd.AddValueChanged(this, RecalculateClip); };
            this.Unloaded += delegate { dpd.RemoveValueChanged(this, RecalculateClip); };
        }

        #endregion

        #region private implementation

        /// <summary>
        /// A single descriptor shared by all instances; AddValueChanged registers each instance's
        /// handler separately.
        /// </summary>
        private static DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(ClippingBorder.CornerRadiusProperty, typeof(ClippingBorder));

        private void RecalculateClip(object o, System.EventArgs args)
        {
            Size s = RenderSize;
            var geometry = new StreamGeometry();
            using (StreamGeometryContext cxt = geometry.Open())
            {
                // The path starts on the left edge just below the top-left corner. It runs down,
                // arcs around the bottom-left corner, goes right along the bottom, up the right
                // side and left across the top, with one arc per corner. A zero radius gives a
                // square corner.
                cxt.BeginFigure(new Point(0, CornerRadius.TopLeft), true, true);
                cxt.LineTo(new Point(0, s.Height - CornerRadius.BottomLeft), true, false);
                cxt.ArcTo(new Point(CornerRadius.BottomLeft, s.Height), new Size(CornerRadius.BottomLeft, CornerRadius.BottomLeft), 45, false, SweepDirection.Counterclockwise, true, false);
                cxt.LineTo(new Point(s.Width - CornerRadius.BottomRight, s.Height), true, false);
                cxt.ArcTo(new Point(s.Width, s.Height - CornerRadius.BottomRight), new Size(CornerRadius.BottomRight, CornerRadius.BottomRight), 45, false, SweepDirection.Counterclockwise, true, false);
                cxt.LineTo(new Point(s.Width, CornerRadius.TopRight), true, false);
                cxt.ArcTo(new Point(s.Width - CornerRadius.TopRight, 0), new Size(CornerRadius.TopRight, CornerRadius.TopRight), 45, false, SweepDirection.Counterclockwise, true, false);
                cxt.LineTo(new Point(CornerRadius.TopLeft, 0), true, false);
                cxt.ArcTo(new Point(0, CornerRadius.TopLeft), new Size(CornerRadius.TopLeft, CornerRadius.TopLeft), 45, false, SweepDirection.Counterclockwise, true, false);
            }
            // Freezing makes the geometry immutable, so WPF does not need to track it for changes
            // when rendering.
            geometry.Freeze();
            base.Clip = geometry;
        }
        #endregion
    }
}
