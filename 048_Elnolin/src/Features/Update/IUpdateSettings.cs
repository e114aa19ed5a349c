namespace Elnolin.Features.Update
{
	/// <summary>
	/// The update settings the update contexts read and write (UpdateSettings keeps them in the
	/// user settings).
	/// </summary>
	public interface IUpdateSettings
	{
		bool UpdateInstallAuthorizedOnceByUser { get; set; }

		UpdateMode UpdateMode { get; set; }

		string UpdateSkipVersion { get; set; }

		void Save();
	}
}
