/*
 * Event data that carries the update mode before and after a change, with both values fixed at
 * construction.
 */
namespace Elnolin.Features.Update
{
	using System;

	public class UpdateModeChangedEventArgs : EventArgs
	{
		public UpdateModeChangedEventArgs(UpdateMode oldUpdateMode, UpdateMode newUpdateMode)
		{
			this.OldUpdateMode = oldUpdateMode;
			this.NewUpdateMode = newUpdateMode;
		}

		public UpdateMode OldUpdateMode { get; private set; }

		public UpdateMode NewUpdateMode { get; private set; }
	}
}
