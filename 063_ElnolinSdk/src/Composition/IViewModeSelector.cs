using Ellemex.Framework.SmmContracts.MediaLibrary;
using System.Windows;

namespace Elnolin.Sdk.Composition
{
	/// <summary>
	/// A selectable view mode. ViewMode and ItemContext are typed as object, so implementations
	/// decide what they hold.
	/// </summary>
	public interface IViewModeSelector
	{
		/// <summary>
		/// Gets the title.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Gets the view mode.
		/// </summary>
		object ViewMode { get; }

		/// <summary>
		/// Gets the item context.
		/// </summary>
		object ItemContext { get; }

		/// <summary>
		/// Gets a value indicating whether this view mode is enabled.
		/// </summary>
		bool IsEnabled { get; }
	}
}
