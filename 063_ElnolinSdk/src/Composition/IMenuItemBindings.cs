/*
 * Toggle button bindings plus one for IsCheckable, so a menu item's checkability can be bound.
 */
namespace Elnolin.Sdk.Composition
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Markup;

    public interface IMenuItemBindings : IToggleButtonBindings
    {
        BindingBase IsCheckable { get; }
    }
}
