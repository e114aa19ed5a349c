/*
 * Declares the specific error types of the ADB layer. Each carries only a message and derives from
 * ADBException, so catching the base catches all of them.
 */
namespace DesktopClientLib.ADB
{
	/// <summary>
	/// Thrown by the ADBDevice constructor for a null or blank serial. ADBTool either converts it
	/// to ADBException or skips the device.
	/// </summary>
	public class InvalidSerialNumber : ADBException
	{
		public InvalidSerialNumber(string message):base(message)
		{
		}
	}
	
	public class CannotBindSocket : ADBException
	{
		public CannotBindSocket(string message):base(message)
		{
		}
	}
	
	public class UnknownDeviceError : ADBException
	{
		public UnknownDeviceError(string message):base(message)
		{
		}
	}

	public class UninstallApplicationFailed : ADBException
	{
		public UninstallApplicationFailed(string message) : base(message)
		{
		}
	}

	public class InstallApplicationFailed : ADBException
	{
		public InstallApplicationFailed(string message) : base(message)
		{
		}
	}
	
	public class UnableToConnect : ADBException
	{
		public UnableToConnect(string message) : base(message)
		{
		}
	}
	
	public class UnableToDisconnect : ADBException
	{
		public UnableToDisconnect(string message) : base(message)
		{
		}
	}
	
}
