namespace BackItUp.LiveUpdate
{
	/// <summary>
	/// Steps of one update check, download or launch, reported through LiveUpdateManager.LiveUpdateState.
	/// </summary>
	public enum enumLiveUpdateProcessState
	{
		StatePending,
		StateCheckNetwork,
		StateInitialize,
		StateCheckLiveUpdate,
		StateDownloading,
		StateDownloadEnd,
		StateLaunchEnd,
		StateUserCancel
	}
}
