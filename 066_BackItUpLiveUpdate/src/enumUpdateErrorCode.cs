namespace BackItUp.LiveUpdate
{
	/// <summary>
	/// Error codes of the update engine; 0 is success. enumHasDownloaded (3) is the code that
	/// NDOWNLOADEDINFO.lErrorCode also accepts as success.
	/// </summary>
	public enum enumUpdateErrorCode
	{
		enumHasDownloaded = 3
	}
}
