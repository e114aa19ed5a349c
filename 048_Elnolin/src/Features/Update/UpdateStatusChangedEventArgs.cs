/*
 * Event data that carries the update status before and after a change, with both values fixed at
 * construction.
 */
namespace Elnolin.Features.Update
{
	using System;
	using EllemexUpdate.Interop;

	public class UpdateStatusChangedEventArgs : EventArgs
	{
		public UpdateStatusChangedEventArgs(UpdateStatus oldStatus, UpdateStatus newStatus)
		{
			this.OldStatus = oldStatus;
			this.NewStatus = newStatus;
		}

		public UpdateStatus OldStatus { get; private set; }

		public UpdateStatus NewStatus { get; private set; }
	}
}
