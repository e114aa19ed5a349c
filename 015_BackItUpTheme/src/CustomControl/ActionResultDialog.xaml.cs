/*
 * Shows the result of a finished backup, restore or sync job in a WPF dialog that binds to itself.
 * The constructor stores the drive flag, creates the commands, sets the owner to the main window
 * and assigns the job. It then builds every text in SetUIInfo and only afterwards sets itself as
 * DataContext. The title, main text, success and failure sub-lines and error-list visibility all
 * come from the job's Error and JobStatus. Restore jobs get the most detailed text, while backup
 * and sync show only the error's extension message and the numeric error code. Clicking a
 * failed-file entry opens its location in Explorer.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

using BackItUp.NLogger;
using BIUCore;
using BIUCore.Cloud;
using BIUCore.Models;
using Microsoft.Practices.Prism.Commands;
using Utilities.Extensions;
using Error = BIUCore.Error;

namespace BackItUp.Theme.CustomControl
{
	/// <summary>
	/// ActionResultDialog.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ActionResultDialog : NormalWindow, INotifyPropertyChanged
	{
		#region Private Variables
		private readonly string NEWLINE = "\\r\\n";

		private const int HEIGHT_MIN = 140;
		private const int HEIGHT_MAX = 330;

		private Job job;
		private ImageSource mainImageSource;
		/// <summary>
		/// Set once by the constructor; when true, restore results skip the count and size lines
		/// and the main text repeats the title.
		/// </summary>
		private bool isOldDrive;
		#endregion //Private Variables

		#region Properties

		public Job Job
		{
			get { return job; }
			set
			{
				job = value;
				OnPropertyChanged("ResultTitle");
			}
		}

		private string errorCodeMessage = string.Empty;
		public string ErrorCodeMessage
		{
			get { return errorCodeMessage; }
			set
			{
				errorCodeMessage = value;
				OnPropertyChanged("ErrorCodeMessage");
			}
		}

		private string resultTitle = string.Empty;
		public string ResultTitle
		{
			get { return resultTitle; }
			set
			{
				resultTitle = value;
				OnPropertyChanged("ResultTitle");
			}
		}

		/// <summary>
		/// While no image has been set, each read loads the IMG_Backup_ICO resource again, because
		/// the loaded image is never stored in the field.
		/// </summary>
		public ImageSource MainImageSource
		{
			get
			{
				if (mainImageSource == null)
					return Utilities.Common.ResourceProvider.LoadImageSource("IMG_Backup_ICO");
				return mainImageSource;
			}
			set
			{
				mainImageSource = value;
				OnPropertyChanged("MainImageSource");
			}
		}

		private string mainContent = string.Empty;
		public string MainContent
		{
			get { return mainContent; }
			set
			{
				mainContent = value;
				OnPropertyChanged("MainContent");
			}
		}

		private string subContent_S = string.Empty;
		public string SubContent_S
		{
			get { return subContent_S; }
			set
			{
				subContent_S = value;
				OnPropertyChanged("SubContent_S");
			}
		}

		private string subContent_F = string.Empty;
		public string SubContent_F
		{
			get { return subContent_F; }
			set
			{
				subContent_F = value;
				OnPropertyChanged("SubContent_F");
			}
		}


		private Visibility isErrorListVisibility = Visibility.Collapsed;
		public Visibility IsErrorListVisibility
		{
			get { return isErrorListVisibility; }
			set
			{
				isErrorListVisibility = value;
				OnPropertyChanged("MainContent");
			}
		}

		public ICommand CloseCommand
		{
			get;
			private set;
		}

		public ICommand ItemClickedCommand
		{
			get;
			private set;
		}

		#endregion //Properties

		#region Constructors

		/// <summary>
		/// The texts are filled in before DataContext is set, so the bindings read the finished
		/// values when they first attach.
		/// </summary>
		public ActionResultDialog(Job job, bool isOldDrive = false)
		{
			InitializeComponent();
            this.isOldDrive = isOldDrive;

			CloseCommand = new DelegateCommand(OnClose, CanExcute);
			ItemClickedCommand = new DelegateCommand<object>(OnItemClicked, CanExcute);

			Owner = Application.Current.MainWindow;

			this.Job = job;

			SetUIInfo();

			DataContext = this;
		}

		#endregion

		#region Mothods

		void SetUIInfo()
		{
			// With no job or no error object, every text stays empty and the error list stays
			// collapsed.
			if (job == null || job.Error == null)
				return;

			// The list is shown only when there are failed files and the code is not None; for
			// example, three failed files with ErrorCode.None keep it collapsed.
			if (Job.Error.FailedFileList.Count == 0)
			{
				this.IsErrorListVisibility = Visibility.Collapsed;
			}
			else
			{
				if (job.Error.ErrorCode != Error.ErrorCode.None)
				{
					this.IsErrorListVisibility = Visibility.Visible;
				}
				else
				{
					this.IsErrorListVisibility = Visibility.Collapsed;
				}
			}

			// None gives the finished title, Cancelled gives the aborted title, and any other
			// code, PartialSuccess included, gives the failed title, each with [JOB_NAME] replaced
			// by the job name.
			if (job.Error.ErrorCode == Error.ErrorCode.None)
			{
				ResultTitle = Utilities.Common.ResourceProvider.LoadString("IDS_JOB_FINISHED_WITHNAME").Replace("[JOB_NAME]", job.JobName);
			}
			else if (job.Error.ErrorCode == Error.ErrorCode.Cancelled)
			{
				ResultTitle = Utilities.Common.ResourceProvider.LoadString("IDS_JOB_ABORTED_WITHNAME").Replace("[JOB_NAME]", job.JobName);
			}
			else
			{
				ResultTitle = Utilities.Common.ResourceProvider.LoadString("IDS_JOB_FAILED_WITHNAME").Replace("[JOB_NAME]", job.JobName);
			}

			// Any other job type keeps the title and leaves MainContent empty.
			switch (job.Type)
			{
				case JobType.Backup:
					SetBackupUIInfo();
					break;
				case JobType.Restore:
					SetRestoreUIInfo();
					break;
				case JobType.Sync:
					SetSyncUIInfo();
					break;
			}

			// Only non-None codes are reported, sent as their integer value.
			if (job.Error.ErrorCode != Error.ErrorCode.None)
				Utilities.Common.AnalyticsHelper.TrackErrorEvent("Application", "Error%20Displayed", (int)job.Error.ErrorCode);
            
		}

		/// <summary>
		/// Rebuilds the title for restore jobs, which overwrites the one SetUIInfo set, and fills
		/// the main and sub texts from the error code and status counts.
		/// </summary>
		void SetRestoreUIInfo()
		{
			string template = string.Empty;

			string jobName = job.JobName;
			if (Job.Type == JobType.Restore)
			{
				RestoreJob restoreJob = Job as RestoreJob;
				// The as-cast keeps the plain job name when Job is not a RestoreJob; online-drive
				// restores show a fixed resource name instead.
				if (restoreJob != null && restoreJob.JobTarget == JobTarget.OnlineDrive)
				{
					jobName = Utilities.Common.ResourceProvider.LoadString("IDS_BACKUP_ONLINE_COPY");
				}
			}

			if (job.Error.ErrorCode == Error.ErrorCode.None)
			{
				ResultTitle = Utilities.Common.ResourceProvider.LoadString("IDS_JOB_FINISHED_WITHNAME").Replace("[JOB_NAME]", jobName);
			}
			else if (job.Error.ErrorCode == Error.ErrorCode.Cancelled)
			{
				ResultTitle = Utilities.Common.ResourceProvider.LoadString("IDS_JOB_ABORTED_WITHNAME").Replace("[JOB_NAME]", jobName);

			}
			else
			{
				ResultTitle = Utilities.Common.ResourceProvider.LoadString("IDS_JOB_FAILED_WITHNAME").Replace("[JOB_NAME]", jobName);
			}


			if (job.Error.ErrorCode == Error.ErrorCode.None)
			{
                if (!isOldDrive)
                {
                    if (job.JobStatus.SucceededCount == 1)
                        template = Utilities.Common.ResourceProvider.LoadString("IDS_ACTION_RESTORE_RESULT_SUCCESSFULLY");
                    else
                        template = Utilities.Common.ResourceProvider.LoadString("IDS_ACTION_RESTORE_RESULT_SUCCESSFULLY");
                    // For example, 5 succeeded files give "5 " followed by the plural file string,
                    // and the size comes from ToFileSize on SucceededSize.
                    string count = String.Format("{0} {1}", job.JobStatus.SucceededCount, Utilities.Common.Utility.GetSingularOrPluralString(job.JobStatus.SucceededCount, "IDS_1_FILE", "IDS_N_FILES"));
                    string size = job.JobStatus.SucceededSize.ToFileSize();

                    MainContent = template.Replace("[FILE_COUNT]", count).Replace("[FILE_SIZE]", size);
                }
                else
                {
                    this.MainContent = this.ResultTitle;
                }
			}
			else if (job.Error.ErrorCode == Error.ErrorCode.Cancelled)
			{
				MainContent = ComposeMainContent();
			}
			else
			{
				// PartialSuccess uses a fixed message and never calls ComposeMainContent, so
				// ErrorCodeMessage keeps its previous value on that path.
				if (job.Error.ErrorCode == Error.ErrorCode.PartialSuccess)
					MainContent = Utilities.Common.ResourceProvider.LoadString("IDS_RESTORE_PARTIALLY_COMPLETED");
				else
					MainContent = ComposeMainContent();

                if (!isOldDrive)
                {
                    // The success line is written only if something succeeded and the failure line
                    // only if failed files exist, so a restore with zero successes leaves
                    // SubContent_S empty.
                    if (job.JobStatus.SucceededCount > 0)
                    {
                        if (job.JobStatus.SucceededCount == 1)
                            template = Utilities.Common.ResourceProvider.LoadString("IDS_ACTION_RESTORE_RESULT_FAILED_SUB1_SINGLE");
                        else
                            template = Utilities.Common.ResourceProvider.LoadString("IDS_ACTION_RESTORE_RESULT_FAILED_SUB1");
                        // Unlike the success path, the count here is the bare number with no file
                        // noun appended.
                        string count = string.Format("{0}", job.JobStatus.SucceededCount);
                        string size = job.JobStatus.SucceededSize.ToFileSize();
                        SubContent_S = template.Replace("[FILE_COUNT_SUCCESS]", count).Replace("[FILE_SIZE]", size);
                    }

                    if (job.Error.FailedFileList.Count > 0)
                    {
                        if (job.Error.FailedFileList.Count == 1)
                            template = Utilities.Common.ResourceProvider.LoadString("IDS_ACTION_RESTORE_RESULT_FAILED_SUB2_SINGLE");
                        else
                            template = Utilities.Common.ResourceProvider.LoadString("IDS_ACTION_RESTORE_RESULT_FAILED_SUB2");
                        string count = string.Format("{0}", job.Error.FailedFileList.Count);
                        SubContent_F = template.Replace("[FILE_COUNT_FAIL]", count);
                    }
                }
			}

			SetMainContent();

		}

		void SetBackupUIInfo()
		{
			// Backup results show only the extension message and the error-code line set by
			// ComposeMainContent.
			MainContent = ComposeMainContent();

			SetMainContent();
		}

		void SetSyncUIInfo()
		{
			// Sync results are built the same way as backup results.
			MainContent = ComposeMainContent();

			SetMainContent();
		}

		#endregion

		#region OnClick Functions

		/// <summary>
		/// Does nothing for a null job or for a restore whose target is the online drive; otherwise
		/// the parameter is passed on to open its file location.
		/// </summary>
		private void OnItemClicked(object parameter)
		{
			if (Job == null)
				return;

			if (job.Type == JobType.Restore)
			{
				if ((Job as RestoreJob).JobTarget == JobTarget.OnlineDrive) { return; }
			}

			OnOpenFileLocation(parameter);
		}


		private void OnOpenClouldUrl(string onlineUserMail)
		{
			// The second argument is true only when a user is signed in and that user's email
			// equals onlineUserMail.
			string url = CloudHelper.GetShortenerUrl(CloudHelper.ShortenerUrlKeyword.OPEN_CLOUD_LINK,
																	DataManager.MyCloudInstance.IsSignedIn && DataManager.MyCloudInstance.User != null && DataManager.MyCloudInstance.User.Email == onlineUserMail);
			if (string.IsNullOrEmpty(url))
				return;

			string userEmail = onlineUserMail;
			if (!string.IsNullOrEmpty(userEmail))
			{
				// A non-empty email is appended as a query parameter after being escaped with
				// Uri.EscapeDataString.
				url += "?email=";
				url += Uri.EscapeDataString(userEmail);
			}
			LogHelper.UILogger.DebugFormat("Open url: {0}", url);
			Utilities.Common.Utility.OnStartProcess(url);
		}

		void OnOpenFileLocation(object parameter)
		{
			// The parameter must be an Error.FailedFile; an empty or null path does nothing.
			string file_path = ((Error.FailedFile)parameter).FilePath;

			if (string.IsNullOrEmpty(file_path))
				return;

			try
			{
				Utilities.Common.ShowSelectedInExplorer.FileOrFolder(file_path);
			}
			catch (Exception e)
			{
				// If selecting the item fails for any reason, the error is logged and explorer.exe
				// is launched with the path as its argument.
				LogHelper.UILogger.Debug("Failed", e);
				Utilities.WindowsAPI.ShellAPI.ShellExecute(IntPtr.Zero,
				 "open", "explorer.exe", file_path, "", Utilities.WindowsAPI.ShellAPI.ShowCommands.NORMAL);
			}
		}
        #endregion

        #region Common Functions

		/// <summary>
		/// Returns the error's ExtensionMessage unchanged; its side effect is setting
		/// ErrorCodeMessage, for example by formatting code value 12 into IDS_ERRORCODE_FORMAT.
		/// </summary>
		string ComposeMainContent()
		{
			string errorMessage = job.Error.ExtensionMessage;
            try
            {
                if (job.Error.ErrorCode != Error.ErrorCode.None)
                {
                    ErrorCodeMessage = string.Format(Utilities.Common.ResourceProvider.LoadString("IDS_ERRORCODE_FORMAT"), (int)job.Error.ErrorCode);
                }
                else
                {
                    ErrorCodeMessage = string.Empty;
                }
            }
            catch { }

			return errorMessage;
		}

		void SetMainContent()
		{
           
		}
		#endregion

		#region Binding Properties
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Listeners are called synchronously, and the null check skips raising the event when none
		/// are attached.
		/// </summary>
		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion //Binding Properties
	}
}
