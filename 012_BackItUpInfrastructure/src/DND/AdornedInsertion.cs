/*
 * Draws the drop-position adorner using the target container, orientation and half flag that
 * ScrollableInsertion.PrepareAutoScrolling stores, so that call must run first on each drag-over.
 * The adorner comes from the CreateAdorner delegate passed in, so callers choose its type. This
 * class only creates, repositions, recreates and detaches it.
 */
namespace BackItUp.Infrastructure.DND
{
    using System.Windows;
    using System.Windows.Documents;

    /// <summary>
    /// Extends ScrollableInsertion with an adorner drag feedback.
    /// </summary>
    internal class AdornedInsertion : ScrollableInsertion
    {
        protected InsertionAdorner insertionAdorner = null;
        // provides the adorner to draw
        // implemented as delegate to support derived classes individual drawing
        public delegate InsertionAdorner CreateAdorner(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer);
        private AdornedInsertion.CreateAdorner createAdorner; // provides creation of individual adorner type for scenarios like derived insertion. 

        public AdornedInsertion(AdornedInsertion.CreateAdorner creator)
        {
            this.createAdorner = creator;
        }

        public override void ShowAdorner()
        {
            if (this.targetItemContainer != null)
            {
                AdornerLayer al = AdornerLayer.GetAdornerLayer(this.targetItemContainer);
                // The first flag passed is whether VerticalInsert is set, which the delegate takes
                // as whether the separator is horizontal.
                this.insertionAdorner = this.createAdorner(this.orientation.IsOrientationSet(DragDropOrientations.VerticalInsert), this.isInFirstHalf, this.targetItemContainer, al);
            }
        }

        public override void UpdateAdornerPosition()
        {
            if (this.insertionAdorner != null)
            {
                this.insertionAdorner.IsInFirstHalf = this.isInFirstHalf;
                // When the pointer has moved to another item, the old adorner is detached and a
                // new one is built on the new container.
                if (this.insertionAdorner.AdornedElement != this.targetItemContainer)
                {
                    this.RemoveAdorner();
                    this.ShowAdorner();
                }

                // The null-conditional is needed because ShowAdorner leaves the field null when
                // there is no target container.
                this.insertionAdorner?.InvalidateVisual();
            }
        }

        public override void RemoveAdorner()
        {
            if (this.insertionAdorner != null)
            {
                this.insertionAdorner.Detach();
                this.insertionAdorner = null;
            }
        }
    }
}
