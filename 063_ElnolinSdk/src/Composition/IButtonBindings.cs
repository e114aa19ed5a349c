/*
 * Supplies WPF bindings for a button's Command, CommandParameter and CommandTarget, on top of
 * those from IUIElementBindings.
 */
namespace Elnolin.Sdk.Composition
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Markup;

    public interface IButtonBindings : IUIElementBindings
    {
        BindingBase Command { get; }

        BindingBase CommandParameter { get; }

        BindingBase CommandTarget { get; }
    }
}
