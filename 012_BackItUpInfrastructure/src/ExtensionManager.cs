using BackItUp.Infrastructure.Helper;
using BackItUp.Infrastructure.Models;
using Alphaleonis.Win32.Filesystem;

namespace BackItUp.Infrastructure
{
	/// <summary>
	/// extension manager
	/// </summary>
	public class ExtensionManager
	{
		/// <summary>
		/// The feedback helper
		/// </summary>
		private FeedbackHelper feedbackHelper = new FeedbackHelper();
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>
		/// The instance.
		/// </value>
		public static ExtensionManager Instance
		{
			get
			{
				return Nested.instance;
			}
		}	

		/// <summary>
		/// Inits this instance.
		/// </summary>
		/// <returns></returns>
		public bool Init()
		{
			return true;
		}

		/// <summary>
		/// Uninits this instance.
		/// </summary>
		public void Uninit()
		{
		}

		/// <summary>
		/// Determines whether [is configuration file exist].
		/// </summary>
		/// <returns>
		///   <c>true</c> if [is configuration file exist]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsConfigurationFileExist()
		{
			return feedbackHelper.IsConfigurationFileExist();
		}

		/// <summary>
		/// Deletes the configuration file exist.
		/// </summary>
		public void DeleteConfigurationFileExist()
		{
			// Checked first so deleting an absent file is a no-op.
			if(feedbackHelper.IsConfigurationFileExist())
			{
				// TargetPath is the file IsConfigurationFileExist tests, so only that file is
				// removed.
				File.Delete(feedbackHelper.TargetPath);
			}
		}

		/// <summary>
		/// Gets the failed feedback.
		/// </summary>
		/// <returns></returns>
		public Feedback GetFailedFeedback()
		{
			return feedbackHelper.GetFailedFeedback();
		}

		/// <summary>
		/// Adds the new chached feedback.
		/// </summary>
		/// <param name="feedback">The feedback.</param>
		public void AddNewChachedFeedback(Feedback feedback)
		{
			feedbackHelper.Create(feedback);
		}

		private class Nested
		{
			static Nested()
			{
				
			}
			/// <summary>
			/// Created lazily on first access to Instance, the same nested-holder pattern as
			/// ConfigurationManager.
			/// </summary>
			internal static readonly ExtensionManager instance = new ExtensionManager();
		}
	}
}
