namespace Elnolin.Sdk.Features.LastView
{
	/// <summary>
	/// Describes an UserControl/Screen/View that supports saving and restoring a last view state.
	/// </summary>
	public interface ILastViewSupport
	{
		/// <summary>
		/// Returns the description of the control that is used to save and restore a last view state.
		/// </summary>
		ILastView LastView { get; }
	}
}
