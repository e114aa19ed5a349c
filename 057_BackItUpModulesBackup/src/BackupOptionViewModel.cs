/*
 * Provides the backup wizard step where the user picks a schedule (manual, monthly, weekly, daily,
 * and, depending on the target, continuous or USB-connected) and the compression and encryption
 * options for a job. All job state lives in a BackupNaviInfo taken from the navigation parameters
 * stored in OnNavigatedTo. Loaded adjusts the schedule choices to the target, sanitises the
 * temporary job and copies it into the bound properties. As the user edits, the setters keep the
 * checked presentation items, the license-limit flags and the forward button in step. Going back
 * or forward first writes the properties back into the temporary job with SaveData. Forward then
 * either routes to the upgrade view when a paid feature is chosen without a license, or copies the
 * temporary job into the original one and saves and starts it on a background delegate before
 * returning to the home view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.Limitation;
using BackItUp.Infrastructure.Models;
using BackItUp.Infrastructure.Navigation;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.NLogger;
using BackItUp.Theme;
using BIUCore;
using BIUCore.Cloud;
using BIUCore.Models;
using DeviceManage.Helper;
using DeviceManage.IntegratedModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Utilities.Common;
using Utilities.Extensions;

namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// Exported through MEF with a NonShared creation policy, so each import gets its own instance.
    /// The constructor subscribes to cloud notifications, and only Cleanup() removes that
    /// subscription.
    /// </summary>
    [Export]
	[System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
	public class BackupOptionViewModel : ViewModelBase, IViewInfo, IEllemexGuideTracking, INavigationAware, INavigationExtension, ICleanup
	{
		/// <summary>
		/// Journal captured in OnNavigatedTo; while it is still null, OnGoBack logs an error and
		/// does not navigate.
		/// </summary>
		private IRegionNavigationJournal navigationJournal;

		private bool _isShowUpgrade = true;

		private JobScheduleType _selectedScheduleType = JobScheduleType.MANUALLY;

		private WeekOfMonth _selectedMonthlyType = WeekOfMonth.FISRT;

		private DayOfWeek _selectedWeeklyType = DayOfWeek.Monday;

		private int _selectDay = 1;

		private string _backupName = string.Empty;

		/// <summary>
		/// Written by SaveAndStartBackup on the worker delegate and read afterwards by
		/// ShowErrorDialog to decide whether a dialog is shown.
		/// </summary>
		private BackupOptionViewModel.StartJobError startJobError;

		private bool _isNewJob;

		/// <summary>
		/// Explicit run request; RunNowPlease also reports true without it for new jobs and for
		/// manual or continuous schedules.
		/// </summary>
		private bool _runNowPlease;

		private bool _isUseDayInMonthly;

		/// <summary>
		/// Backing field of IsNameReadOnly.
		/// </summary>
		private bool _canEditName;

		private bool _IsJobNameFocused;

		private bool _isUseWeekDayInMonthly = true;

		/// <summary>
		/// Time of day shown in the time picker; SaveData uses only its hours and minutes when it
		/// builds the start time.
		/// </summary>
		public TimeSpan _dailyTime;

		private BackupOptionViewModel.CompressionTypes _selectCompressionType;

		private bool _isEncryption = false;

		private string _password;

		private string _passwordVerify;

		private bool _isEnableCompression = true;

		private bool _isEnableEncryption;

		/// <summary>
		/// Set to true by MyCloud_Notify whenever a cloud notification arrives; nothing in this
		/// class resets it.
		/// </summary>
		private bool isCloudAccountChanged;

		private bool _isShowOptions = false;

		private bool isStartBackup;

		/// <summary>
		/// Cached variant number; -1 means IsEnabledProOverlayByVariant has not fetched it yet.
		/// </summary>
		private int variant = -1;

		/// <summary>
		/// Rebuilt by UpdateFromBackupJobData and holds at most the one device behind a
		/// removable-disk target path.
		/// </summary>
		private ObservableCollection<LogicalDiskDevice> removableDisks = new ObservableCollection<LogicalDiskDevice>();

		private int monitoredDeviceIndex;

		/// <summary>
		/// Copied from BackupNaviInfo.IsCreateNew in Loaded and read only by ViewDescripton.
		/// </summary>
		private bool _isCreateNew;

		private string navigationBarMainContent = string.Empty;

		private bool isLoadingStatusBarData;

		private bool canGoBack;

		/// <summary>
		/// Starts true and is recomputed by OnNavigatedTo, the password setters, the
		/// IsLicenseLimited getter and the forward command.
		/// </summary>
		private bool canGoForward = true;

		/// <summary>
		/// Guards Cleanup(bool) so the unsubscribe and the flag update run at most once.
		/// </summary>
		private bool _alreadyDisposed;

		[Import]
		public IRegionManager RegionManager
		{
			get;
			set;
		}

		/// <summary>
		/// Set from the constructor argument, not imported; Loaded uses it to publish
		/// CurrentViewUpdatedEvent.
		/// </summary>
		public IEventAggregator EventAggregator
		{
			get;
			set;
		}

		public ICommand GoBackCommand
		{
			get;
			private set;
		}

		public ICommand GoForwardCommand
		{
			get;
			private set;
		}

		public ICommand CheckedChangedCommand
		{
			get;
			private set;
		}

		public ICommand CompressionCheckedChangedCommand
		{
			get;
			private set;
		}

		public ICommand EncryptionCheckedChangedCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// Also raises RunNowPlease because that getter reads IsNewJob.
		/// </summary>
		public bool IsNewJob
		{
			get
			{
				return this._isNewJob;
			}
			set
			{
				this._isNewJob = value;
				RaisePropertyChanged("IsNewJob");
				RaisePropertyChanged("RunNowPlease");
			}
		}

		/// <summary>
		/// The getter ORs three sources, so setting false has no visible effect for a new job or
		/// for a manual or continuous schedule. For example, an edited weekly job with the flag
		/// unset reads false.
		/// </summary>
		public bool RunNowPlease
		{
			get
			{
				return this._runNowPlease || this.IsNewJob || (this.SelectedScheduleType == JobScheduleType.MANUALLY || this.SelectedScheduleType == JobScheduleType.CONTINOUS);
			}
			set
			{
				this._runNowPlease = value;
				RaisePropertyChanged("RunNowPlease");
			}
		}

		/// <summary>
		/// Returns null when the name is acceptable. The name is trimmed first, so a name of only
		/// spaces counts as empty. A name that passes the empty check is then tested for invalid
		/// characters, and the listed characters only go into the message text.
		/// </summary>
		public string BackupNameErrorMessage
		{
			get
			{
				string trimmedName = (this.BackupName != null) ? this.BackupName.Trim() : null;
				if (string.IsNullOrEmpty(trimmedName))
				{
					return ResourceProvider.LoadString("IDS_JOB_NAME_EMPTY");
				}
				if (Utilities.Common.Utility.ContainsInvalidCharacters(trimmedName))
				{
					return string.Format(ResourceProvider.LoadString("IDS_BACKUP_NAME_INVALID_CHARACTER"), "\\, /, :, *, ?, \", <, >, |, $, .");
				}
				return null;
			}
		}

		public bool IsShowContiousDetails
		{
			get
			{
				return JobScheduleType.CONTINOUS == this.SelectedScheduleType;
			}
		}

		public bool IsShowManuallyDetails
		{
			get
			{
				return JobScheduleType.MANUALLY == this.SelectedScheduleType;
			}
		}

		public bool IsShowUpgrade
		{
			get
			{
				return this._isShowUpgrade;
			}
			set
			{
				if (this._isShowUpgrade != value)
				{
					this._isShowUpgrade = value;
					RaisePropertyChanged("IsShowUpgrade");
				}
			}
		}

		public ObservableCollection<PresentationSourceItem> ScheduleItems
		{
			get;
			private set;
		}

		public ObservableCollection<PresentationSourceItem> MonthlyTypeItems
		{
			get;
			private set;
		}

		public ObservableCollection<PresentationSourceItem> WeeklyTypeItems
		{
			get;
			private set;
		}

		public ObservableCollection<PresentationSourceItem> DayItems
		{
			get;
			private set;
		}

		/// <summary>
		/// The setter is private and is reached through CheckedChangedCommand and
		/// UpdateFromBackupJobData. It looks up the matching item in ScheduleItems and does nothing
		/// if this target does not offer that schedule, so RefreshPresentationSourceItems must run
		/// before a continuous or USB-connected value is assigned.
		/// </summary>
		public JobScheduleType SelectedScheduleType
		{
			get
			{
				return this._selectedScheduleType;
			}
			private set
			{
				PresentationSourceItem presentationSourceItem = this.ScheduleItems.FirstOrDefault((PresentationSourceItem o) => ((JobScheduleType)o.ID) == value);
				if (presentationSourceItem == null)
				{
					return;
				}
				// This branch handles a paid schedule without license permission. Once the view
				// has loaded, the user is asked to activate the license; before load, or when
				// activation returns false, the choice falls back to MANUALLY.
				if (!LimitationController.Instance.IsScheduleBackupAllowed && presentationSourceItem.IsProFeature)
				{
					bool flag = false;
					if (this.isLoaded)
					{
						// IsStartBackup is held true only for the duration of the license call.
						this.IsStartBackup = true;
						flag = LimitationController.Instance.ActivateLicenseLimitation(BIULimitationID.SCHEDULE);
						this.IsStartBackup = false;
					}
					if (!flag)
					{
						// The fallback checks the manual item, clears every other item and writes
						// MANUALLY into the temporary job too, so the stored job matches the UI.
						PresentationSourceItem presentationSourceItem2 = this.ScheduleItems.FirstOrDefault((PresentationSourceItem o) => ((JobScheduleType)o.ID) == JobScheduleType.MANUALLY);
						if (!presentationSourceItem2.IsNull())
						{
							presentationSourceItem2.IsChecked = true;
							this._selectedScheduleType = JobScheduleType.MANUALLY;
							this.ScheduleItems.Where((PresentationSourceItem o) => (JobScheduleType)o.ID != JobScheduleType.MANUALLY).ForEach(delegate(PresentationSourceItem o)
							{
								o.IsChecked = false;
							});
							BackupNaviInfo backupNaviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
							if (!backupNaviInfo.IsNull() && !backupNaviInfo.TempJob.IsNull() && !backupNaviInfo.TempJob.JobScheduleOption.IsNull())
							{
								backupNaviInfo.TempJob.JobScheduleOption.ScheduleType = JobScheduleType.MANUALLY;
							}
						}
					}
					else
					{
						presentationSourceItem.IsChecked = true;
						this._selectedScheduleType = value;
					}
				}
				else
				{
					presentationSourceItem.IsChecked = true;
					this._selectedScheduleType = value;
				}
				// Every dependent flag is re-raised because each is computed from
				// SelectedScheduleType and has no setter of its own.
				RaisePropertyChanged("SelectedScheduleType");
				RaisePropertyChanged("IsShowContiousDetails");
				RaisePropertyChanged("IsShowManuallyDetails");
				RaisePropertyChanged("IsChecked");
				RaisePropertyChanged("HasWeekNumber");
				RaisePropertyChanged("HasDayOfMonth");
				RaisePropertyChanged("HasDayOfWeek");
				RaisePropertyChanged("HasTimePicker");
				RaisePropertyChanged("HasUsbConnectedScheduleSelected");
				RaisePropertyChanged("IsShowUpgradeForSchedule");
				RaisePropertyChanged("IsLicenseLimited");
				RaisePropertyChanged("RunNowPlease");
				// Reports the screen state to the guide tracking helper; on the schedule pane,
				// ExtraMessage then carries the schedule name.
				EllemexGuideHelper.SendEllemexGuideTracking(this);
			}
		}

		public WeekOfMonth SelectedMonthlyType
		{
			get
			{
				return this._selectedMonthlyType;
			}
			set
			{
				this._selectedMonthlyType = value;
				RaisePropertyChanged("SelectedMonthlyType");
			}
		}

		public DayOfWeek SelectedWeeklyType
		{
			get
			{
				return this._selectedWeeklyType;
			}
			set
			{
				this._selectedWeeklyType = value;
				RaisePropertyChanged("SelectedWeeklyType");
			}
		}

		/// <summary>
		/// Holds 1 to 31, or -1 for the last day of the month.
		/// </summary>
		public int SelectDay
		{
			get
			{
				return this._selectDay;
			}
			set
			{
				this._selectDay = value;
				RaisePropertyChanged("SelectDay");
			}
		}

		/// <summary>
		/// IsUseDayInMonthly and IsUseWeekDayInMonthly are set as a pair by
		/// UpdateFromBackupJobData. SaveData tests IsUseDayInMonthly first, so it wins if both are
		/// true.
		/// </summary>
		public bool IsUseDayInMonthly
		{
			get
			{
				return this._isUseDayInMonthly;
			}
			set
			{
				if (this._isUseDayInMonthly != value)
				{
					this._isUseDayInMonthly = value;
					RaisePropertyChanged("IsUseDayInMonthly");
				}
			}
		}

		public string BackupName
		{
			get
			{
				return this._backupName;
			}
			set
			{
				if (this._backupName != value)
				{
					this._backupName = value;
					RaisePropertyChanged("BackupName");
					RaisePropertyChanged("BackupNameErrorMessage");
				}
				// Raised even when the name is unchanged. This re-runs the IsLicenseLimited getter
				// and with it the CanGoForward evaluation that rejects an empty or invalid name.
				RaisePropertyChanged("IsLicenseLimited");
			}
		}

		public bool IsNameReadOnly
		{
			get
			{
				return this._canEditName;
			}
			set
			{
				if (this._canEditName != value)
				{
					this._canEditName = value;
					RaisePropertyChanged("IsNameReadOnly");
				}
			}
		}

		public bool IsJobNameFocused
		{
			get
			{
				return this._IsJobNameFocused;
			}
			set
			{
				if (this._IsJobNameFocused != value)
				{
					this._IsJobNameFocused = value;
					RaisePropertyChanged("IsJobNameFocused");
				}
			}
		}

		public bool IsUseWeekDayInMonthly
		{
			get
			{
				return this._isUseWeekDayInMonthly;
			}
			set
			{
				if (this._isUseWeekDayInMonthly != value)
				{
					this._isUseWeekDayInMonthly = value;
					RaisePropertyChanged("IsUseWeekDayInMonthly");
				}
			}
		}

		/// <summary>
		/// The Has* flags choose the visible schedule controls. MONTHLY shows week number, day of
		/// month, day of week and time; WEEKLY shows day of week and time; DAILY shows the time
		/// only.
		/// </summary>
		public bool HasDayOfMonth
		{
			get
			{
				return this.SelectedScheduleType == JobScheduleType.MONTHLY;
			}
		}

		public bool HasWeekNumber
		{
			get
			{
				return this.SelectedScheduleType == JobScheduleType.MONTHLY;
			}
		}

		public bool HasDayOfWeek
		{
			get
			{
				return this.HasWeekNumber || this.SelectedScheduleType == JobScheduleType.WEEKLY;
			}
		}

		/// <summary>
		/// SaveData also uses this flag to decide whether DailyTime is merged into the start time.
		/// </summary>
		public bool HasTimePicker
		{
			get
			{
				return this.HasDayOfWeek || this.SelectedScheduleType == JobScheduleType.DAILY;
			}
		}

		public bool HasUsbConnectedScheduleSelected
		{
			get
			{
				return this.SelectedScheduleType == JobScheduleType.USBCONNECTED;
			}
		}

		public TimeSpan DailyTime
		{
			get
			{
				return this._dailyTime;
			}
			set
			{
				this._dailyTime = value;
				RaisePropertyChanged("DailyTime");
			}
		}

		public ObservableCollection<PresentationSourceItem> CompressionItems
		{
			get;
			private set;
		}

		public ObservableCollection<PresentationSourceItem> EncryptionItems
		{
			get;
			private set;
		}

		public BackupOptionViewModel.CompressionTypes SelectCompressionType
		{
			get
			{
				return this._selectCompressionType;
			}
			// Any assignment re-derives both enable flags from the job kind: new jobs may change
			// compression and encryption, edited jobs may not. UpdateFromBackupJobData relies on
			// this when it assigns the property its own value.
			set
			{
				this._selectCompressionType = value;
				if (this._isNewJob)
				{
					this.IsEnableCompression = true;
					this.IsEnableEncryption = true;
				}
				else
				{
					this.IsEnableCompression = false;
					this.IsEnableEncryption = false;
				}
				// Checks the item whose ID matches and unchecks the rest. CompressionItems holds
				// only None and High, so Normal checks no item.
				foreach (PresentationSourceItem item in this.CompressionItems)
				{
					item.IsChecked = (((BackupOptionViewModel.CompressionTypes)item.ID) == this.SelectCompressionType);
				}
				RaisePropertyChanged("SelectCompressionType");
				RaisePropertyChanged("IsShowUpgradeForOptions");
				RaisePropertyChanged("IsLicenseLimited");
				EllemexGuideHelper.SendEllemexGuideTracking(this);
			}
		}

		public bool IsEncryption
		{
			get
			{
				return this._isEncryption;
			}
			set
			{
				// Only a real change clears both password fields and re-syncs the two encryption
				// items, whose IDs are the booleans false and true.
				if (this._isEncryption != value)
				{
					this._isEncryption = value;
					this.Password = string.Empty;
					this.PasswordVerify = string.Empty;
					foreach (PresentationSourceItem item in this.EncryptionItems)
					{
						item.IsChecked = ((item.ID).Equals(this.IsEncryption));
					}
					RaisePropertyChanged("IsEncryption");
					RaisePropertyChanged("IsShowUpgradeForOptions");
					RaisePropertyChanged("IsLicenseLimited");
					RaisePropertyChanged("PasswordErrorMessage");
					EllemexGuideHelper.SendEllemexGuideTracking(this);
				}
			}
		}

		public string Password
		{
			get
			{
				return this._password;
			}
			set
			{
				if (this._password != value)
				{
					this._password = value;
					base.RaisePropertyChanged("Password");
					base.RaisePropertyChanged("PasswordErrorMessage");
					base.RaisePropertyChanged("IsLicenseLimited");
					// A newly invalid password disables forward. This setter never re-enables it;
					// that is left to PasswordVerify and the IsLicenseLimited getter.
					if (this.PasswordErrorMessage != null)
					{
						this.CanGoForward = false;
					}
				}
			}
		}

		public string PasswordVerify
		{
			get
			{
				return this._passwordVerify;
			}
			set
			{
				if (this._passwordVerify != value)
				{
					this._passwordVerify = value;
					base.RaisePropertyChanged("PasswordVerify");
					base.RaisePropertyChanged("PasswordErrorMessage");
					// Unlike Password, this setter sets CanGoForward both ways from the current
					// validation result.
					if (this.PasswordErrorMessage != null)
					{
						this.CanGoForward = false;
					}
					else
					{
						this.CanGoForward = true;
					}
				}
			}
		}

		/// <summary>
		/// Returns null unless encryption is both chosen and enabled. The checks run in order:
		/// empty, shorter than 8 characters, then mismatch. For example, "abc" yields the length
		/// message, while "abcdefgh" with verify "abcdefgx" yields the mismatch message.
		/// </summary>
		public string PasswordErrorMessage
		{
			get
			{
				if (!this.IsEncryption || !this.IsEnableEncryption)
				{
					return null;
				}
				if (String.IsNullOrEmpty(this.Password))
				{
					return ResourceProvider.LoadString("IDS_INPUT_PASSWORD");
				}
				if (this.Password.Length < 8)
				{
					return ResourceProvider.LoadString("IDS_LENGTH_MORE_THAN");
				}
				if (!String.Equals(this.Password, this.PasswordVerify))
				{
					return ResourceProvider.LoadString("IDS_PASSWORD_NOT_SAME");
				}
				return null;
			}
		}

		public bool IsEnableCompression
		{
			get
			{
				return this._isEnableCompression;
			}
			set
			{
				if (this._isEnableCompression != value)
				{
					this._isEnableCompression = value;
					base.RaisePropertyChanged("IsEnableCompression");
				}
				// IsOptionEnabled is raised even when the value is unchanged because that property
				// combines both enable flags.
				base.RaisePropertyChanged("IsOptionEnabled");
			}
		}

		public bool IsEnableEncryption
		{
			get
			{
				return this._isEnableEncryption;
			}
			set
			{
				if (this._isEnableEncryption != value)
				{
					this._isEnableEncryption = value;
					base.RaisePropertyChanged("IsEnableEncryption");
					base.RaisePropertyChanged("PasswordErrorMessage");
				}
				base.RaisePropertyChanged("IsOptionEnabled");
			}
		}

		public bool IsOptionEnabled
		{
			get
			{
				BackupNaviInfo backupNaviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
				// Copy backups always get false, whatever the flags say. Otherwise the result is
				// true when either compression or encryption may be changed; with no navigation
				// info, only the flags count.
				return (backupNaviInfo == null || !backupNaviInfo.TempJob.ExtendJobTarget.IsCopyBackup) && (this.IsEnableEncryption || this.IsEnableCompression);
			}
		}

		public bool IsCloudAccountChanged
		{
			get
			{
				return this.isCloudAccountChanged;
			}
			set
			{
				this.isCloudAccountChanged = value;
				RaisePropertyChanged("IsCloudAccountChanged");
			}
		}

		/// <summary>
		/// Fetches the variant once and caches it. Any variant other than 1 puts the paid overlay
		/// on the High compression and the encryption items built in LoadData.
		/// </summary>
		public bool IsEnabledProOverlayByVariant
		{
			get
			{
				if (this.variant == -1)
				{
					this.variant = Utilities.Common.Utility.GetVariant();
				}
				return this.variant != 1;
			}
		}

		public bool IsShowOptions
		{
			get
			{
				return this._isShowOptions;
			}
			set
			{
				if (this._isShowOptions != value)
				{
					this._isShowOptions = value;
					// Switching panes records a page view for the pane now shown, then reports
					// tracking so ContextOperationLevelThree and ExtraMessage reflect the new
					// pane.
					AnalyticsHelper.TrackPageView(this._isShowOptions ? AnalyticsHelper.Screens.FileBackupOptions : AnalyticsHelper.Screens.FileBackupSchedule);
					RaisePropertyChanged("IsShowOptions");
					EllemexGuideHelper.SendEllemexGuideTracking(this);
				}
			}
		}

		public bool IsStartBackup
		{
			get
			{
				return this.isStartBackup;
			}
			set
			{
				this.isStartBackup = value;
				RaisePropertyChanged("IsStartBackup");
			}
		}

		public ObservableCollection<LogicalDiskDevice> RemovableDisks
		{
			get
			{
				return this.removableDisks;
			}
			set
			{
				this.removableDisks = value;
				RaisePropertyChanged("RemovableDisks");
			}
		}

		public int MonitoredDeviceIndex
		{
			get
			{
				return this.monitoredDeviceIndex;
			}
			set
			{
				this.monitoredDeviceIndex = value;
				RaisePropertyChanged("MonitoredDeviceIndex");
			}
		}

		[ImportingConstructor]
		public BackupOptionViewModel(IEventAggregator eventAggregator)
		{
			// The commands and all option lists are built before the cloud subscription, so the
			// collections exist before any notification handler raises property changes.
			if (eventAggregator == null)
			{
				throw new ArgumentNullException("eventAggregator");
			}
			EventAggregator = eventAggregator;
			InitCommands();
			LoadData();
			DataManager.MyCloudInstance.Notify += new CloudNotifyEventHandler(MyCloud_Notify);
		}

		/// <summary>
		/// The finalizer passes false, which only marks the instance as cleaned up and leaves the
		/// event subscription in place. While the subscription exists, the cloud instance holds a
		/// reference to this object.
		/// </summary>
		~BackupOptionViewModel()
		{
			Cleanup(false);
		}

		public override void Loaded(object sender, RoutedEventArgs e)
		{
			// Order matters. Schedule items are refreshed for the target first, so the later
			// SelectedScheduleType assignment can find continuous or USB-connected items.
			// CheckValidationForSavedOption then sanitises the temporary job before
			// UpdateFromBackupJobData copies it into the properties.
			BackupNaviInfo backupNaviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
			if (backupNaviInfo != null)
			{
				this._isCreateNew = backupNaviInfo.IsCreateNew;
				RaisePropertyChanged("ViewDescripton");
				this.RefreshPresentationSourceItems();
			}
			base.Loaded(sender, e);
			// Publishes this view model as the current view before the job data is loaded into it.
			this.EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);
			this.CheckValidationForSavedOption();
			this.UpdateFromBackupJobData();
		}

		public override void Unloaded(object sender, RoutedEventArgs e)
		{
			base.Unloaded(sender, e);
		}

		private void CheckValidationForSavedOption()
		{
			BackupNaviInfo backupNaviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
			if (backupNaviInfo == null)
			{
				return;
			}
			// Snapshot jobs lose a continuous schedule: it is replaced by a fresh schedule of type
			// UNKNOWN, which UpdateFromBackupJobData later turns into MANUALLY.
			if (backupNaviInfo.TempJob.JobScheduleOption != null && backupNaviInfo.TempJob.JobScheduleOption.ScheduleType == JobScheduleType.CONTINOUS && backupNaviInfo.TempJob.IsSnapshotBackup)
			{
				backupNaviInfo.TempJob.JobScheduleOption = new JobScheduleOption();
				backupNaviInfo.TempJob.JobScheduleOption.ScheduleType = JobScheduleType.UNKNOWN;
			}
			// Jobs that are not snapshot backups have compression and password cleared in their
			// options, and the options pane is hidden.
			if (backupNaviInfo.TempJob.Option != null && !backupNaviInfo.TempJob.IsSnapshotBackup)
			{
				backupNaviInfo.TempJob.Option.IsArchive = false;
				backupNaviInfo.TempJob.Option.CompressLevel = CompressLevel.NONE;
				backupNaviInfo.TempJob.Option.UICompressLevel = new CompressLevel?(CompressLevel.NONE);
				backupNaviInfo.TempJob.Option.IsNeedPassword = false;
				backupNaviInfo.TempJob.Option.Password = string.Empty;
				this.IsShowOptions = false;
			}
		}

		/// <summary>
		/// The continuous item is added only for copy backups or online-folder targets and removed
		/// otherwise. The USB-connected item exists only for removable-disk targets. Both are
		/// checked for presence first, so repeated loads add no duplicates.
		/// </summary>
		private void RefreshPresentationSourceItems()
		{
			BackupNaviInfo backupNaviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
			if (backupNaviInfo == null)
			{
				return;
			}
			if (backupNaviInfo.TempJob.ExtendJobTarget.IsCopyBackup || backupNaviInfo.TempJob.JobTarget == JobTarget.ONLINE_FOLDER)
			{
				bool hasContinuousItem = false;
				using (IEnumerator<PresentationSourceItem> enumerator = this.ScheduleItems.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						// Compares the boxed ID with Equals against the enum value, so only an ID
						// that holds a JobScheduleType can match.
						if ((enumerator.Current.ID).Equals(JobScheduleType.CONTINOUS))
						{
							hasContinuousItem = true;
							break;
						}
					}
				}
				if (!hasContinuousItem)
				{
					this.ScheduleItems.Add(new PresentationSourceItem(JobScheduleType.CONTINOUS)
					{
						Title = ResourceProvider.LoadString("IDS_CONTINOUS"),
						Image = (ImageSource)ResourceProvider.LoadResource("IMG_Continous_Normal"),
						ImagePressed = (ImageSource)ResourceProvider.LoadResource("IMG_Continous_Checked"),
						IsEnable = true,
						IsProFeature = true
					});
				}
			}
			else
			{
				PresentationSourceItem continuousItem = this.ScheduleItems.FirstOrDefault((PresentationSourceItem i) => ((JobScheduleType)i.ID) == JobScheduleType.CONTINOUS);
				if (continuousItem != null)
				{
					this.ScheduleItems.Remove(continuousItem);
				}
			}
			PresentationSourceItem usbConnectedItem = this.ScheduleItems.FirstOrDefault((PresentationSourceItem item) => ((JobScheduleType)item.ID) == JobScheduleType.USBCONNECTED);
			if (backupNaviInfo.TempJob.JobTarget == JobTarget.REMOVABLE_DISK)
			{
				if (usbConnectedItem.IsNull())
				{
					this.ScheduleItems.Add(new PresentationSourceItem(JobScheduleType.USBCONNECTED)
					{
						Title = ResourceProvider.LoadString("IDS_USB_PLUGIN"),
						Image = (ImageSource)ResourceProvider.LoadResource("IMG_USB_Normal"),
						ImagePressed = (ImageSource)ResourceProvider.LoadResource("IMG_USB_Checked"),
						IsEnable = true,
						IsProFeature = true
					});
					// Returns after adding the item; the only other path is the else branch, so
					// this just ends the method early.
					return;
				}
			}
			else if (!usbConnectedItem.IsNull())
			{
				this.ScheduleItems.Remove(usbConnectedItem);
			}
		}

		/// <summary>
		/// Cloud notifications may arrive off the UI thread. The handler re-posts itself to the
		/// dispatcher and raises property changes only there, and it does nothing when no WPF
		/// application is running.
		/// </summary>
		private void MyCloud_Notify(object sender, CloudNotifyEventArgs e)
		{
			if (Application.Current == null)
			{
				return;
			}
			if (!Application.Current.Dispatcher.CheckAccess())
			{
				Application.Current.Dispatcher.BeginInvoke(new Action<object, CloudNotifyEventArgs>(this.MyCloud_Notify), new object[]
				{
					sender,
					e
				});
				return;
			}
			this.RaisePropertyChanged("IsLicenseLimited");
			this.RaisePropertyChanged("IsShowUpgradeForSchedule");
			this.IsCloudAccountChanged = true;
		}

		private void InitCommands()
		{
			// Every command uses the base CanExcute predicate, so the base class decides
			// enablement for all of them.
			this.GoBackCommand = new DelegateCommand<object>(new Action<object>(this.OnGoBack), new Func<object, bool>(base.CanExcute));
			this.GoForwardCommand = new DelegateCommand<object>(new Action<object>(this.OnGoForward), new Func<object, bool>(base.CanExcute));
			this.CheckedChangedCommand = new DelegateCommand<object>(new Action<object>(this.OnCheckedChangedCommand), new Func<object, bool>(base.CanExcute));
			this.CompressionCheckedChangedCommand = new DelegateCommand<object>(new Action<object>(this.OnCompressionCheckedChangedCommand), new Func<object, bool>(base.CanExcute));
			this.EncryptionCheckedChangedCommand = new DelegateCommand<object>(new Action<object>(this.OnEncryptionCheckedChangedCommand), new Func<object, bool>(base.CanExcute));
		}

		private void OnGoBack(object obj)
		{
			if (this.navigationJournal == null)
			{
				LogHelper.UILogger.Error("OnGoBack navigationJournal is NULL");
				return;
			}
			// Saves the current choices into the temporary job before leaving, so they are
			// restored on return. New jobs with a target other than an online folder go back to
			// the target step; edits and online-folder jobs go back to the sources step.
			this.SaveData();
			BackupNaviInfo naviInfo = this.complexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
			Uri relativeUri;
			if (naviInfo.TempJob.JobTarget != JobTarget.ONLINE_FOLDER && naviInfo.IsCreateNew)
			{
				ViewController.Instance.AddView("MainRegion", "BackupTargetEXView", typeof(BackupTargetEXView));
				relativeUri = new Uri("BackupTargetEXView", UriKind.Relative);
			}
			else
			{
				ViewController.Instance.AddView("MainRegion", "BackupSourcesView", typeof(BackupSourcesView));
				relativeUri = new Uri("BackupSourcesView", UriKind.Relative);
			}
			NavigationParameters complexParam = this.complexParamObject;
			// The view is registered in MainRegion before the request, and the same parameters
			// object is passed on to it.
			this.RegionManager.Regions["MainRegion"].RequestNavigate(relativeUri, complexParam);
		}

		private void OnGoForward(object obj)
		{
			// SaveData runs first so the license check and the job start both use the current
			// choices.
			this.SaveData();
			BackupNaviInfo backupNaviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
			if (this.IsLicenseLimited)
			{
				string eventName = string.Empty;
				// Later checks overwrite earlier ones, so the event name reflects the last
				// matching feature. For example, a weekly schedule with encryption sends the
				// encryption name.
				if (this.IsShowUpgradeForSchedule)
				{
					eventName = "Upgrade%20via%20schedule";
				}
				if (this.IsShowUpgradeForCompression)
				{
					eventName = "Upgrade%20via%20compression";
				}
				if (this.IsShowUpgradeForEncryption)
				{
					eventName = "Upgrade%20via%20encryption";
				}
				UpgradeSettingInfo upgradeSettingInfo = new UpgradeSettingInfo
				{
					EventName = eventName,
					Creator = UpgradeSettingInfo.JobCreator.NEW_JOB,
					ScheduleType = this.SelectedScheduleType,
					Target = backupNaviInfo.TempJob.JobTarget,
					IsEncryption = this.IsEncryption
				};
				// Maps the wizard compression choice onto CompressLevel for the upgrade view; the
				// switch covers all three CompressionTypes values.
				switch (this.SelectCompressionType)
				{
				case BackupOptionViewModel.CompressionTypes.None:
					upgradeSettingInfo.CompressionType = CompressLevel.NONE;
					break;
				case BackupOptionViewModel.CompressionTypes.Normal:
					upgradeSettingInfo.CompressionType = CompressLevel.NORMAL;
					break;
				case BackupOptionViewModel.CompressionTypes.High:
					upgradeSettingInfo.CompressionType = CompressLevel.HIGH;
					break;
				}
				ViewController.Instance.GotoAccountUpgradeView(upgradeSettingInfo, true);
				// Returns without saving the job; the upgrade view receives the chosen settings
				// instead.
				return;
			}
			// Analytics first records manual versus scheduled, then compression. Encryption is
			// recorded only when compression is also chosen.
			AnalyticsHelper.TrackEvent("FileBackupJob", this.SelectedScheduleType == JobScheduleType.MANUALLY ? "Manual" : "NonManual");
			if (this.SelectCompressionType != BackupOptionViewModel.CompressionTypes.None)
			{
				AnalyticsHelper.TrackEvent("FileBackupJob", "Compression");
				if (this.IsEncryption)
				{
					AnalyticsHelper.TrackEvent("FileBackupJob", "Encryption");
				}
			}
			if (backupNaviInfo.TempJob.JobTarget == JobTarget.REMOVABLE_DISK)
			{
				BIUCore.Models.JobScheduleOption jobScheduleOption = backupNaviInfo.TempJob.JobScheduleOption;
				// USB-connected schedules on removable disks are tracked separately, and the
				// action text tells copy jobs from snapshot jobs.
				if (jobScheduleOption != null && jobScheduleOption.ScheduleType == JobScheduleType.USBCONNECTED)
				{
					string action = "Create USB schedule snapshot job";
					if (backupNaviInfo.TempJob.ExtendJobTarget.IsCopyBackup)
					{
						action = "Create USB schedule copy job ";
					}
					AnalyticsHelper.TrackEvent("FileBackupJob", action, "Create job", 1);
				}
			}
			// Forward stays disabled until the background start completes; the completion callback
			// sets it back to true.
			this.CanGoForward = false;
			SaveAndStartBackupAsync(backupNaviInfo.OriginalJob);
		}

		private void OnCheckedChangedCommand(object parameter)
		{
			// The command handlers ignore parameters of the wrong type, so a binding that passes
			// null or a string changes nothing.
			if (parameter != null && parameter is JobScheduleType)
			{
				this.SelectedScheduleType = (JobScheduleType)parameter;
			}
		}

		private void OnCompressionCheckedChangedCommand(object parameter)
		{
			if (parameter != null && parameter is BackupOptionViewModel.CompressionTypes)
			{
				this.SelectCompressionType = (BackupOptionViewModel.CompressionTypes)parameter;
			}
		}

		private void OnEncryptionCheckedChangedCommand(object parameter)
		{
			if (parameter != null && parameter is bool)
			{
				this.IsEncryption = (bool)parameter;
			}
		}

		/// <summary>
		/// Reading this property has a side effect: it recomputes CanGoForward. It returns true
		/// when there is no navigation info. Otherwise the target decides which paid features
		/// count, and an unknown target is never limited.
		/// </summary>
		public bool IsLicenseLimited
		{
			get
			{
				bool flag = true;
				BackupNaviInfo backupNaviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
				if (backupNaviInfo == null)
				{
					return flag;
				}
				switch (backupNaviInfo.TempJob.JobTarget)
				{
				case JobTarget.ONLINE_FOLDER:
					flag = this.GetIsLicenseLimitedForOnlineJob(backupNaviInfo);
					break;
				case JobTarget.HARD_DISK:
					flag = this.GetIsLicenseLimitedForHardDiskJob(backupNaviInfo);
					break;
				case JobTarget.LOCAL_NETWORK:
					flag = this.GetIsLicenseLimitedForLocalNetworkStorageJob(backupNaviInfo);
					break;
				case JobTarget.OPTICAL_DISK:
					flag = this.GetIsLicenseLimitedForOpticalDiskJob(backupNaviInfo);
					break;
				case JobTarget.REMOVABLE_DISK:
					flag = this.GetIsLicenseLimitedForRemovableDiskJob(backupNaviInfo);
					break;
				default:
					flag = false;
					break;
				}
				// When the job is limited, a password error does not disable forward, and
				// OnGoForward then opens the upgrade view rather than starting the job. An invalid
				// or empty name always disables forward.
				if (this.PasswordErrorMessage != null && !flag)
				{
					this.CanGoForward = false;
				}
				else if (this.BackupNameErrorMessage != null)
				{
					this.CanGoForward = false;
				}
				else if (string.IsNullOrEmpty(this._backupName))
				{
					this.CanGoForward = false;
				}
				else
				{
					this.CanGoForward = true;
				}
				return flag;
			}
		}

		/// <summary>
		/// True unless paid features are enabled on the cloud account or the schedule is continuous
		/// on the GO_GETTER variant. For example, a weekly schedule without paid features gives
		/// true on any variant.
		/// </summary>
		private bool IsProFeatureDisabled
		{
			get
			{
				bool flag = false;
				if (DataManager.MyCloudInstance.IsProFeatureEnable)
				{
					flag = true;
				}
				else
				{
					flag = (this.SelectedScheduleType == JobScheduleType.CONTINOUS && (Utilities.Common.Utility.GetVariantType() == Utilities.Common.Utility.VariantType.GO_GETTER || DataManager.MyCloudInstance.IsProFeatureEnable));
				}
				return !flag;
			}
		}

		/// <summary>
		/// Online-folder jobs consider only the schedule, optical-disk jobs consider only the
		/// options, and the other targets consider both.
		/// </summary>
		private bool GetIsLicenseLimitedForOnlineJob(BackupNaviInfo naviInfo)
		{
			return this.IsShowUpgradeForSchedule && this.IsProFeatureDisabled;
		}

		private bool GetIsLicenseLimitedForHardDiskJob(BackupNaviInfo naviInfo)
		{
			// Example: a hard-disk job with a weekly schedule, no compression, no encryption and
			// no paid features has IsShowUpgradeForSchedule true and IsProFeatureDisabled true, so
			// it is limited.
			return (this.IsShowUpgradeForSchedule || this.IsShowUpgradeForOptions) && this.IsProFeatureDisabled;
		}

		private bool GetIsLicenseLimitedForLocalNetworkStorageJob(BackupNaviInfo naviInfo)
		{
			return (this.IsShowUpgradeForSchedule || this.IsShowUpgradeForOptions) && this.IsProFeatureDisabled;
		}

		private bool GetIsLicenseLimitedForOpticalDiskJob(BackupNaviInfo naviInfo)
		{
			return this.IsShowUpgradeForOptions && this.IsProFeatureDisabled;
		}

		private bool GetIsLicenseLimitedForRemovableDiskJob(BackupNaviInfo naviInfo)
		{
			return (this.IsShowUpgradeForSchedule || this.IsShowUpgradeForOptions) && this.IsProFeatureDisabled;
		}

		public bool IsShowUpgradeForSchedule
		{
			get
			{
				// Any schedule other than MANUALLY counts as paid here, including continuous and
				// USB-connected.
				return this.SelectedScheduleType != JobScheduleType.MANUALLY;
			}
		}

		public bool IsShowUpgradeForOptions
		{
			get
			{
				// Options count as paid when encryption is on or any compression other than None
				// is chosen.
				return this.IsShowUpgradeForEncryption || this.IsShowUpgradeForCompression;
			}
		}

		public bool IsShowUpgradeForEncryption
		{
			get
			{
				return this.IsEncryption;
			}
		}

		public bool IsShowUpgradeForCompression
		{
			get
			{
				return this.SelectCompressionType != BackupOptionViewModel.CompressionTypes.None;
			}
		}

		public string NavigationBarMainContent
		{
			get
			{
				return this.navigationBarMainContent;
			}
			set
			{
				this.navigationBarMainContent = value;
				RaisePropertyChanged("NavigationBarMainContent");
			}
		}

		public bool IsLoadingStatusBarData
		{
			get
			{
				return this.isLoadingStatusBarData;
			}
			set
			{
				this.isLoadingStatusBarData = value;
				RaisePropertyChanged("IsLoadingStatusBarData");
			}
		}

		private void LoadData()
		{
			// Builds the four schedule items that are always present, the week-of-month, weekday
			// and day-of-month lists, and the compression and encryption items. Continuous and
			// USB-connected items are added later, per target.
			this.ScheduleItems = new ObservableCollection<PresentationSourceItem>();
			this.ScheduleItems.Add(new PresentationSourceItem(JobScheduleType.MANUALLY)
			{
				Title = ResourceProvider.LoadString("IDS_MANUALLY"),
				Image = (ImageSource)ResourceProvider.LoadResource("IMG_Manually_Normal"),
				ImagePressed = (ImageSource)ResourceProvider.LoadResource("IMG_Manually_Checked"),
				IsEnable = true,
				IsProFeature = false
			});
			this.ScheduleItems.Add(new PresentationSourceItem(JobScheduleType.MONTHLY)
			{
				Title = ResourceProvider.LoadString("IDS_JOB_TYPE_MONTHLY"),
				Image = (ImageSource)ResourceProvider.LoadResource("IMG_Monthly_Normal"),
				ImagePressed = (ImageSource)ResourceProvider.LoadResource("IMG_Monthly_Checked"),
				IsEnable = true,
				IsProFeature = true
			});
			this.ScheduleItems.Add(new PresentationSourceItem(JobScheduleType.WEEKLY)
			{
				Title = ResourceProvider.LoadString("IDS_JOB_TYPE_WEEKLY"),
				Image = (ImageSource)ResourceProvider.LoadResource("IMG_Weekly_Normal"),
				ImagePressed = (ImageSource)ResourceProvider.LoadResource("IMG_Weekly_Checked"),
				IsEnable = true,
				IsProFeature = true
			});
			this.ScheduleItems.Add(new PresentationSourceItem(JobScheduleType.DAILY)
			{
				Title = ResourceProvider.LoadString("IDS_JOB_TYPE_DAILY"),
				Image = (ImageSource)ResourceProvider.LoadResource("IMG_Daily_Normal"),
				ImagePressed = (ImageSource)ResourceProvider.LoadResource("IMG_Daily_Checked"),
				IsEnable = true,
				IsProFeature = true
			});
			this.MonthlyTypeItems = new ObservableCollection<PresentationSourceItem>();
			this.MonthlyTypeItems.Add(new PresentationSourceItem(WeekOfMonth.FISRT)
			{
				Title = ResourceProvider.LoadString("IDS_MONTHLY_FIRST")
			});
			this.MonthlyTypeItems.Add(new PresentationSourceItem(WeekOfMonth.SECOND)
			{
				Title = ResourceProvider.LoadString("IDS_MONTHLY_SECOND")
			});
			this.MonthlyTypeItems.Add(new PresentationSourceItem(WeekOfMonth.THIRD)
			{
				Title = ResourceProvider.LoadString("IDS_MONTHLY_THIRD")
			});
			this.MonthlyTypeItems.Add(new PresentationSourceItem(WeekOfMonth.FORTH)
			{
				Title = ResourceProvider.LoadString("IDS_MONTHLY_FORTH")
			});
			this.MonthlyTypeItems.Add(new PresentationSourceItem(WeekOfMonth.LAST)
			{
				Title = ResourceProvider.LoadString("IDS_MONTHLY_LAST")
			});
			this.WeeklyTypeItems = new ObservableCollection<PresentationSourceItem>();
			this.WeeklyTypeItems.Add(new PresentationSourceItem(DayOfWeek.Monday, ResourceProvider.LoadString("IDS_MONDAY")));
			this.WeeklyTypeItems.Add(new PresentationSourceItem(DayOfWeek.Tuesday, ResourceProvider.LoadString("IDS_TUESDAY")));
			this.WeeklyTypeItems.Add(new PresentationSourceItem(DayOfWeek.Wednesday, ResourceProvider.LoadString("IDS_WEDNESDAY")));
			this.WeeklyTypeItems.Add(new PresentationSourceItem(DayOfWeek.Thursday, ResourceProvider.LoadString("IDS_THURSDAY")));
			this.WeeklyTypeItems.Add(new PresentationSourceItem(DayOfWeek.Friday, ResourceProvider.LoadString("IDS_FRIDAY")));
			this.WeeklyTypeItems.Add(new PresentationSourceItem(DayOfWeek.Saturday, ResourceProvider.LoadString("IDS_SATURDAY")));
			this.WeeklyTypeItems.Add(new PresentationSourceItem(DayOfWeek.Sunday, ResourceProvider.LoadString("IDS_SUNDAY")));
			// Weekday and week-of-month defaults come from the current date; one is added to the
			// week-of-month helper result before the cast.
			this.SelectedWeeklyType = DateTime.Now.DayOfWeek;
			this.SelectedMonthlyType = (WeekOfMonth)(Utilities.Common.Utility.GetWeekOfMonth(DateTime.Now) + 1);
			this.DayItems = new ObservableCollection<PresentationSourceItem>();
			// Days 1 to 31 give 31 items. On Windows Vista or later, a 32nd item with ID -1 stands
			// for the last day of the month.
			for (int i = 1; i < 32; i++)
			{
				this.DayItems.Add(new PresentationSourceItem(i, i.ToString()));
			}
			if (Utilities.Common.Utility.IsWindowsVistaLater())
			{
				this.DayItems.Add(new PresentationSourceItem(-1, ResourceProvider.LoadString("IDS_LAST")));
			}
			this.CompressionItems = new ObservableCollection<PresentationSourceItem>();
			this.EncryptionItems = new ObservableCollection<PresentationSourceItem>();
			// Only None and High are offered as compression items; Normal can still be set from
			// restored job data.
			this.CompressionItems.Add(new PresentationSourceItem(BackupOptionViewModel.CompressionTypes.None)
			{
				Title = ResourceProvider.LoadString("IDS_NONE"),
				Image = ResourceProvider.LoadImageSource("IMG_CompressionNoneUnChecked"),
				ImagePressed = ResourceProvider.LoadImageSource("IMG_CompressionNoneChecked"),
				IsEnable = true,
				IsChecked = true,
				IsProFeature = false
			});
			this.CompressionItems.Add(new PresentationSourceItem(BackupOptionViewModel.CompressionTypes.High)
			{
				Title = ResourceProvider.LoadString("IDS_UPGRADE_COMPRESSION"),
				Image = ResourceProvider.LoadImageSource("IMG_CompressionHighUnChecked"),
				ImagePressed = ResourceProvider.LoadImageSource("IMG_CompressionHighChecked"),
				IsEnable = true,
				IsProFeature = this.IsEnabledProOverlayByVariant
			});
			this.EncryptionItems.Add(new PresentationSourceItem(false)
			{
				Title = ResourceProvider.LoadString("IDS_NONE"),
				Image = ResourceProvider.LoadImageSource("IMG_EncryptNoneUnChecked"),
				ImagePressed = ResourceProvider.LoadImageSource("IMG_EncryptNoneChecked"),
				IsEnable = true,
				IsChecked = true,
				IsProFeature = false
			});
			this.EncryptionItems.Add(new PresentationSourceItem(true)
			{
				Title = ResourceProvider.LoadString("IDS_UPGRADE_ENCRYPTION"),
				Image = ResourceProvider.LoadImageSource("IMG_EncryptUnChecked"),
				ImagePressed = ResourceProvider.LoadImageSource("IMG_EncryptChecked"),
				IsEnable = true,
				IsProFeature = this.IsEnabledProOverlayByVariant
			});
			RaisePropertyChanged("IsLicenseLimited");
		}

		private void UpdateFromBackupJobData()
		{
			// Copies the temporary job into the bound properties and requires navigation info to
			// be present. A missing or UNKNOWN schedule becomes MANUALLY. dateTime starts at
			// MaxValue so that schedules without a start time fall back to the current time below.
			BackupNaviInfo backupNaviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
			this.IsNewJob = backupNaviInfo.IsCreateNew;
			DateTime dateTime = DateTime.MaxValue;
			JobScheduleOption jobScheduleOption = backupNaviInfo.TempJob.JobScheduleOption;
			if (jobScheduleOption == null || jobScheduleOption.ScheduleType == JobScheduleType.UNKNOWN)
			{
				backupNaviInfo.TempJob.JobScheduleOption = new JobScheduleOption();
				jobScheduleOption = backupNaviInfo.TempJob.JobScheduleOption;
				jobScheduleOption.ScheduleType = JobScheduleType.MANUALLY;
			}
			BackupJob comparableJob = this.GetComparableJob();
			// For removable-disk targets, the list is rebuilt with the single device found for the
			// target path, and that device is selected at index 0.
			this.RemovableDisks.Clear();
			if (comparableJob.JobTarget == JobTarget.REMOVABLE_DISK)
			{
				LogicalDiskDevice logicalDiskDevice = LogicalDiskHelper.GetLogicalDiskDevice(comparableJob.TargetPath);
				this.RemovableDisks.Add(logicalDiskDevice);
				this.MonitoredDeviceIndex = 0;
			}
			// A snapshot job cannot keep a continuous schedule, so it becomes MANUALLY;
			// GetComparableJob then returns the same temporary job again.
			if (comparableJob.IsSnapshotBackup && comparableJob.JobScheduleOption.ScheduleType == JobScheduleType.CONTINOUS)
			{
				backupNaviInfo.TempJob.JobScheduleOption.ScheduleType = JobScheduleType.MANUALLY;
				comparableJob = this.GetComparableJob();
			}
			// Optical-disk targets allow only the manual item, and local-network targets disable
			// only the USB-connected item. Check marks follow the stored type before the switch
			// below adjusts it; the later SelectedScheduleType assignment checks the adjusted
			// item.
			foreach (PresentationSourceItem scheduleItem in this.ScheduleItems)
			{
				if (comparableJob.JobTarget == JobTarget.OPTICAL_DISK && (JobScheduleType.MANUALLY) != (JobScheduleType)scheduleItem.ID)
				{
					scheduleItem.IsEnable = false;
				}
				else if (comparableJob.JobTarget == JobTarget.LOCAL_NETWORK && (JobScheduleType.USBCONNECTED) == (JobScheduleType)scheduleItem.ID)
				{
					scheduleItem.IsEnable = false;
				}
				else
				{
					scheduleItem.IsEnable = true;
				}
				scheduleItem.IsChecked = ((JobScheduleType)scheduleItem.ID == jobScheduleOption.ScheduleType);
			}
			// Optical disks always become manual, and a USB-connected schedule survives only on
			// removable disks.
			switch (comparableJob.JobTarget)
			{
			case JobTarget.OPTICAL_DISK:
				jobScheduleOption.ScheduleType = JobScheduleType.MANUALLY;
				break;
			case JobTarget.REMOVABLE_DISK:
				break;
			default:
				if (jobScheduleOption.ScheduleType == JobScheduleType.USBCONNECTED)
				{
					jobScheduleOption.ScheduleType = JobScheduleType.MANUALLY;
				}
				break;
			}
			switch (jobScheduleOption.ScheduleType)
			{
			case JobScheduleType.DAILY:
				dateTime = jobScheduleOption.Daily.StartTime;
				break;
			case JobScheduleType.WEEKLY:
				dateTime = jobScheduleOption.Weekly.StartTime;
				this.SelectedWeeklyType = jobScheduleOption.Weekly.DayOfWeek;
				foreach (PresentationSourceItem weeklyItem in this.WeeklyTypeItems)
				{
					DayOfWeek weekday = (DayOfWeek)weeklyItem.ID;
					weeklyItem.IsChecked = (weekday == this.SelectedWeeklyType);
				}
				break;
			case JobScheduleType.MONTHLY:
				dateTime = jobScheduleOption.Monthly.StartTime;
				// Day-of-month mode checks the matching day item; -1 selects the last-day item
				// when that item exists.
				if (jobScheduleOption.Monthly.MonthlyMode == MonthlyMode.DAY_OF_MONTH)
				{
					this.IsUseDayInMonthly = true;
					this.IsUseWeekDayInMonthly = false;
					foreach (PresentationSourceItem dayItem in this.DayItems)
					{
						dayItem.IsChecked = ((int)dayItem.ID == jobScheduleOption.Monthly.NthDayOfMonth);
					}
					this.SelectDay = jobScheduleOption.Monthly.NthDayOfMonth;
					if (jobScheduleOption.Monthly.NthDayOfMonth == -1)
					{
						this.SelectDay = -1;
					}
				}
				else
				{
					this.IsUseDayInMonthly = false;
					this.IsUseWeekDayInMonthly = true;
					foreach (PresentationSourceItem monthlyItem in this.MonthlyTypeItems)
					{
						monthlyItem.IsChecked = ((WeekOfMonth)monthlyItem.ID == jobScheduleOption.Monthly.NthWeekOfMonth);
					}
					foreach (PresentationSourceItem weeklyItem in this.WeeklyTypeItems)
					{
						weeklyItem.IsChecked = ((DayOfWeek)weeklyItem.ID == jobScheduleOption.Monthly.DayOfWeek);
					}
					this.SelectedMonthlyType = jobScheduleOption.Monthly.NthWeekOfMonth;
					this.SelectedWeeklyType = jobScheduleOption.Monthly.DayOfWeek;
				}
				break;
			}
			// Assigned after the detail properties. The setter may still fall back to MANUALLY
			// when the schedule is paid and unlicensed.
			this.SelectedScheduleType = jobScheduleOption.ScheduleType;
			// Example: a manual job never sets dateTime, so it stays MaxValue and DailyTime
			// becomes the current time. A daily job starting at 14:30:00 gives a DailyTime of
			// 14:30:00.
			if (dateTime <= DateTime.MinValue || dateTime >= DateTime.MaxValue)
			{
				dateTime = DateTime.Now;
			}
			this.DailyTime = new TimeSpan(dateTime.Hour, dateTime.Minute, dateTime.Second);
			if (this.IsNewJob)
			{
				// A new job that already carries a name restores its compression from
				// UICompressLevel: NORMAL and ECO map to Normal, while NONE and
				// NO_COMPRESS_AND_GENERATE_NBI map to None. A new job without a name gets a unique
				// one from the job manager.
				if (!string.IsNullOrEmpty(backupNaviInfo.TempJob.JobName))
				{
					this.BackupName = backupNaviInfo.TempJob.JobName;
					if (backupNaviInfo.TempJob.Option.IsArchive)
					{
						CompressLevel? uICompressLevel = backupNaviInfo.TempJob.Option.UICompressLevel;
						if (uICompressLevel.HasValue)
						{
							switch (uICompressLevel.GetValueOrDefault())
							{
							case CompressLevel.NONE:
							case CompressLevel.NO_COMPRESS_AND_GENERATE_NBI:
								this.SelectCompressionType = BackupOptionViewModel.CompressionTypes.None;
								break;

							case CompressLevel.NORMAL:
							case CompressLevel.ECO:
								this.SelectCompressionType = BackupOptionViewModel.CompressionTypes.Normal;
								break;

							case CompressLevel.HIGH:
								this.SelectCompressionType = BackupOptionViewModel.CompressionTypes.High;
								break;
							}
						}
					}
					else
					{
						this.SelectCompressionType = BackupOptionViewModel.CompressionTypes.None;
					}
				}
				else
				{
					this.BackupName = DataManager.UIJobManagerInstance.GetUniqueJobName(backupNaviInfo.TempJob);
				}
				// Online-folder targets hide and disable both options.
				if (backupNaviInfo.TempJob.JobTarget == JobTarget.ONLINE_FOLDER)
				{
					this.IsShowOptions = false;
					this.SelectCompressionType = BackupOptionViewModel.CompressionTypes.None;
					this.IsEnableCompression = false;
					this.IsEncryption = false;
					this.IsEnableEncryption = false;
				}
				else
				{
					// The self-assignment re-runs the setter, which enables both options for the
					// new job and re-syncs the compression check marks.
					this.SelectCompressionType = this.SelectCompressionType;
				}
			}
			else
			{
				this.BackupName = backupNaviInfo.TempJob.JobName;
				// Edits show None, and the setter disables both options because IsNewJob is false.
				this.SelectCompressionType = BackupOptionViewModel.CompressionTypes.None;
			}
			base.RaisePropertyChanged("IsShowOptions");
		}

		private void SaveData()
		{
			// Writes the properties back into the temporary job. Compression and encryption are
			// written only for new jobs, so edits keep their stored options; the name and schedule
			// are always written.
			LogHelper.UILogger.Debug("BackupOptionViewModel::SaveAndStartBackup");
			BackupNaviInfo backupNaviInfo = this.complexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
			if (this.IsNewJob)
			{
				if (backupNaviInfo.TempJob.Option == null)
				{
					backupNaviInfo.TempJob.Option = new BackupOption();
				}
				if (backupNaviInfo.TempJob.JobScheduleOption == null)
				{
					backupNaviInfo.TempJob.JobScheduleOption = new JobScheduleOption();
				}
				switch (this.SelectCompressionType)
				{
				// None combined with encryption still produces an archive at ECO level while
				// UICompressLevel stays NONE, so reloading the job shows no compression.
				case BackupOptionViewModel.CompressionTypes.None:
					backupNaviInfo.TempJob.Option.UICompressLevel = new CompressLevel?(CompressLevel.NONE);
					if (this.IsEnableEncryption && this.IsEncryption)
					{
						backupNaviInfo.TempJob.Option.IsArchive = true;
						backupNaviInfo.TempJob.Option.CompressLevel = CompressLevel.ECO;
					}
					else
					{
						backupNaviInfo.TempJob.Option.IsArchive = false;
						backupNaviInfo.TempJob.Option.CompressLevel = CompressLevel.NONE;
					}
					break;
				case BackupOptionViewModel.CompressionTypes.Normal:
					backupNaviInfo.TempJob.Option.IsArchive = true;
					backupNaviInfo.TempJob.Option.CompressLevel = CompressLevel.NORMAL;
					backupNaviInfo.TempJob.Option.UICompressLevel = new CompressLevel?(CompressLevel.NORMAL);
					break;
				case BackupOptionViewModel.CompressionTypes.High:
					backupNaviInfo.TempJob.Option.IsArchive = true;
					backupNaviInfo.TempJob.Option.CompressLevel = CompressLevel.HIGH;
					backupNaviInfo.TempJob.Option.UICompressLevel = new CompressLevel?(CompressLevel.HIGH);
					break;
				}
				if (this.IsEnableEncryption && this.IsEncryption)
				{
					backupNaviInfo.TempJob.Option.IsNeedPassword = true;
					backupNaviInfo.TempJob.Option.Password = this.Password;
				}
				else
				{
					backupNaviInfo.TempJob.Option.IsNeedPassword = false;
					backupNaviInfo.TempJob.Option.Password = string.Empty;
				}
			}
			else if (backupNaviInfo.TempJob.JobScheduleOption == null)
			{
				backupNaviInfo.TempJob.JobScheduleOption = new JobScheduleOption();
			}
			backupNaviInfo.TempJob.JobName = this.BackupName;
			backupNaviInfo.TempJob.JobScheduleOption.ScheduleType = this.SelectedScheduleType;
			// Example: a DailyTime of 14:30:45 on a daily schedule gives today at 14:30:00, with
			// the seconds dropped. Without a time picker, the start time is the current moment
			// including seconds.
			DateTime dateTime = DateTime.Now;
			if (this.HasTimePicker)
			{
				dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, this.DailyTime.Hours, this.DailyTime.Minutes, 0);
			}
			// All three schedule details are cleared first, so only the part for the selected type
			// remains.
			backupNaviInfo.TempJob.JobScheduleOption.Daily = null;
			backupNaviInfo.TempJob.JobScheduleOption.Weekly = null;
			backupNaviInfo.TempJob.JobScheduleOption.Monthly = null;
			switch (this.SelectedScheduleType)
			{
			case JobScheduleType.DAILY:
				backupNaviInfo.TempJob.JobScheduleOption.Daily = new ScheduleDaily();
				backupNaviInfo.TempJob.JobScheduleOption.Daily.StartTime = dateTime;
				break;
			case JobScheduleType.WEEKLY:
				backupNaviInfo.TempJob.JobScheduleOption.Weekly = new ScheduleWeekly();
				backupNaviInfo.TempJob.JobScheduleOption.Weekly.StartTime = dateTime;
				backupNaviInfo.TempJob.JobScheduleOption.Weekly.DayOfWeek = this.SelectedWeeklyType;
				break;
			case JobScheduleType.MONTHLY:
				backupNaviInfo.TempJob.JobScheduleOption.Monthly = new ScheduleMonthly();
				backupNaviInfo.TempJob.JobScheduleOption.Monthly.StartTime = dateTime;
				// IsUseDayInMonthly is tested first; if neither flag is set, Monthly keeps only
				// its start time.
				if (this.IsUseDayInMonthly)
				{
					backupNaviInfo.TempJob.JobScheduleOption.Monthly.MonthlyMode = MonthlyMode.DAY_OF_MONTH;
					backupNaviInfo.TempJob.JobScheduleOption.Monthly.NthDayOfMonth = this.SelectDay;
				}
				else if (this.IsUseWeekDayInMonthly)
				{
					backupNaviInfo.TempJob.JobScheduleOption.Monthly.MonthlyMode = MonthlyMode.DAY_OF_WEEK;
					backupNaviInfo.TempJob.JobScheduleOption.Monthly.NthWeekOfMonth = this.SelectedMonthlyType;
					backupNaviInfo.TempJob.JobScheduleOption.Monthly.DayOfWeek = this.SelectedWeeklyType;
				}
				break;
			}
		}

		private void SaveAndStartBackupAsync(BackupJob backupJob)
		{
			// Runs SaveAndStartBackup on a thread-pool thread through the delegate's BeginInvoke.
			// The callback also runs off the UI thread: it clears IsStartBackup, goes home on
			// success or shows the error dialog on failure, and re-enables forward either way.
			this.IsStartBackup = true;
			Func<bool> act = delegate
			{
				bool started = this.SaveAndStartBackup();
				this.OutputJobInfo(started);
				return started;
			};
			act.BeginInvoke(delegate(IAsyncResult ar)
			{
				this.IsStartBackup = false;
				if (Utilities.Common.Utility.EndInvokeFunc<bool>(ar))
				{
					ViewController.Instance.GotoHomeView(backupJob);
				}
				else
				{
					this.ShowErrorDialog();
				}
				this.CanGoForward = true;
			}, act);
		}

		private void OutputJobInfo(bool isBackupStartSuccessful)
		{
			// Builds a debug log entry with the start result and, when an original job exists, the
			// action and job details. An exception while describing the job is swallowed, so the
			// entry is still written with whatever was appended.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine();
			stringBuilder.AppendFormat("Start backup result: {0}", isBackupStartSuccessful);
			stringBuilder.AppendLine();
			BackupNaviInfo backupNaviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
			if (backupNaviInfo != null && backupNaviInfo.OriginalJob != null)
			{
				try
				{
					stringBuilder.AppendFormat("Action: {0}", backupNaviInfo.IsCreateNew ? "Create new job" : "Edit existing job");
					stringBuilder.AppendLine();
					stringBuilder.Append(backupNaviInfo.OriginalJob.GetInformation());
					stringBuilder.AppendLine();
				}
				catch
				{
				}
			}
			LogHelper.UILogger.Debug(stringBuilder.ToString());
		}

		private void ShowErrorDialog()
		{
			// Re-posts itself to the UI dispatcher when called from the worker callback. Only
			// LocalTargetNotFound shows a dialog: it names the root of the target path, or gives a
			// generic path message when the path is empty. OK shows nothing.
			BackupNaviInfo backupNaviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
			if (backupNaviInfo.IsNull())
			{
				return;
			}
			if (!Application.Current.Dispatcher.CheckAccess())
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(this.ShowErrorDialog), new object[0]);
				return;
			}
			if (this.startJobError == BackupOptionViewModel.StartJobError.LocalTargetNotFound)
			{
				string message = string.Empty;
				if (!backupNaviInfo.OriginalJob.TargetPath.IsNullOrEmpty())
				{
					string target = Alphaleonis.Win32.Filesystem.Directory.GetDirectoryRoot(backupNaviInfo.OriginalJob.TargetPath);
					message = string.Format(ResourceProvider.LoadString("IDS_TASK_TARGET_NOT_FOUND"), target);
				}
				else
				{
					message = ResourceProvider.LoadString("IDS_BACKUP_TARGET_PATH_ERR");
				}
				TaskDialogHelper.ShowTaskDialog("Ellemex BackItUp", message, ResourceProvider.LoadString("IDS_OK"), null, null);
			}
		}

		private bool SaveAndStartBackup()
		{
			// Runs off the UI thread. New jobs take all target and option fields from the
			// temporary job, while edits take only sources and schedule; the name is copied in
			// both cases. Source drive information is then filled from the current logical disks.
			BackupNaviInfo backupNaviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
			if (backupNaviInfo.IsCreateNew)
			{
				backupNaviInfo.OriginalJob.SourceList = backupNaviInfo.TempJob.SourceList;
				backupNaviInfo.OriginalJob.Option = backupNaviInfo.TempJob.Option;
				backupNaviInfo.OriginalJob.JobScheduleOption = backupNaviInfo.TempJob.JobScheduleOption;
				backupNaviInfo.OriginalJob.JobTarget = backupNaviInfo.TempJob.JobTarget;
				backupNaviInfo.OriginalJob.TargetPath = backupNaviInfo.TempJob.TargetPath;
				backupNaviInfo.OriginalJob.ExtendJobTarget = backupNaviInfo.TempJob.ExtendJobTarget;
				backupNaviInfo.OriginalJob.TargetPathInfo = backupNaviInfo.TempJob.TargetPathInfo;
			}
			else
			{
				backupNaviInfo.OriginalJob.SourceList = backupNaviInfo.TempJob.SourceList;
				backupNaviInfo.OriginalJob.JobScheduleOption = backupNaviInfo.TempJob.JobScheduleOption;
			}
			backupNaviInfo.OriginalJob.JobName = backupNaviInfo.TempJob.JobName;
			Dictionary<string, Dictionary<string, string>> allLogicalDisk = LogicalDiskHelper.GetAllLogicalDisk();
			BackupJob.FillSourceFileLogicalDiskInfo(backupNaviInfo.OriginalJob, allLogicalDisk);
			bool saved = false;
			// Reset before each attempt so an earlier failure does not carry into this result.
			this.startJobError = BackupOptionViewModel.StartJobError.OK;
			Tuple<int, int, int, int> tuple = JobUtility.JobTypeToEllemexGuideRunOperation(backupNaviInfo.OriginalJob.Type);
			EllemexGuideTracking tracking = new EllemexGuideTracking(tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, 0, 0, string.Empty, string.Empty);
			if (this.IsNewJob)
			{
				BackupJob.FillTargetPathLogicalDiskInfo(backupNaviInfo.OriginalJob, allLogicalDisk);
				// A USB-connected schedule needs target drive information. Without it, the job is
				// not added and LocalTargetNotFound is recorded.
				if (backupNaviInfo.OriginalJob.JobScheduleOption.ScheduleType == JobScheduleType.USBCONNECTED && backupNaviInfo.OriginalJob.TargetPathInfo.IsNull())
				{
					saved = false;
					this.startJobError = BackupOptionViewModel.StartJobError.LocalTargetNotFound;
					return saved;
				}
				LogHelper.UILogger.DebugFormat("Add Backup Job:{0}", new object[]
				{
					backupNaviInfo.OriginalJob
				});
				if (DataManager.UIJobManagerInstance.AddBackupJob(backupNaviInfo.OriginalJob) == BIUCore.Error.ErrorCode.OK)
				{
					saved = true;
				}
				if (saved)
				{
					// If another job is running, this one is marked with SetTempAbortJob instead
					// of being started. Otherwise it is force-started, and the tracking record is
					// sent from the start callback.
					if (DataManager.UIJobManagerInstance.RunningJob != null)
					{
						DataManager.UIJobManagerInstance.SetTempAbortJob(backupNaviInfo.OriginalJob);
						LogHelper.UILogger.DebugFormat("SaveAndStartBackup, has Running job, set this job as SetTempAbortJob, Job:{0}", new object[]
						{
							backupNaviInfo.OriginalJob
						});
					}
					else
					{
						DataManager.UIJobManagerInstance.ForceStart(backupNaviInfo.OriginalJob, delegate
						{
							EllemexGuideHelper.SendEllemexGuideTracking(tracking);
						});
					}
				}
			}
			else
			{
				// Edits are saved with UpdateJob, activated again if inactive, and started only
				// for manual schedules.
				saved = DataManager.UIJobManagerInstance.UpdateJob(backupNaviInfo.OriginalJob);
				if (saved)
				{
					if (!backupNaviInfo.OriginalJob.IsActived)
					{
						DataManager.UIJobManagerInstance.ActiveJob(backupNaviInfo.OriginalJob);
					}
					if (this.SelectedScheduleType == JobScheduleType.MANUALLY)
					{
						if (DataManager.UIJobManagerInstance.RunningJob != null)
						{
							DataManager.UIJobManagerInstance.SetTempAbortJob(backupNaviInfo.OriginalJob);
							LogHelper.UILogger.DebugFormat("SaveAndStartBackup, has Running job, set this job as SetTempAbortJob, Job:{0}", new object[]
							{
								backupNaviInfo.OriginalJob
							});
						}
						else
						{
							DataManager.UIJobManagerInstance.ForceStart(backupNaviInfo.OriginalJob, delegate
							{
								EllemexGuideHelper.SendEllemexGuideTracking(tracking);
							});
						}
					}
				}
				else
				{
					LogHelper.UILogger.ErrorFormat("*****Edit Backup Job Failed:{0}", new object[]
					{
						backupNaviInfo.OriginalJob
					});
				}
			}
			return saved;
		}

		private BackupJob GetComparableJob()
		{
			// Returns the temporary job object itself, so changes made through it land in the
			// navigation info.
			return (base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo).TempJob;
		}

		public string ViewName
		{
			get
			{
				return "BackupOptionView";
			}
		}

		public string ViewDescripton
		{
			get
			{
				BackupNaviInfo backupNaviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
				if (backupNaviInfo == null)
				{
					return null;
				}
				// New jobs to targets other than online folders show the step-three description;
				// all other cases show the step-two text.
				if (this._isCreateNew)
				{
					if (backupNaviInfo.TempJob.JobTarget != JobTarget.ONLINE_FOLDER)
					{
						return ResourceProvider.LoadString("IDS_BACKUP_STEP3_DESC");
					}
					return ResourceProvider.LoadString("IDS_EDITJOB_BACKUP_STEP2_DESC");
				}
				return ResourceProvider.LoadString("IDS_EDITJOB_BACKUP_STEP2_DESC");
			}
		}

		public ImageSource Icon
		{
			get
			{
				BackupNaviInfo backupNaviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
				if (backupNaviInfo == null)
				{
					return null;
				}
				return JobUtility.GetHeaderIconByBackupjob(backupNaviInfo.TempJob);
			}
		}

		public int ContextOperationLevelOne
		{
			get
			{
				// These fixed numbers are IEllemexGuideTracking context codes for this screen.
				// Their meaning is defined by that tracking service.
				return 2;
			}
		}

		public int ContextOperationLevelTwo
		{
			get
			{
				return 6;
			}
		}

		public int ContextOperationLevelThree
		{
			get
			{
				// Returns one value for the schedule pane and another for the options pane, so
				// tracking separates the two.
				if (!this.IsShowOptions)
				{
					return 4;
				}
				return 5;
			}
		}

		public int ContextOperationLevelFour
		{
			get
			{
				return 0;
			}
		}

		public int ContextScreen
		{
			get
			{
				return 7;
			}
		}

		public int ContextError
		{
			get
			{
				return 0;
			}
		}

		public string ExtraMessage
		{
			get
			{
				// Examples: the options pane with High and encryption gives "High;Encryption", and
				// the schedule pane with a weekly schedule gives "WEEKLY".
				string extraMessage = string.Empty;
				if (this.IsShowOptions)
				{
					extraMessage = this.SelectCompressionType.ToString();
					extraMessage += ";";
					extraMessage += (this.IsEncryption ? "Encryption" : "None");
				}
				else
				{
					extraMessage = this.SelectedScheduleType.ToString();
				}
				return extraMessage;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Returning true makes navigation to this view reuse this instance.
		/// </summary>
		public bool IsNavigationTarget(NavigationContext navigationContext)
		{
			return true;
		}

		public void OnNavigatedFrom(NavigationContext navigationContext)
		{
		}

		/// <summary>
		/// Stores the navigation parameters from which nearly every member reads the
		/// BackupNaviInfo, captures the journal that OnGoBack needs, and enables both navigation
		/// buttons.
		/// </summary>
		public void OnNavigatedTo(NavigationContext navigationContext)
		{
			LogHelper.UILogger.Debug("BackupOptionViewModel get OnNavigatedTo event");
			base.ComplexParamObject = navigationContext.GetNavigationParameters();
			this.navigationJournal = navigationContext.NavigationService.Journal;
			this.CanGoBack = true;
			this.CanGoForward = true;
		}

		public bool CanGoBack
		{
			get
			{
				return this.canGoBack;
			}
			set
			{
				this.canGoBack = value;
				RaisePropertyChanged("CanGoBack");
			}
		}

		public bool CanGoForward
		{
			get
			{
				return this.canGoForward;
			}
			set
			{
				this.canGoForward = value;
				RaisePropertyChanged("CanGoForward");
			}
		}

		/// <summary>
		/// Unsubscribes from cloud notifications and suppresses the finalizer; later calls do
		/// nothing.
		/// </summary>
		public void Cleanup()
		{
			this.Cleanup(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Cleanup(bool isCleanup)
		{
			if (this._alreadyDisposed)
			{
				return;
			}
			if (isCleanup)
			{
				DataManager.MyCloudInstance.Notify -= new CloudNotifyEventHandler(this.MyCloud_Notify);
			}
			this._alreadyDisposed = true;
		}

		/// <summary>
		/// Compression choices shown by the wizard; SaveData and OnGoForward map them onto
		/// CompressLevel.
		/// </summary>
		public enum CompressionTypes
		{
			None,
			Normal,
			High
		}

		/// <summary>
		/// Result recorded by SaveAndStartBackup for ShowErrorDialog.
		/// </summary>
		public enum StartJobError
		{
			OK,
			LocalTargetNotFound
		}
	}
}
