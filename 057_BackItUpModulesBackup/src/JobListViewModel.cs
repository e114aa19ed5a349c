/*
 * View model behind the backup job list. Loaded rebuilds one item view model per job from the
 * sorted job list and subscribes to date events; Unloaded unloads and disposes every item, clears
 * the list and unsubscribes. Each command takes the clicked item view model as its parameter and
 * acts on its BackupJob through DataManager.UIJobManagerInstance, and all of them share one
 * CanExcute predicate. Deleting a job runs off the UI thread with IsWaiting raised, then removes
 * the item, reassigns the default job if needed and publishes UIJobStatusChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AdvrCntrProxy;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Extensions;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.Navigation;
using BackItUp.Modules.Backup.Model;
using BackItUp.NLogger;
using BIUCore;
using BIUCore.Models;
using BIUCore.Event;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using CoreError = BIUCore.Error;
using System.Runtime.Remoting;
using System.Windows.Controls;
using ZennoRo;
using BIUCore.BackupAndRestore;
using BIUCore.Cloud;
using Utilities.Common;
using System.Drawing.Imaging;
using System.Windows.Media.Effects;
using BackItUp.Theme.CustomControl;
using BIUCore.Cloud.Model;

namespace BackItUp.Modules.Backup
{
	/// <summary>
	///  BackItUp job list view model.
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class JobListViewModel : ViewModelBase, IViewInfo, INavigationAware
	{
		private readonly BackItUpCommandsProxy commandProxy;

		/// <summary>
		/// Set by MEF property injection after construction; InitBackupJobList hands it to every
		/// item view model.
		/// </summary>
		[Import]
		public IRegionManager RegionManager { get; set; }

		public IEventAggregator EventAggregator { get; set; }

		#region CLR property and event definitions

		#region Command

		/// <summary>
		/// Create backup job command.
		/// </summary>
		public ICommand CreateBackupJobCommand { get; private set; }

		/// <summary>
		/// restore command.
		/// </summary>
		public ICommand RestoreCommand { get; private set; }

		/// <summary>
		/// Set default command.
		/// </summary>
		public ICommand SetDefaultCommand { get; private set; }

		/// <summary>
		/// Open files location command.
		/// </summary>
		public ICommand OpenFilesLocationCommand { get; private set; }

		/// <summary>
		/// Delete job command.
		/// </summary>
		public ICommand DeleteJobCommand { get; private set; }

		/// <summary>
		/// Toggle job status command.
		/// </summary>
		public ICommand ToggleStatusCommand { get; private set; }

		public ICommand ShowErrorCommand { get; private set; }


		#endregion

		#region Property

		/// <summary>
		/// Whether the job list is waiting loaded.
		/// </summary>
		private bool _isWaiting = false;
		public bool IsWaiting
		{
			get { return _isWaiting; }
			private set
			{
				// Raises a change notification only when the value actually changes.
				if(_isWaiting != value)
				{
					_isWaiting = value;
					RaisePropertyChanged("IsWaiting");
				}
			}
		}

		private ObservableCollection<BackupJobListItemViewModel> _backupJobListItemList = new ObservableCollection<BackupJobListItemViewModel>();
		/// <summary>
		/// All backup job item view model list.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<BackupJobListItemViewModel> BackupJobListItemList
		{
			get { return _backupJobListItemList; }
			set
			{
				// Replacing the collection notifies bindings, whereas InitBackupJobList clears and
				// refills the existing instance.
				_backupJobListItemList = value;
				RaisePropertyChanged("BackupJobListItemList");
			}
		}

		#endregion

		#endregion

		[ImportingConstructor]
		public JobListViewModel(IEventAggregator eventAggregator,
			BackItUpCommandsProxy commandProxy)
		{
			if(eventAggregator == null)
				throw new ArgumentNullException("eventAggregator");
			if(commandProxy == null)
				throw new ArgumentNullException("commandProxy");

			this.commandProxy = commandProxy;

			this.EventAggregator = eventAggregator;

			// Every command shares the same CanExcute predicate, so all of them are enabled or
			// disabled together.
			this.CreateBackupJobCommand = new DelegateCommand<object>(OnCreateBackupJob, this.CanExcute);
			this.RestoreCommand = new DelegateCommand<object>(OnRestore, this.CanExcute);
			this.SetDefaultCommand = new DelegateCommand<object>(OnSetDefault, this.CanExcute);
			this.OpenFilesLocationCommand = new DelegateCommand<object>(OnOpenFilesLocation, this.CanExcute);
			this.DeleteJobCommand = new DelegateCommand<object>(OnDeleteJob, this.CanExcute);
			this.ToggleStatusCommand = new DelegateCommand<object>(OnToggleStatus, this.CanExcute);
			this.ShowErrorCommand = new DelegateCommand<object>(OnShowError, this.CanExcute);
		}

		/// <summary>
		/// Raised when job list control loaded.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void Loaded(object sender, RoutedEventArgs e)
		{
			// Do default load event - load parameters, navigate, and so on.
			base.Loaded(sender, e);

			// Announces this view model as the current view to other subscribers.
			EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);

			// The UserControl may be recreated by caller.
			InitBackupJobList();

			// Subscribed on every Loaded and removed in Unloaded, keeping one subscription per
			// loaded view.
			DateEvent.SharedInstance.addEventHandler(this.DateEventHandler);
		}

		/// <summary>
		/// Raised when job list control unloaded.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void Unloaded(object sender, RoutedEventArgs e)
		{
			// Do default unload event.
			base.Unloaded(sender, e);

			// Each item is unloaded and then disposed before the list is cleared.
			foreach(BackupJobListItemViewModel item in this.BackupJobListItemList)
			{
				item.Unloaded(sender, e);
				item.Dispose();
			}
			this.BackupJobListItemList.Clear();

			DateEvent.SharedInstance.removeEventHandler(this.DateEventHandler);
		}

		#region Private methods

		private void InitBackupJobList()
		{
			// Clearing first keeps repeated loads of a recreated control from adding duplicate
			// items.
			this.BackupJobListItemList.Clear();

			foreach(BackupJob job in DataManager.UIJobManagerInstance.SortedBackupJobList)
			{
				var vm = new BackupJobListItemViewModel(job, this.EventAggregator);
				vm.RegionManager = this.RegionManager;
				this.BackupJobListItemList.Add(vm);
			}
		}

		private void OnCreateBackupJob(object parameter)
		{
			var region = this.RegionManager.Regions["MainRegion"];
			// Add backup sources view and register the create job name.
			ViewController.Instance.AddView("MainRegion", "BackupSourcesView", typeof(BackupSourcesView));

			// Navigate parameter
			Uri uri = new Uri("BackupSourcesView", UriKind.Relative);
			NavigationParameters navigationParameters = new NavigationParameters();
			BackupNaviInfo naviInfo = new BackupNaviInfo();

			naviInfo.IsCreateNew = true;
			// Original and temp jobs are two separate new backup jobs.
			naviInfo.OriginalJob = BIUCore.Models.Job.CreateNewJob(JobType.BACKUP) as BIUCore.Models.BackupJob;
			naviInfo.TempJob = BIUCore.Models.Job.CreateNewJob(JobType.BACKUP) as BIUCore.Models.BackupJob;
			navigationParameters.Add(StringConstant.PARAM_KEY_BACKUP_JOBUTILITY, naviInfo);

			// Navigate to backup sources view.
			// Call backup source viewModel.OnNavigatedTo.
			region.RequestNavigate(uri, navigationParameters);
		}

		private void OnRestore(object obj)
		{
			BackupJob bkJob = (obj as BackupJobListItemViewModel).BackupJob;
			// Restore opens the restore sources view with no restore point chosen (null).
			if(bkJob == null)
			{
				return;
			}

			// Doesn't support the specified job restore point, redirect to next step.
			ViewController.Instance.GotoRestoreSourcesView(bkJob, null);
		}

		private void OnSetDefault(object obj)
		{
			BackupJob bkJob = (obj as BackupJobListItemViewModel).BackupJob;
			if(bkJob == null)
			{
				return;
			}
			DataManager.UIJobManagerInstance.SetDefaultBackupJob(bkJob);

			// Rebuilds the list so every item reflects the new default before the status event is
			// published.
			this.InitBackupJobList();

			var evt = new UIJobStatusChangedEvent
			{
				Job = bkJob
			};
			EventAggregator.GetEvent<UIJobStatusChangedEvent>().Publish(evt);
		}

		private void OnOpenFilesLocation(object obj)
		{
			BackupJob bkJob = (obj as BackupJobListItemViewModel).BackupJob;
			if(bkJob == null)
			{
				return;
			}
			string shortUrl = string.Empty;
			// Only online jobs get a URL; for other targets shortUrl stays empty and the method
			// returns below. The flag passed is true only when the signed-in user's email matches
			// the job's.
			if(bkJob.JobTarget == JobTarget.Online)
			{
				shortUrl = CloudHelper.GetShortenerUrl(CloudHelper.ShortenerUrlKeyword.MyFiles,
													   (DataManager.MyCloudInstance.IsSignedIn
													   && DataManager.MyCloudInstance.User != null
													   && DataManager.MyCloudInstance.User.Email == bkJob.Option.OnlineUserEmail));
			}
			if(string.IsNullOrEmpty(shortUrl))
			{
				return;
			}
			var email = bkJob.Option.OnlineUserEmail;
			if(!string.IsNullOrEmpty(email))
			{
				// The job's email is escaped as a query value, e.g. "user+1" is appended as
				// "?email=user%2B1".
				shortUrl += "?email=";
				shortUrl += Uri.EscapeDataString(email);
			}

			// Open the url of files location.
			LogHelper.UILogger.DebugFormat("Open url: {0}", shortUrl);
			Utility.OnStartProcess(shortUrl);
		}

		private void OnDeleteJob(object obj)
		{
			BackupJobListItemViewModel item = (obj as BackupJobListItemViewModel);
			BackupJob bkJob = item.BackupJob;

			bool isKeepBackups = true;
			// isKeepBackups starts true and only the dialog can turn it off; anything but an
			// explicit yes cancels.
			bool? actionResult = ShowDeleteJobTaskDialog(bkJob, out isKeepBackups);

			// Yes to continue deleting backup job.
			if(actionResult != true)
			{
				return;
			}

			this.IsWaiting = true;
			// Captured by both handlers: set on the worker thread and read in the completion
			// handler, which runs after DoWork has finished.
			bool jobDeleted = false;
			BackgroundWorker worker = new BackgroundWorker();

			// DoWork: execute in the background thread
			worker.DoWork += (s, e) =>
			{
				// Restore points are removed only after the job itself is deleted, and backup data
				// only when the user chose not to keep it.
				if(DataManager.UIJobManagerInstance.DeleteBackupJob(bkJob) == CoreError.ErrorCode.ERR_SUCCESS)
				{
					jobDeleted = true;
					DataManager.RestorePointManager.DeleteAllRestorePoint(bkJob);
					if(!isKeepBackups)
					{
						DataManager.RestorePointManager.DeleteBackUpData(bkJob);
					}
				}
			};

			// when completed, execute in original thread
			worker.RunWorkerCompleted += (s, e) =>
			{
				// The item leaves the list only when the job itself was deleted in the background.
				if(jobDeleted)
				{
					this.OnAfterJobDeleted(item);
				}
				this.IsWaiting = false;
				// Notifies bindings of the list even when the delete failed.
				this.RaisePropertyChanged("BackupJobListItemList");
			};

			// start work
			worker.RunWorkerAsync();
		}

		private void OnToggleStatus(object obj)
		{
			BackupJobListItemViewModel item = (obj as BackupJobListItemViewModel);
			if(item == null)
			{
				return;
			}

			BackupJob bkJob = item.BackupJob;
			if(bkJob == null)
			{
				return;
			}

			// Flips the job between active and inactive based on its current state.
			if(bkJob.IsActived)
			{
				DataManager.UIJobManagerInstance.DeactiveJob(bkJob);
			}
			else
			{
				DataManager.UIJobManagerInstance.ActiveJob(bkJob);
			}
		}

		private void OnShowError(object obj)
		{
			BackupJobListItemViewModel item = (obj as BackupJobListItemViewModel);
			if(item == null)
			{
				return;
			}

			BackupJob bkJob = item.BackupJob;
			if(bkJob == null)
			{
				return;
			}
			// prompt for moving to backup user interaction center and choose original processing
			if(bkJob.HandleSpecialError())
			{
				// A true result means the special error was handled here and the generic dialog is
				// skipped.
				return;
			}

			ActionResultDialog e = new ActionResultDialog(bkJob);
			e.ShowDialog();
		}

		/// <summary>
		/// Throws on a null job; isKeepBackups comes back true unless the dialog overload with the
		/// verify tag changes it.
		/// </summary>
		public static bool? ShowDeleteJobTaskDialog(BackupJob jobData, out bool isKeepBackups)
		{
			if(jobData == null)
			{
				throw new ArgumentNullException("Can't be null for ShowDeleteJobTaskDialog");
			}
			// True only for WebDAV and Online targets.
			bool needShowCheckBox = jobData.JobTarget == JobTarget.WebDAV || jobData.JobTarget == JobTarget.Online;
			int dialogFlag = 1;
			const int verifyBtnTag = 2;
			string title = ResourceProvider.LoadString("IDS_CONFIRM_PLEASE");
			string message = string.Empty;

			message = ResourceProvider.LoadString("IDS_DELETEJOB_DESCRIPTION") + "\r\n\r\n" + ResourceProvider.LoadString("IDS_DELETEJOB_HEADING");

			string btnNameYes = ResourceProvider.LoadString("IDS_DELETEJOB_YES");
			string btnNameNo = ResourceProvider.LoadString("IDS_DELETEJOB_NO");
			bool? actionResult = null;
			isKeepBackups = true;
			if(dialogFlag != 0 && !needShowCheckBox)
			{
				// This overload takes the verify tag and reports isKeepBackups through its out
				// parameter.
				actionResult = BackItUp.Theme.TaskDialogHelper.ShowTaskDialog(title, message, btnNameYes, btnNameNo, string.Empty, verifyBtnTag, true, out isKeepBackups);
			}
			else
			{
				actionResult = BackItUp.Theme.TaskDialogHelper.ShowTaskDialog(title, message, btnNameYes, btnNameNo, string.Empty);
			}
			return actionResult;
		}

		private void OnAfterJobDeleted(BackupJobListItemViewModel e)
		{
			// refresh job list

			if(Application.Current == null)
			{
				return;
			}

			if(!Application.Current.Dispatcher.CheckAccess())
			{
				// Re-enters itself on the dispatcher thread, since the collection bound to the UI
				// must be changed there.
				Application.Current.Dispatcher.Invoke(new Action<BackupJobListItemViewModel>(this.OnAfterJobDeleted), e);
				return;
			}

			this.BackupJobListItemList.Remove(e);

			// When the deleted job was the default, the first remaining item becomes the default;
			// an empty list sets it to null.
			if(e.BackupJob != null && e.BackupJob == DataManager.UIJobManagerInstance.DefaultBackupJob)
			{
				if(this.BackupJobListItemList.Count > 0)
				{
					// Set first as default backup job.
					BackupJobListItemViewModel vm = this.BackupJobListItemList.First();
					if(vm != null
						&& vm.BackupJob != null)
					{
						BackupJob targetJob = vm.BackupJob;
						DataManager.UIJobManagerInstance.SetDefaultBackupJob(targetJob);
					}
				}
				else
				{
					DataManager.UIJobManagerInstance.SetDefaultBackupJob(null);
				}
			}

			// UI view update.
			var evt = new UIJobStatusChangedEvent
			{
				Job = DataManager.UIJobManagerInstance.DefaultBackupJob
			};
			// Publishes the default job as it stands after the deletion, which may be null.
			EventAggregator.GetEvent<UIJobStatusChangedEvent>().Publish(evt);
		}

		private void DateEventHandler(object sender, EventArgs e)
		{
			LogHelper.UILogger.Debug("DateEventHandler");
			// Only DateEventArgs trigger a status refresh of every job; other argument types are
			// ignored.
			if(e is DateEventArgs)
			{
				foreach(var bkJob in DataManager.UIJobManagerInstance.SortedBackupJobList)
				{
					bkJob.JobStatus.RefreshState();
				}
			}
		}
		#endregion

		#region IViewInfo interface implementation

		/// <summary>
		/// View name.
		/// </summary>
		public string ViewName
		{
			get { return "JobListView"; }
		}

		/// <summary>
		/// View description.
		/// </summary>
		public string ViewDescripton
		{
			get
			{
				return ResourceProvider.LoadString("IDS_CREATE_BACKUP_PLAN");
			}
		}

		/// <summary>
		/// Icon image source.
		/// </summary>
		public ImageSource Icon
		{
			get { return null; }
		}
		#endregion

		#region INavigationAware Members

		public bool IsNavigationTarget(NavigationContext navigationContext)
		{
			// Always true, so Prism reuses this existing instance for navigation to this view.
			return true;
		}

		/// <summary>
		/// Current Navigation from,Will do someting for current view.
		/// </summary>
		public void OnNavigatedFrom(NavigationContext navigationContext)
		{
		}

		/// <summary>
		/// Current Navigation TO,Will do someting for current view.
		/// </summary>
		public void OnNavigatedTo(NavigationContext navigationContext)
		{
		}

		#endregion
	}
}
