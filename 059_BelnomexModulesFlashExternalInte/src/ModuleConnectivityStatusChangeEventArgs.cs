using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleConnectivityStatusChangeEventArgs : EventArgs
	{
		private readonly ConnectivityStatus _status;
		private readonly string _message;
		private readonly string _details;

		/// <summary>
		/// Gives null when the status names none of the ConnectivityStatus values. The module
		/// reports 'Online' or 'Offline'; the enum's own names are taken too.
		/// </summary>
		internal static ModuleConnectivityStatusChangeEventArgs Create(string status, string message, string details)
		{
			switch ((status ?? string.Empty).ToLowerInvariant())
			{
				case "online":
				case "up":
					return new ModuleConnectivityStatusChangeEventArgs(ConnectivityStatus.Up, message, details);
				case "offline":
				case "down":
					return new ModuleConnectivityStatusChangeEventArgs(ConnectivityStatus.Down, message, details);
				case "failure":
					return new ModuleConnectivityStatusChangeEventArgs(ConnectivityStatus.Failure, message, details);
				default:
					return null;
			}
		}

		public ConnectivityStatus Status { get { return _status; } }
		public string Message { get { return _message; } }
		public string Details { get { return _details; } }

		private ModuleConnectivityStatusChangeEventArgs(ConnectivityStatus status, string message, string details)
		{
			_status = status;
			_message = message;
			_details = details;
		}
	}
}
