#region using

using System;
using System.ComponentModel;

#endregion

namespace SelleVan.Common
{
	/// <summary>
	/// Responsible for handling background event execution.
	/// </summary>
	/// <remarks>
	/// This class is given a delegate that is performed when a Publish operation is invoked. This class
	/// ensures that the delegate is executed in a background thread.
	/// </remarks>
	/// <typeparam name="TPayload">Type of subscriber's delegate action.</typeparam>
	public class BackgroundEventSubscription<TPayload> : EventSubscription<TPayload>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BackgroundEventSubscription{TPayload}"/>. specifying both a 
		/// <paramref name="actionReference"/> and a <paramref name="filterReference"/>.
		/// </summary>
		/// <param name="actionReference">The reference to the <see cref="Action{TPayload}"/>.</param>
		/// <param name="filterReference">The reference to the <see cref="Predicate{TPayload}"/>.</param>
		public BackgroundEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
			: base(actionReference, filterReference)
		{
		}

		/// <summary>
		/// Invokes the action through a background worker thread.
		/// </summary>
		/// <param name="action">The action to be invoked.</param>
		/// <param name="argument">The action argument.</param>
		public override void InvokeAction(Action<TPayload> action, TPayload argument)
		{
			// A new worker runs each call, taking a thread-pool thread, so handlers can overlap
			// and run out of order.
			var backgroundWorker = new BackgroundWorker();
			// An exception thrown by the action is caught by the worker; no RunWorkerCompleted
			// handler is attached to see it.
			backgroundWorker.DoWork += (sender, e) => action((TPayload)e.Argument);
			// Returns at once, before the action has run.
			backgroundWorker.RunWorkerAsync(argument);
		}
	}
}
