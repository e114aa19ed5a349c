using System;
using System.Collections.Generic;

namespace Elnolin.Sdk.Composition
{
	/// <summary>
	/// Supplies extra view mode selectors. Raises ExtensionSelectorChanged when the set of
	/// selectors changes.
	/// </summary>
	public interface IViewModeSelectorExtension
	{
		/// <summary>
		/// Views of the presentation model;
		/// </summary>
		IEnumerable<IViewModeSelector> ExtensionSelector { get; }

		/// <summary>
		/// Occurs when the extension selector extension changed.
		/// </summary>
		event EventHandler<System.EventArgs> ExtensionSelectorChanged;

		/// <summary>
		/// Refreshes this instance.
		/// </summary>
		void Refresh();
	}
}
