/*
 * A Border that clips its content to a rounded rectangle built from its RenderSize and
 * CornerRadius. The clip is rebuilt on every size change and, while the element is loaded, on
 * every change of CornerRadius.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media;

namespace Ellemex.Framework.UXLibrary.Controls
{
    internal class ClippingBorder : Border
    {
        private static readonly DependencyPropertyDescriptor dpd =
            DependencyPropertyDescriptor.FromProperty(CornerRadiusProperty, typeof(ClippingBorder));

        public ClippingBorder()
        {
            SizeChanged += RecalculateClip;

            // The descriptor is static and shared, so this instance's handler is attached on load
            // and removed on unload, and the subscription lasts only while loaded.
            Loaded += (o, args) => dpd.AddValueChanged(this, RecalculateClip);
            Unloaded += (o, args) => dpd.RemoveValueChanged(this, RecalculateClip);
        }

        private void RecalculateClip(object o, System.EventArgs args)
        {
            var size = RenderSize;
            StreamGeometry geometry = new StreamGeometry();
            // Traces the outline counterclockwise, starting below the top-left corner. For a
            // 100×40 size with radius 5 everywhere it runs (0,5), (0,35), arc to (5,40), (95,40),
            // arc to (100,35), (100,5), arc to (95,0), (5,0), then arc back to (0,5). Each arc
            // size is circular, so the 45 rotation has no effect.
            using (StreamGeometryContext ctx = geometry.Open())
            {
                ctx.BeginFigure(new Point(0, CornerRadius.TopLeft), true, true);
                ctx.LineTo(new Point(0, size.Height - CornerRadius.BottomLeft), true, false);
                ctx.ArcTo(new Point(CornerRadius.BottomLeft, size.Height), new Size(CornerRadius.BottomLeft, CornerRadius.BottomLeft), 45, false, SweepDirection.Counterclockwise, true, false);
                ctx.LineTo(new Point(size.Width - CornerRadius.BottomRight, size.Height), true, false);
                ctx.ArcTo(new Point(size.Width, size.Height - CornerRadius.BottomRight), new Size(CornerRadius.BottomRight, CornerRadius.BottomRight), 45, false, SweepDirection.Counterclockwise, true, false);
                ctx.LineTo(new Point(size.Width, CornerRadius.TopRight), true, false);
                ctx.ArcTo(new Point(size.Width - CornerRadius.TopRight, 0), new Size(CornerRadius.TopRight, CornerRadius.TopRight), 45, false, SweepDirection.Counterclockwise, true, false);
                ctx.LineTo(new Point(CornerRadius.TopLeft, 0), true, false);
                ctx.ArcTo(new Point(0, CornerRadius.TopLeft), new Size(CornerRadius.TopLeft, CornerRadius.TopLeft), 45, false, SweepDirection.Counterclockwise, true, false);
            }

            // Freezing makes the geometry read-only before it is assigned as Clip.
            geometry.Freeze();
            Clip = geometry;
        }
    }
}
