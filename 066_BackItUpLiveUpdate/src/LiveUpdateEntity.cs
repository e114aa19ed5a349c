/*
 * Defines the live-update data model: an enum for how the user wants updates handled, a status
 * record passed to listeners, and an observable product record. The native wrapper fills the
 * product from update info and keeps updating it during a download. Most product setters raise
 * PropertyChanged, so the manager can turn progress and completion changes into status callbacks.
 */
using System;
using System.ComponentModel;

namespace BackItUp.LiveUpdate
{
	/// <summary>
	/// Stored in the registry as an integer DWord. None (0) means no preference was found, and the
	/// readers in the manager then fall back to Manually.
	/// </summary>
	public enum LiveUpdateOption
	{
		None = 0,
		Automatically = 1,
		DefineWhenToInstall = 2,
		DefineWhenToDownload = 3,
		Manually = 4
	}

	/// <summary>
	/// Status record sent through the manager's LiveUpdateState action. State names the step
	/// reached, and IsSuccess says whether that step succeeded.
	/// </summary>
	public class LiveUpdateProcess
	{
		public enumLiveUpdateProcessState State { get; set; }

		public bool IsSuccess { get; set; }
	}

	public class LiveUpdateProduct : INotifyPropertyChanged
	{
		private string currentVersion;

		private string newestVersion;

		private string releaseNotesURL;

		private double packageSize;

		private double downloadedSize;

		private double progress;

		/// <summary>
		/// Native handle to this product's update info. The wrapper passes it back to the native
		/// library to select the product for download, and a zero value makes that selection fail.
		/// </summary>
		private IntPtr infoPtr = IntPtr.Zero;

		private bool isSetupPackage;

		private bool isDownloadSuccess;

		private bool isSkipVersion;

		/// <summary>
		/// Unlike most properties here, setting this raises no PropertyChanged, so listeners are
		/// not notified when it changes.
		/// </summary>
		public bool IsSkipVersion
		{
			get
			{
				return isSkipVersion;
			}
			set
			{
				isSkipVersion = value;
			}
		}

		public bool IsSetupPackage
		{
			get
			{
				return isSetupPackage;
			}
			set
			{
				isSetupPackage = value;
				OnPropertyChanged("IsSetupPackage");
			}
		}

		public bool IsDownloadSuccess
		{
			get
			{
				return isDownloadSuccess;
			}
			set
			{
				isDownloadSuccess = value;
				OnPropertyChanged("IsDownloadSuccess");
			}
		}

		public string CurrentVersion
		{
			get
			{
				return currentVersion;
			}
			set
			{
				currentVersion = value;
				OnPropertyChanged("CurrentVersion");
			}
		}

		public string NewestVersion
		{
			get
			{
				return newestVersion;
			}
			set
			{
				newestVersion = value;
				OnPropertyChanged("NewestVersion");
			}
		}

		public string ReleaseNotesURL
		{
			get
			{
				return releaseNotesURL;
			}
			set
			{
				releaseNotesURL = value;
				OnPropertyChanged("ReleaseNotesURL");
			}
		}

		public double PackageSize
		{
			get
			{
				return packageSize;
			}
			set
			{
				packageSize = value;
				OnPropertyChanged("PackageSize");
			}
		}

		public double DownloadedSize
		{
			get
			{
				return downloadedSize;
			}
			set
			{
				downloadedSize = value;
				OnPropertyChanged("DownloadedSize");
			}
		}

		/// <summary>
		/// Set by the native download callback to downloaded size divided by total size times 100.
		/// Each set notifies listeners, and the manager relays every change as a Downloading
		/// status.
		/// </summary>
		public double Progress
		{
			get
			{
				return progress;
			}
			set
			{
				progress = value;
				OnPropertyChanged("Progress");
			}
		}

		public IntPtr InfoPtr
		{
			get
			{
				return infoPtr;
			}
			set
			{
				infoPtr = value;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the event only when a handler is attached. The info string is the property name,
		/// which the manager compares against literal names.
		/// </summary>
		private void OnPropertyChanged(string info)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}
	}
}
