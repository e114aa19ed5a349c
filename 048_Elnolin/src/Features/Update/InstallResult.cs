/*
 * Holds the outcome flags of an update install: success, reboot and shutdown.
 */
namespace Elnolin.Features.Update
{
	public struct InstallResult
	{
		#region Properties

		public bool HasSucceeded { get; set; }

		public bool IsRebootRequired { get; set; }

		public bool IsShutdownRequired { get; set; }

		#endregion
	}
}
