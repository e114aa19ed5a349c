using System.Collections.Generic;

namespace Elnolin.Sdk.Features.LastView
{
	/// <summary>
	/// Describes a view state that can be saved in the last view list and restored later.
	/// </summary>
	public interface ILastView
	{
		/// <summary>
		/// The name of the last view.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// List of plugins needed to restore this view
		/// </summary>
		IEnumerable<string> NeededPlugins { get; }

		/// <summary>
		/// The dictionary, that holds all neccessary configuration to restore the view.
		/// </summary>
		IDictionary<string, object> Configuration { get; }

		/// <summary>
		/// Sets the view to the state described by the passed configuration.
		/// Has to check, if the needed plugins are loaded.
		/// </summary>
		/// <param name="configuration">The configuration to return to.</param>
		/// <returns>returns true, if the configuration could be restored. returns false otherwise</returns>
		bool TrySelectView(IDictionary<string, object> configuration);
	}
}
