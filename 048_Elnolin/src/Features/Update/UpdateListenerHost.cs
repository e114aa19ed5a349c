/*
 * Hosts an update listener on this view model's dispatcher and lets it run work there, either now
 * or after a delay. The constructor receives the listener through composition and queues
 * StartListening with BeginInvoke, so listening starts once the dispatcher gets to it and not
 * inside the constructor.
 */
namespace Elnolin.Features.Update
{
	using System;
	using System.ComponentModel.Composition;
	using System.Diagnostics;
	using System.Windows.Threading;
    using Elnolin.Sdk.ViewModels;

    [Export(typeof(IUpdateListenerHost))]
	internal class UpdateListenerHost : ViewModelBase, IUpdateListenerHost
	{
		private readonly IUpdateListener updateListener;

		[ImportingConstructor]
		public UpdateListenerHost(IUpdateListener updateListener)
		{
			if (updateListener == null)
			{
				throw new ArgumentNullException("updateListener");
			}

			this.updateListener = updateListener;

			this.Dispatcher.BeginInvoke(new Action(this.updateListener.StartListening));
		}

		#region IUpdateListenerHost implementation

		public void Retry(TimeSpan waitPeriod, Action action)
		{
			// A zero wait skips the timer and runs the action at once on the calling thread.
			if (waitPeriod == TimeSpan.Zero)
			{
				action();
			}
			else
			{
				var retryTimer = new DispatcherTimer(waitPeriod, DispatcherPriority.Normal, (sender, e) =>
				{
					Trace.TraceInformation("{0} Retry timer ellapsed.", this.GetType().Name);

					var timer = (DispatcherTimer)sender;

					// The timer stops itself on its first tick before running the action, so each
					// Retry call runs the action once.
					timer.Stop();

					action();
				}, this.Dispatcher);

				retryTimer.Start();

				Trace.TraceInformation("{0} Retry timer started.", base.GetType().Name);
			}
		}

		public void RunOnUIThread(Action action)
		{
			// Invoke blocks the caller until the action has finished on the dispatcher thread.
			this.Dispatcher.Invoke(action);
		}

		#endregion
	}
}
