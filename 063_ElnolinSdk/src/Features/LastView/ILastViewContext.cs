using System.Collections.Generic;

namespace Elnolin.Sdk.Features.LastView
{
	/// <summary>
	/// Describes a context for creating ILastView instances. Is used to save and restore a last view.
	/// </summary>
	public interface ILastViewContext
	{
		/// <summary>
		/// Loads the last view context from a string.
		/// </summary>
		void Load(string text);

		/// <returns>
		/// Saves the last view context as a string for persistent storage.
		/// </returns>
		string Save(string name, IEnumerable<string> neededPlugins, IDictionary<string, object> configuration);

		/// <summary>
		/// Whether the loaded context holds a usable last view.
		/// </summary>
		bool IsValid
		{
			get;
		}

		/// <summary>
		/// Name of the last view held by this context.
		/// </summary>
		string Name
		{
			get;
		}

		/// <summary>
		/// Configuration needed to restore the view.
		/// </summary>
		IDictionary<string, object> Configuration
		{
			get;
		}

		/// <summary>
		/// Plugins that must be loaded to restore the view.
		/// </summary>
		IEnumerable<string> NeededPlugins
		{
			get;
		}
	}
}
