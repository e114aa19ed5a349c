/*
 * Represents one device by its serial number. It hands port forwarding for that device to a shared
 * ADBTool, which does the work under its own lock.
 */
using System;
using DesktopClientLib.ADB;

namespace DesktopClientLib.ADB
{
	public class ADBDevice
	{
		string mSerialNumber 
		{
			get; set;
		}
		
		ADBTool mAdbTool;
		
		private const string ADB_ARGUMENT_INSTALL = "install";
		private const string ADB_ARGUMENT_UNINSTALL = "uninstall";
		private const string ADB_ARGUMENT_CONNECT = "connect";
		private const string ADB_ARGUMENT_DISCONNECT = "disconnect";
		
		public const string PROTOCOL_TCP = "tcp";
		public const string PROTOCOL_UDP = "udp";

		public ADBDevice(string serialNumber, ADBTool adbTool)
		{
			if(adbTool == null)
			{
				throw new ADBException("adbTool is null");
			}
			
			// A null or whitespace-only serial is rejected with InvalidSerialNumber. The adbTool
			// check runs first, so a null tool wins over a bad serial.
			if(serialNumber == null ||
			   serialNumber.Trim().Length == 0)
			{
				mSerialNumber = "";
				throw new InvalidSerialNumber("Serial number is empty");
			}
			mSerialNumber = serialNumber;
			mAdbTool = adbTool;
		}
	
        public string GetSerialNumber()
        {
        	return mSerialNumber;
        }
	
		/* return the positive value if success,
		 * otherwise, return -1
		 */
		public int ForwardPort(int remotePort, string protocol)
		{
			// Returns what ADBTool.ForwardPort returns. That includes -1 while the tool is not
			// Running.
			return mAdbTool.ForwardPort(mSerialNumber, remotePort, protocol);
		}
	}
}
