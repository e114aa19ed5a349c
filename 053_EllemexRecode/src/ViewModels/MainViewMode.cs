namespace Ellemex.Recode.ViewModels
{
	/// <summary>
	/// This class contains all view modes to distinct in the MainView.
	/// </summary>
	public class MainViewMode
	{
		/// <summary>
		/// This is the initial value of the current view mode and shouldn't be reached within the app.
		/// </summary>
		public const string Undefined = "MainViewMode.Undefined";
		/// <summary>
		/// The home mode where the user can select different tasks.
		/// </summary>
		public const string Home = "MainViewMode.Home";
		/// <summary>
		/// The mode to create a job to rip all titles from a DVD.
		/// </summary>
		public const string DiscRippingJobs = "MainViewMode.DiscRippingJobs";
		/// <summary>
		/// The mode to create a job to rip a BD disc.
		/// </summary>
		public const string BDDiscRippingJobs = "MainViewMode.BDDiscRippingJobs";
		/// <summary>
		/// The mode to create a job transcode an audio file.
		/// </summary>
		public const string AudioTranscodingJobs = "MainViewMode.AudioTranscodingJobs";
		/// <summary>
		/// The mode to create a job transcode a video file.
		/// </summary>
		public const string VideoTranscodingJobs = "MainViewMode.VideoTranscodingJobs";
		/// <summary>
		/// The mode to show the playback window for a DVD.
		/// </summary>
		public const string DiscPlayback = "MainViewMode.DiscPlayback";
		/// <summary>
		/// The mode to show a video's buffer content in the main form, instead of the home view.
		/// </summary>
		public const string VideoPlayback = "MainViewMode.VideoPlayback";


		/// <summary>
		/// The mode to show the playback window for a BD.
		/// </summary>
		public const string BDPlayback = "MainViewMode.BDPlayback";
	}
}
