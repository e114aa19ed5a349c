/*
 * Keeps the update mode read from the application settings and, whenever the settings report that
 * this setting changed to a different value, raises UpdateModeChanged with the old and new mode.
 */
namespace Elnolin.Features.Update
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Composition;

	/// <summary>
	/// Follows the user's update mode in the settings and reports each change.
	/// </summary>
	[Export(typeof(IUpdateModeObserver))]
	internal class UpdateModeObserver : IUpdateModeObserver
	{
		/// <summary>
		/// The last mode seen; it is compared with the settings on every change notification.
		/// </summary>
		private UpdateMode current;

		public UpdateModeObserver()
		{
			this.current = Elnolin.Properties.Settings.Default.UpdateMode;
			Elnolin.Properties.Settings.Default.PropertyChanged += this.Settings_PropertyChanged;
		}

		public UpdateMode Current
		{
			get
			{
				return this.current;
			}
		}

		public event EventHandler<UpdateModeChangedEventArgs> UpdateModeChanged;

		private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Changes to other settings are ignored, and a notification that leaves the mode as it
			// was raises nothing.
			if (e.PropertyName != "UpdateMode")
			{
				return;
			}

			var oldMode = this.current;
			this.current = Elnolin.Properties.Settings.Default.UpdateMode;

			if (oldMode != this.current && this.UpdateModeChanged != null)
			{
				this.UpdateModeChanged(this, new UpdateModeChangedEventArgs(oldMode, this.current));
			}
		}
	}
}
