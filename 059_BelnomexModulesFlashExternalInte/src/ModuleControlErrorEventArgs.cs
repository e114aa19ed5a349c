/*
 * Carries an error's message and details as read-only strings. The private constructor leaves the
 * internal Create as the only way to build one, from inside this assembly.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleControlErrorEventArgs : EventArgs
	{
		private readonly string _message;
		private readonly string _details;

		internal static ModuleControlErrorEventArgs Create(string message, string details)
		{
			return new ModuleControlErrorEventArgs(message, details);
		}

		public string Message { get { return _message; } }
		public string Details { get { return _details; } }

		private ModuleControlErrorEventArgs(string message, string details)
		{
			_message = message;
			_details = details;
		}
	}
}
