namespace Elnolin.Features.Update
{
	using System;

	/// <summary>
	/// Gives the current update mode and reports its changes (UpdateContextBase).
	/// </summary>
	public interface IUpdateModeObserver
	{
		UpdateMode Current { get; }

		event EventHandler<UpdateModeChangedEventArgs> UpdateModeChanged;
	}
}
