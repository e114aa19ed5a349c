/*
 * Exposes the update preferences kept in the application settings: whether the user has once
 * authorized an install, the update mode and a version to skip. Each getter and setter passes
 * straight through to the shared settings object, so a value that is set is only persisted after
 * Save.
 */
namespace Elnolin.Features.Update
{
	using System;
	using System.ComponentModel.Composition;

	using Ellemex.Framework.MediaLibrary.Helper;

	[Export(typeof(IUpdateSettings))]
	internal class UpdateSettings : IUpdateSettings
	{
		#region IUpdateSettings members

		public bool UpdateInstallAuthorizedOnceByUser
		{
			get
			{
				return Elnolin.Properties.Settings.Default.UpdateInstallAuthorizedOnceByUser;
			}
			set
			{
				Elnolin.Properties.Settings.Default.UpdateInstallAuthorizedOnceByUser = value;
			}
		}

		public UpdateMode UpdateMode
		{
			get
			{
				return Elnolin.Properties.Settings.Default.UpdateMode;
			}
			set
			{
				Elnolin.Properties.Settings.Default.UpdateMode = value;
			}
		}

		public string UpdateSkipVersion
		{
			get
			{
				return Elnolin.Properties.Settings.Default.UpdateSkipVersion;
			}
			set
			{
				Elnolin.Properties.Settings.Default.UpdateSkipVersion = value;
			}
		}

		public void Save()
		{
			try
			{
				Elnolin.Properties.Settings.Default.Save();
			}
			catch (Exception e)
			{
				MHStackTrace.Instance.Trace(e);
			}
		}

		#endregion
	}
}
