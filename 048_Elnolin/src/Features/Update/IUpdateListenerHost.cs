namespace Elnolin.Features.Update
{
	using System;

	/// <summary>
	/// Runs the update listener's work on the UI thread: at once or after a wait (UpdateListenerHost).
	/// </summary>
	public interface IUpdateListenerHost
	{
		void Retry(TimeSpan waitPeriod, Action action);

		void RunOnUIThread(Action action);
	}
}
