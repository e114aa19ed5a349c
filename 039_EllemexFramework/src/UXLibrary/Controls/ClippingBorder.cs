using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// Border that clips its child to its own rounded outline, rebuilding the clip whenever its
    /// size or CornerRadius changes.
    /// </summary>
    class ClippingBorder : Border
    {
        /// <summary>
        /// Shared by all instances; CornerRadius changes are watched per instance through
        /// AddValueChanged, since Border offers no change event for it.
        /// </summary>
        private static readonly DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(Border.CornerRadiusProperty, typeof(ClippingBorder));

        public ClippingBorder()
        {
            this.SizeChanged += new SizeChangedEventHandler(RecalculateClip);
            // The CornerRadius handler is attached on Loaded and detached on Unloaded so the
            // static descriptor does not hold unloaded borders alive.
            this.Loaded += delegate
            {
                dpd.AddValueChanged(this, RecalculateClip);
            };
            this.Unloaded += delegate
            {
                dpd.RemoveValueChanged(this, RecalculateClip);
            };
        }

        /// <summary>
        /// Traces the outline counterclockwise from the top of the left edge, with one quarter arc
        /// per corner. With a 100x50 size and radius 10, the left edge runs from (0,10) to (0,40).
        /// </summary>
        private void RecalculateClip(object o, EventArgs args)
        {
            Size size = this.RenderSize;
            var clip = new StreamGeometry();
            using (StreamGeometryContext gc = clip.Open())
            {
                gc.BeginFigure(new Point(0, CornerRadius.TopLeft), true /* is filled */, true /* is closed */);
                gc.LineTo(new Point(0, size.Height - CornerRadius.BottomLeft), true /* is stroked */, false /* is smooth join */);
                gc.ArcTo(new Point(CornerRadius.BottomLeft, size.Height), new Size(CornerRadius.BottomLeft, CornerRadius.BottomLeft), 45, false /* is large arc */, SweepDirection.Counterclockwise, true /* is stroked */, false /* is smooth join */);
                gc.LineTo(new Point(size.Width - CornerRadius.BottomRight, size.Height), true /* is stroked */, false /* is smooth join */);
                gc.ArcTo(new Point(size.Width, size.Height - CornerRadius.BottomRight), new Size(CornerRadius.BottomRight, CornerRadius.BottomRight), 45, false /* is large arc */, SweepDirection.Counterclockwise, true /* is stroked */, false /* is smooth join */);
                gc.LineTo(new Point(size.Width, CornerRadius.TopRight), true /* is stroked */, false /* is smooth join */);
                gc.ArcTo(new Point(size.Width - CornerRadius.TopRight, 0), new Size(CornerRadius.TopRight, CornerRadius.TopRight), 45, false /* is large arc */, SweepDirection.Counterclockwise, true /* is stroked */, false /* is smooth join */);
                gc.LineTo(new Point(CornerRadius.TopLeft, 0), true /* is stroked */, false /* is smooth join */);
                gc.ArcTo(new Point(0, CornerRadius.TopLeft), new Size(CornerRadius.TopLeft, CornerRadius.TopLeft), 45, false /* is large arc */, SweepDirection.Counterclockwise, true /* is stroked */, false /* is smooth join */);
            }
            // Frozen because the geometry is never changed after it is built.
            clip.Freeze();
            this.Clip = clip;
        }
    }
}
