using System.Windows;
using System.Windows.Data;

namespace Elnolin.Sdk.Composition
{
	/// <summary>
	/// Bindings for UIElements
	/// </summary>
	public interface IUIElementBindings
	{
		/// <summary>
		/// Gets the binding for Visible property.
		/// </summary>
		BindingBase IsVisible { get; }

		/// <summary>
		/// Gets the binding for Enabled property.
		/// </summary>
		BindingBase IsEnabled { get; }
	}
}
