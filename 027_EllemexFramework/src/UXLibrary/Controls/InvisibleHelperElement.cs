/*
 * A FrameworkElement base whose Width and Height default to zero and which is not focusable, so
 * its subclasses take no space and never receive focus by default.
 */
using System.Windows;

namespace Ellemex.Framework.UXLibrary.Controls
{
    public class InvisibleHelperElement : FrameworkElement
    {
        static InvisibleHelperElement()
        {
            WidthProperty.OverrideMetadata(typeof(InvisibleHelperElement), new FrameworkPropertyMetadata(0.0));
            HeightProperty.OverrideMetadata(typeof(InvisibleHelperElement), new FrameworkPropertyMetadata(0.0));
            FocusableProperty.OverrideMetadata(typeof(InvisibleHelperElement), new FrameworkPropertyMetadata(false));
        }
    }
}
