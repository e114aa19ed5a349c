/*
 * Holds binding descriptions for a button's Command, CommandParameter and CommandTarget, on top of
 * the visibility and enabled bindings.
 */
using System.Windows.Data;

namespace Elnolin.Sdk.Composition
{
    public class ButtonBindings : UIElementBindings, IButtonBindings
    {
        public BindingBase Command { get; set; }

        public BindingBase CommandParameter { get; set; }

        public BindingBase CommandTarget { get; set; }
    }
}
