using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Elnolin.Sdk.Controls
{
    
    [ContentProperty("Child")]
    public class NoDesiredWidthPanel : Panel
    {
        private FrameworkElement child;
        public FrameworkElement Child
        {
            get { return child; }
            set
            {
                child = value;
                // Setting the child replaces any previous one. Assigning null adds a null entry,
                // which UIElementCollection rejects.
                Children.Clear();
                Children.Add(child);
            }
        }

	    /// <summary>
	    /// No MeasureOverride is given, so the panel's desired size stays 0. The child is measured
	    /// here with the final width and unlimited height.
	    /// </summary>
	    protected override Size ArrangeOverride(Size finalSize)
        {
			var size = finalSize;

            if (Child != null)
            {
                Child.Measure(new Size(finalSize.Width, double.PositiveInfinity));
                Child.Arrange(new Rect(0, 0, finalSize.Width, Child.DesiredSize.Height));
                size = Child.RenderSize;
            }
            // Setting Height inside arrange pins the panel to the child's height, which
            // queues another layout pass. Width stays unset so the panel follows its parent's width.
            Height = size.Height;
            return size;
        }

	    
    }
}
