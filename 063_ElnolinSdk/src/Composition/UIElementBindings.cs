/*
 * Holds optional bindings for visibility and enabled state; either may be null.
 */
using System.Windows.Data;

namespace Elnolin.Sdk.Composition
{
    public class UIElementBindings : IUIElementBindings
    {
        public BindingBase IsVisible { get; set; }

        public BindingBase IsEnabled { get; set; }
    }
}
