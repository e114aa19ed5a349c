using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CalmeVan.UIControl
{
	/// <summary>
	/// Draws the selection rectangle over the adorned element, placed by a translation instead of
	/// by layout.
	/// </summary>
	public class SelectionRectangleAdorner : Adorner
	{
		private ContentPresenter contentPresenter;

		private Rect bounds;

		private AdornerLayer adornerLayer;

		/// <summary>
		/// With a null layer the adorner is never shown, and Detach does nothing.
		/// </summary>
		public SelectionRectangleAdorner(DataTemplate selectionTemplate, FrameworkElement adornedElement,
			AdornerLayer adornerLayer) : base(adornedElement)
		{
			// Create content for the adorner
			this.contentPresenter = new ContentPresenter();
			AddVisualChild(this.contentPresenter);

			if (selectionTemplate != null)
			{
				this.contentPresenter.ContentTemplate = selectionTemplate;
			}

			// Get the adorner layer and insert us into it
			this.adornerLayer = adornerLayer;

			if (this.adornerLayer != null)
			{
				this.adornerLayer.Add(this);
			}
		}

		public Rect Bounds
		{
			get { return this.bounds; }
			set
			{
				this.bounds = value;

				if (this.adornerLayer != null)
				{
					// Forces the layer to re-measure and re-transform, because Bounds drives both
					// the size and the offset.
					this.adornerLayer.Update(AdornedElement);
				}
			}
		}

		protected override Size MeasureOverride(Size constraint)
		{
			this.contentPresenter.Measure(constraint);
			// The size comes from Bounds, not from the content's desired size.
			return this.bounds.Size;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			this.contentPresenter.Arrange(new Rect(finalSize));
			return finalSize;
		}

		/// <summary>
		/// There is only one child, so the index is not checked.
		/// </summary>
		protected override Visual GetVisualChild(int index)
		{
			return this.contentPresenter;
		}

		protected override int VisualChildrenCount
		{
			get { return 1; }
		}

		// Builds the transformation that positions the
		// adorner on the top of the element it's adorning

		public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
		{
			// Adds the offset after the element's own transform, so Bounds.Left and Bounds.Top are
			// in the adorned element's coordinates.
			GeneralTransformGroup result = new GeneralTransformGroup();
			result.Children.Add(base.GetDesiredTransform(transform));

			result.Children.Add(
				new TranslateTransform(this.bounds.Left, this.bounds.Top)
			);

			return result;
		}

		public void Detach()
		{
			// Remove this adorner from the adorner layer it attached during the construction
			if (this.adornerLayer != null)
			{
				this.adornerLayer.Remove(this);
			}
		}
	}
}
