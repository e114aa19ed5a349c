using System.Runtime.InteropServices;

namespace BackItUp.LiveUpdate
{
	/// <summary>
	/// lCallBackType of FUNCUPDATECALLBACK; it names the structure pParam1 points to.
	/// </summary>
	public enum enumDownloadCallback
	{
		enumDownloadCallback_ConnectUrlStart,
		enumDownloadCallback_ConnectUrlFinished,
		enumDownloadCallback_DownloadProgress,
		enumDownloadCallback_ProductDownloaded,
		enumDownloadCallback_ProductStartLaunch,
		enumDownloadCallback_ProductLaunched,
		enumDownloadCallback_LaunchFinished
	}
}
