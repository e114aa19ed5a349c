using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// This is an Adorner which is visually "dragged" with the drag.
    /// </summary>
    public class DraggedAdorner : Adorner
    {
        public static int MaxVisibleItems
        {
            get
            {
                return 5;
            }
        }

        private ContentPresenter contentPresenter;
        private Point offset;
        private AdornerLayer adornerLayer;

        /// <summary>
        /// The adorner adds itself to adornerLayer here; Detach must be called to remove it. If the
        /// data is not an IList or there is no template, the presenter stays empty.
        /// </summary>
        public DraggedAdorner(object dragDropData, DataTemplate dragDropTemplate,
            FrameworkElement adornedElement, AdornerLayer adornerLayer, string toolTip)
            : base(adornedElement)
        {
            this.adornerLayer = adornerLayer;
            this.contentPresenter = new ContentPresenter();

            // if data to drag is a collection then show up to MaxVisibleItems and a tooltip label 'more...'
            IList items = dragDropData as IList;
            if (items != null && dragDropTemplate != null)
            {
                int itemsToDisplayCount = items.Count;
                // The hidden count is never 1. Six items show 4 and hide 2, seven show 5 and hide
                // 2, and five or fewer are all shown with no comment.
                if (MaxVisibleItems + 1 < itemsToDisplayCount)
                    itemsToDisplayCount = MaxVisibleItems;
                else if (MaxVisibleItems + 1 == itemsToDisplayCount)
                    itemsToDisplayCount = MaxVisibleItems - 1;

                List<object> itemsToDisplay = new List<object>();
                for (int i = 0; i < itemsToDisplayCount; i++)
                {
                    itemsToDisplay.Add(items[i]);
                }

                string comment = null;
                if (itemsToDisplayCount < items.Count)
                {
                    string extraItems = "{0} additional items";

                    comment = string.Format(CultureInfo.CurrentCulture, extraItems, items.Count - itemsToDisplayCount);
                }

                this.contentPresenter.Content = new DataForDragHovering(dragDropData, itemsToDisplay, items.Count - itemsToDisplayCount, comment, false, toolTip);
                this.contentPresenter.ContentTemplate = dragDropTemplate;
            }

            this.adornerLayer.Add(this);
        }

        /// <summary>
        /// Update the position of the adorner in the AdornerLayer whose position 
        /// is based on the passed in position information.
        /// </summary>
        /// <param name="left">The desired position for the left side of the adorner.</param> 
        /// <param name="top">The desired position for the top side of the adorner.</param> 
        public void SetPosition(double left, double top)
        {
            // The offset takes effect through GetDesiredTransform; Update makes the layer ask for
            // it again.
            this.offset = new Point(left, top);
            if (this.adornerLayer != null)
                this.adornerLayer.Update(this.AdornedElement);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            this.contentPresenter.Measure(constraint);
            return this.contentPresenter.DesiredSize;
        }
        protected override Size ArrangeOverride(Size finalSize)
        {
            this.contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }
        /// <summary>
        /// The single ContentPresenter is the only child, so index is not checked.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return this.contentPresenter;
        }
        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            // The translation is appended after the base transform, so the offset moves the
            // adorner relative to its adorned position.
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(this.offset.X, this.offset.Y));
            return result;
        }

        /// <summary> 
        /// Remove the Adorner from the AdornerLayer. 
        /// </summary> 
        public void Detach()
        {
            this.adornerLayer.Remove(this);
        }

    }
}
