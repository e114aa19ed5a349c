/*
 * Adds an IsCheckable binding to the toggle button bindings for menu items.
 */
using System.Windows.Data;

namespace Elnolin.Sdk.Composition
{
    public class MenuItemBindings : ToggleButtonBindings, IMenuItemBindings
    {
        public BindingBase IsCheckable { get; set; }
    }
}
