/*
 * Base class of the ADB error types in this namespace. It carries only a message.
 */
using System;

namespace DesktopClientLib.ADB
{
	public class ADBException : Exception
	{
		public ADBException(string message):base(message)
		{
		}
	}
}
