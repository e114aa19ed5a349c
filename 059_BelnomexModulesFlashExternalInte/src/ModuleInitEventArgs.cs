using System;
using Belnomex.Modules.Flash.ExternalInterface.Model;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleInitEventArgs : EventArgs
	{
		private readonly ModuleInitToken _token;
		private bool _handled;

		internal static ModuleInitEventArgs Create(string uid, ModuleInitEventCallbackHandler callback)
		{
			// The callback is wrapped in a new delegate bound to its Invoke, so the token keeps a
			// single-target handler.
			return new ModuleInitEventArgs(new ModuleInitToken(uid, new ModuleInitEventCallbackHandler(callback.Invoke)));
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="ModuleInitEventArgs"/> has been handled.
		/// </summary>
		/// <value>
		///   <c>true</c> if handled; otherwise, <c>false</c>.
		/// </value>
		public bool Handled { get { return _handled; } }

		private ModuleInitEventArgs(ModuleInitToken token) { _token = token; }

		/// <summary>
		/// Marks the event handled and hands the token out, so a handler can finish later by
		/// calling Complete on the token.
		/// </summary>
		public ModuleInitToken WaitForComplete()
		{
			_handled = true;
			return _token;
		}

		/// <summary>
		/// Completes at once, running the callback with this token's uid.
		/// </summary>
		public void Complete(InitialParameters initialParameters)
		{
			_handled = true;
			_token.Complete(initialParameters);
		}
	}
}
