/*
 * Adds a checked-state binding to the visibility and enablement bindings.
 */
using System.Windows.Data;

namespace Elnolin.Sdk.Composition
{
	public interface IToggleButtonBindings : IButtonBindings, IUIElementBindings
	{
		BindingBase IsChecked { get; }
	}
}
