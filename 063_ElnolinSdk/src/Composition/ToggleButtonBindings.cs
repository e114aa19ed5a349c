/*
 * Adds an IsChecked binding to the button bindings for toggle controls.
 */
using System.Windows.Data;

namespace Elnolin.Sdk.Composition
{
    public class ToggleButtonBindings : ButtonBindings, IToggleButtonBindings
    {
        public BindingBase IsChecked { get; set; }
    }
}
