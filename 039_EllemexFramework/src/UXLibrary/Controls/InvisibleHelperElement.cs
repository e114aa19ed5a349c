using System.Windows;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// provides a small 0 by 0 "element" that can be stuffed into the visual tree, to be referenced as a source.
    /// for example, you could provide a 0x0 image element that is bound to some property of a transparent window that exists in another monitor
    /// </summary>
    public class InvisibleHelperElement : FrameworkElement
    {
        /// <summary>
        /// These defaults keep the element out of sight and out of the tab order, so it exists in
        /// the tree only as a binding source.
        /// </summary>
        static InvisibleHelperElement()
        {
            //Width
            WidthProperty.OverrideMetadata(typeof(InvisibleHelperElement), new FrameworkPropertyMetadata((double)0));

            //Height
            HeightProperty.OverrideMetadata(typeof(InvisibleHelperElement), new FrameworkPropertyMetadata((double)0));

            //Focusable
            FocusableProperty.OverrideMetadata(typeof(InvisibleHelperElement), new FrameworkPropertyMetadata(false));
        }

        public InvisibleHelperElement()
        {

        }
    }
}
