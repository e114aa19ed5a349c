namespace BackItUp.Infrastructure.DND
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary> 
    /// Implements a basic transparent UIElement that is typically used to render
    /// content that is being dragged, but can be used for other things too.
    /// </summary> 
    public class DraggedAdorner : Adorner
    {
        /// <summary>
        /// The only visual child. It shows the dragged data through the supplied template.
        /// </summary>
        private ContentPresenter contentPresenter;
        private Point offset;
        private AdornerLayer adornerLayer;

        /// <summary>
        /// Gets the max number of items to drag and drop. Default =5
        /// </summary>
        /// <value>The max visible item.</value>
        public static int MaxVisibleItems
        {
            get
            {
                return 5;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DraggedAdorner" /> class.
        /// </summary>
        /// <param name="dragDropData">The drag drop data.</param>
        /// <param name="dragDropTemplate">The drag drop template.</param>
        /// <param name="adornedElement">The adorned element.</param>
        /// <param name="adornerLayer">The adorner layer.</param>
        public DraggedAdorner(object dragDropData,
                              DataTemplate dragDropTemplate,
                              FrameworkElement adornedElement,
                              AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            this.adornerLayer = adornerLayer;

            this.contentPresenter = new ContentPresenter();
            this.AddVisualChild(this.contentPresenter);
            IList collection = dragDropData as IList;
            // Without both a list and a template, the presenter stays empty, yet the adorner is
            // still added to the layer.
            if ((null != collection) && (null != dragDropTemplate))
            {
                int itemsCount = collection.Count;
                // Caps the preview at five entries. At exactly six, only four are shown, so the
                // note reads "2 additional items" rather than "1". For example, 8 items show 5
                // with "3 additional items", 6 items show 4 with "2 additional items", and 5 or
                // fewer show all of them.
                if (DraggedAdorner.MaxVisibleItems + 1 < itemsCount)
                {
                    itemsCount = DraggedAdorner.MaxVisibleItems;
                }
                else if (DraggedAdorner.MaxVisibleItems + 1 == itemsCount)
                {
                    itemsCount = DraggedAdorner.MaxVisibleItems - 1;
                }

                List<object> firstItems = new List<object>();
                for (int i = 0; i < itemsCount; i++)
                {
                    firstItems.Add(collection[i]);
                }

                // Stays null when every item fits in the preview. The hidden count passed on is
                // then 0.
                string comment = null;
                if (itemsCount < collection.Count)
                {
                    string detail = "{0} additional items";
                    comment = string.Format(CultureInfo.CurrentCulture, detail, collection.Count - itemsCount);
                }

                this.contentPresenter.Content = new DataForDragHovering(dragDropData, firstItems, collection.Count - itemsCount, comment);
                this.contentPresenter.ContentTemplate = dragDropTemplate;
            }

            // The adorner attaches itself on creation, so adornerLayer must not be null here.
            // Detach must be called to remove it again.
            this.adornerLayer.Add(this);
        }

        /// <summary>
        /// Sets the position.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        public void SetPosition(double left, double top)
        {
            // Update makes the layer call GetDesiredTransform again, which is where this offset
            // takes effect.
            this.offset = new Point(left, top);
            if (null != this.adornerLayer)
            {
                this.adornerLayer.Update(this.AdornedElement); // to force full refresh in parent.
            }
        }

        /// <summary> 
        /// Override 'AdornerMeasureOverride', call child.Measure... 
        /// </summary> 
        protected override Size MeasureOverride(Size constraint)
        {
            this.contentPresenter.Measure(constraint);
            // The adorner takes the size its content asks for.
            return this.contentPresenter.DesiredSize;
        }

        /// <summary> 
        /// Override 'ArrangeOverride', call child.Arrange... 
        /// </summary> 
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The presenter fills the whole arranged area.
            this.contentPresenter.Arrange(new Rect(finalSize));

            return finalSize;
        }

        /// <summary> 
        /// Override 'GetVisualChild' 
        /// </summary> 
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "I don't want to since this class cna be derrived by other class and I may change it")]
        protected override Visual GetVisualChild(int index)
        {
            // The index is ignored because the presenter is the only child, matching
            // VisualChildrenCount of 1.
            return this.contentPresenter;
        }

        /// <summary> 
        /// Override 'VisualChildrenCount' 
        /// </summary> 
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "I don't want to since this class cna be derrived by other class and I may change it")]
        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.Media.GeneralTransform"/> object that can transform input from the adorner's adorned element to the adorner
        /// </summary>
        /// <param name="transform">The transform.</param>
        /// <returns>
        /// A transform that can go from from the adorned element (the <see cref="P:System.Windows.Documents.Adorner.AdornedElement"/> property) to the adorner view. If the method cannot calculate the transform, it returns <see cref="F:System.Windows.Media.Transform.Identity"/>.
        /// </returns>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            // The translation is added after the base transform, so it shifts the content from its
            // normal placement over the adorned element.
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(this.offset.X, this.offset.Y));

            return result;
        }

        /// <summary>
        /// Detaches this instance.
        /// </summary>
        public void Detach()
        {
            this.adornerLayer.Remove(this);
        }
    }
}
