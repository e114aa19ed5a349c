/*
 * Clips a Border's content to a rounded outline built from its CornerRadius and render size. The
 * clip is rebuilt on every size change, and also on every CornerRadius change while the border is
 * loaded.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DorleRex.control
{
	public class ClippingBorder : Border
	{
		/// <summary>
		/// One descriptor is shared by all instances. AddValueChanged holds a strong reference to
		/// the listener, so each border adds itself on Loaded and removes itself on Unloaded.
		/// </summary>
		static DependencyPropertyDescriptor dpd =
			DependencyPropertyDescriptor.FromProperty(CornerRadiusProperty, typeof(ClippingBorder));

		public ClippingBorder()
		{
			SizeChanged += RecalculateClip;
			Loaded += (a, b) =>
			{
				dpd.AddValueChanged(this, RecalculateClip);
			};
			Unloaded += (a, b) =>
			{
				dpd.RemoveValueChanged(this, RecalculateClip);
			};
		}


		void RecalculateClip(object o, EventArgs args)
		{
			Size size = RenderSize;
			var streamGeometry = new StreamGeometry();

			using (StreamGeometryContext ctx = streamGeometry.Open())
			{
				// Traces the outline from below the top-left corner. For 100x40 with radius 10 the
				// path runs (0,10), (0,30), arc to (10,40), (90,40), arc to (100,30), (100,10),
				// arc to (90,0), (10,0), and arcs back to (0,10).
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

			// Frozen so that the geometry is immutable.
			streamGeometry.Freeze();
			Clip = streamGeometry;
		}
	}
}
