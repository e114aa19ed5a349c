/*
 * Immutable event data holding an error message and a details string; instances come only from the
 * internal Create factory, because the constructor is private.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleErrorEventArgs : EventArgs
	{
		private readonly string _message;
		private readonly string _details;

		/// <summary>
		/// Both strings are stored exactly as given, with no null check.
		/// </summary>
		internal static ModuleErrorEventArgs Create(string message, string details)
		{
			return new ModuleErrorEventArgs(message, details);
		}

		public string Message { get { return _message; } }
		public string Details { get { return _details; } }

		private ModuleErrorEventArgs(string message, string details)
		{
			_message = message;
			_details = details;
		}
	}
}
