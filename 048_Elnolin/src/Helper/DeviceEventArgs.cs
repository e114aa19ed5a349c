/*
 * Immutable event payloads that name a drive, with readiness and disc details for disc-change
 * notifications.
 */
using System;

namespace Elnolin.Helper
{
	public class DeviceEventArgs : EventArgs
	{
		public DeviceEventArgs(string drive)
		{
			Drive = drive;
		}

		public string Drive { get; private set; }
	}

	public class DiscChangeEventArgs : EventArgs
	{
		public DiscChangeEventArgs(string drive, bool isReady, DiscInfo discInfo)
		{
			Drive = drive;
			IsReady = isReady;
			DiscInfo = discInfo;
		}

		public string Drive { get; private set; }
		public bool IsReady { get; private set; }
		/// <summary>
		/// Stored as given; nothing ties it to IsReady.
		/// </summary>
		public DiscInfo DiscInfo { get; private set; }
	}
}
